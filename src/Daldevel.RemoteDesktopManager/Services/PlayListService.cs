/*
 * Gives an IPlayListService instance access to cloning, saving, listing, editing, selecting,
 * running and closing connection play lists. Two properties return fixed literals: a tab play list
 * name and an identifier for the no-default case. Every other member forwards its arguments to a
 * static PlayListManager method, so persistence and execution happen there, and this class keeps
 * no state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Services;

public class PlayListService : Daldevel.RemoteDesktopManager.Services.IPlayListService
{
    /// <summary>
    /// The value is a literal and not a stored setting, so it is the same on every call.
    /// </summary>
    public string LastOpenedTabPlayListName
    {
        get
        {
            return "LastOpened";
        }
    }

    /// <summary>
    /// The identifier is a fixed string in GUID text form. Because it is a literal, every call
    /// returns the same value and callers can compare it as a string.
    /// </summary>
    public string NoDefaultPlayListID
    {
        get
        {
            return "3177799C-4367-4EB7-8100-6C725091BD12";
        }
    }

    public string ServiceName
    {
        get
        {
            return "PlayListService";
        }
    }

    /// <summary>
    /// resetDataSourceID is passed through as given, and PlayListManager decides what it changes on
    /// the copy.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.ConnectionPlayList ClonePlayList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.ConnectionPlayList connectionPlayList, bool resetDataSourceID)
    {
        return Daldevel.RemoteDesktopManager.Managers.PlayListManager.ClonePlayList(engine, connectionPlayList, resetDataSourceID);
    }

    public void ClosePlayList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playlist)
    {
        Daldevel.RemoteDesktopManager.Managers.PlayListManager.ClosePlayList(engine, playlist);
    }

    /// <summary>
    /// The play list is identified by name alone, and unlike the engine-based members no
    /// ConnectionEngine is involved.
    /// </summary>
    public void DeletePlayList(string name)
    {
        Daldevel.RemoteDesktopManager.Managers.PlayListManager.DeletePlayList(name);
    }

    public Daldevel.RemoteDesktopManager.Business.ConnectionPlayList EditPlayList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playList)
    {
        return Daldevel.RemoteDesktopManager.Managers.PlayListManager.EditPlayList(engine, playList);
    }

    /// <summary>
    /// checkDataSource defaults to true, so callers that omit it get PlayListManager's data source
    /// check.
    /// </summary>
    public void ExecutePlayList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playlist, Daldevel.RemoteDesktopManager.OpenConnectionMode openConnectionMode, bool checkDataSource = true)
    {
        Daldevel.RemoteDesktopManager.Managers.PlayListManager.ExecutePlayList(engine, playlist, openConnectionMode, checkDataSource);
    }

    /// <summary>
    /// Unlike ExecutePlayList, both embedded and checkDataSource must be supplied here.
    /// scriptConnection and scriptDelay reach the manager unchanged.
    /// </summary>
    public void ExecuteScriptAgainstPlayList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playlist, bool embedded, bool checkDataSource, Daldevel.RemoteDesktopManager.Business.Connection scriptConnection, int scriptDelay)
    {
        Daldevel.RemoteDesktopManager.Managers.PlayListManager.ExecuteScriptAgainstPlayList(engine, playlist, embedded, checkDataSource, scriptConnection, scriptDelay);
    }

    public Daldevel.RemoteDesktopManager.Business.ConnectionPlayList[] GetPlayLists()
    {
        return Daldevel.RemoteDesktopManager.Managers.PlayListManager.GetPlayLists();
    }

    /// <summary>
    /// overwrite defaults to true, and the boolean result is the one PlayListManager returns.
    /// </summary>
    public bool SavePlayList(Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playList, bool overwrite = true)
    {
        return Daldevel.RemoteDesktopManager.Managers.PlayListManager.SavePlayList(playList, overwrite);
    }

    public void SelectPlayList(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playlist, bool isPrivate)
    {
        Daldevel.RemoteDesktopManager.Managers.PlayListManager.SelectPlayList(engine, playlist, isPrivate);
    }

    public void SetPlayListToDefault(string playListName)
    {
        Daldevel.RemoteDesktopManager.Managers.PlayListManager.SetPlayListToDefault(playListName);
    }
}
