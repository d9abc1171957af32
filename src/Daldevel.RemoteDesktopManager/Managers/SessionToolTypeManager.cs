using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
  /// <summary>
  /// Provides functionality for managing session tool types.
  /// </summary>
  public static class SessionToolTypeManager
  {
    /// <summary>
    /// Built-in fallback descriptors, filled once by the static constructor; the per-engine
    /// descriptor caches whatever is taken from here.
    /// </summary>
    private static readonly List<SessionToolConnectionTypeDescriptor> descriptors;

    static SessionToolTypeManager()
    {
      descriptors = new List<SessionToolConnectionTypeDescriptor>();
      Load();
    }

    /// <summary>
    /// Get all session tool connection type descriptors
    /// </summary>
    public static SessionToolConnectionTypeDescriptor[] Descriptors => descriptors.ToArray();

    /// <summary>
    /// Check if a specific session tool connection type can be executed
    /// </summary>
    public static bool CanExecute(ConnectionEngine engine, SessionToolConnectionType sessionToolConnectionType)
    {
      // An empty sub type is passed, so only the descriptor registered without a sub type (or with
      // an empty one) is matched.
      SessionToolConnectionTypeDescriptor descriptor = Find(engine, sessionToolConnectionType, string.Empty);

      return descriptor is { CanExecuteStandalone: true };
    }

    /// <summary>
    /// Execute a session tool
    /// </summary>
    public static ToolExecuteResult Execute(ConnectionEngine engine, Connection sessionTool, Connection currentConnection, BaseSessionToolRunner runner = null)
    {
      // A caller-supplied runner skips the lookup entirely; otherwise a fresh runner comes from
      // the matching descriptor.
      if (runner == null)
      {
        runner = Find(engine, sessionTool.Tools.ConnectionType, sessionTool.Tools.ConnectionSubType)?.CreateRunner();
      }

      // No descriptor for this type and sub type: null is returned instead of a result, so callers
      // must handle a null outcome.
      if (runner == null)
      {
        return null;
      }

      return runner.Execute(sessionTool, currentConnection);
    }

    /// <summary>
    /// Find specific session tool descriptor, it can return null if it's not found
    /// </summary>
    public static SessionToolConnectionTypeDescriptor Find(ConnectionEngine engine, SessionToolConnectionType sessionToolConnectionType, string connectionSubType)
    {
      // Runs before engine.Descriptor is touched, so a null engine argument is handled there
      // first.
      EngineCurrencyManager.AssertNotNull(ref engine);

      // The engine's own registry wins; the shared list below is only consulted when the engine
      // has nothing for this pair.
      var result = engine.Descriptor.FindSessionToolConnectionType(sessionToolConnectionType, connectionSubType);

      if (result != null)
      {
        return result;
      }

      foreach (SessionToolConnectionTypeDescriptor descriptor in descriptors)
      {
        // Sub types compare case-insensitively and treat null as empty, so "" and null select the
        // same descriptor.
        if (descriptor.ConnectionType == sessionToolConnectionType && descriptor.SubType.NullToEmpty().Equals(connectionSubType.NullToEmpty(), StringComparison.OrdinalIgnoreCase))
        {
          // The first match is turned into an engine-bound instance and stored on the engine, so
          // later lookups for this pair return it from the engine's registry above.
          return engine.Descriptor.AddSessionToolConnectionType(sessionToolConnectionType, connectionSubType, descriptor.NewInstance(engine));
        }
      }

      return null;
    }

    /// <summary>
    /// Get the default action for session tool
    /// </summary>
    public static OpenConnectionMode GetDefaultAction(Connection connection)
    {
      if (connection == null)
      {
        return OpenConnectionMode.None;
      }

      // The connection is only checked for null; the result comes solely from the global macro
      // option, not from the tool itself.
      switch (OptionManager.Options.DefaultMacroAction)
      {
        case DefaultEntryAction.None:
          return OpenConnectionMode.None;
        case DefaultEntryAction.SessionTab:
          return OpenConnectionMode.NewTab;
        case DefaultEntryAction.External:
          return OpenConnectionMode.Direct;
        case DefaultEntryAction.Edit:
          return OpenConnectionMode.Edit;
        default:
          return OpenConnectionMode.None;
      }
    }

    /// <summary>
    /// Get the default visibility of a tool
    /// </summary>
    public static MacroScriptToolVisibility GetDefaultVisibility(ConnectionEngine engine, Connection sessionToolConnection)
    {
      if (sessionToolConnection == null)
      {
        // With no tool, or no descriptor for it, the tool is shown everywhere.
        return MacroScriptToolVisibility.All;
      }

      SessionToolConnectionTypeDescriptor descriptor = Find(engine, sessionToolConnection.Tools.ConnectionType, sessionToolConnection.Tools.ConnectionSubType);
      if (descriptor == null)
      {
        return MacroScriptToolVisibility.All;
      }

      return descriptor.DefaultVisibility;
    }

    /// <summary>
    /// Get the descriptor's name id
    /// </summary>
    public static string GetNameID(SessionToolConnectionType connectionType, string connectionSubType)
    {
      // The sub type is appended as is, so a null sub type gives the same id as an empty one, e.g.
      // "MacroScript" + type name.
      return "MacroScript" + connectionType + connectionSubType;
    }

    /// <summary>
    /// Get the quick script message to ask user before execution
    /// </summary>
    /// <param name="connection">The session tool</param>
    /// <returns>Null if the connection is not a session tool or its descriptor is not found, otherwise the descriptor's quick script message</returns>
    public static QuickScriptMessage GetQuickScriptMessage(ConnectionEngine engine, Connection connection)
    {
      if (connection == null)
      {
        return null;
      }

      if (connection.ConnectionType != ConnectionType.Tool)
      {
        return null;
      }

      SessionToolConnectionTypeDescriptor descriptor = Find(engine, connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
      if (descriptor == null)
      {
        return null;
      }
      return descriptor.GetQuickScriptMessage(connection);
    }

    /// <summary>
    /// Get the connection type memory id
    /// </summary>
    public static string GetTypeID(Connection connection)
    {
      if (connection == null)
      {
        return null;
      }

      return GetTypeID(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
    }

    /// <summary>
    /// Get the connection type memory id
    /// </summary>
    public static string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
    {
      // With no sub type the id is just the enum name, so "PowerShellScript" and
      // "PowerShellScript" + "" agree.
      if (string.IsNullOrEmpty(connectionSubType))
      {
        return connectionType.ToString();
      }

      return connectionType + connectionSubType;
    }

    /// <summary>
    /// Checks if the input connection is a session script powershell connection type. This method is used to determine script support in certain functionality, like 'open all macros'.
    /// </summary>
    public static bool IsPowerShellScript(Connection connection)
    {
      return connection != null && connection.ConnectionType == ConnectionType.Tool && connection.Tools.ConnectionType is SessionToolConnectionType.PowerShellScript or SessionToolConnectionType.PowerShellScriptLocal;
    }

    /// <summary>
    /// Determines whether a session tool type supports Quick Script mode.
    /// </summary>
    /// <param name="connection">The session tool connection to check.</param>
    /// <returns>
    /// <c>true</c> if the session tool type supports quick script execution (i.e., <see cref="SessionToolConnectionTypeDescriptor.IsQuickScriptSupported"/> is true);
    /// <c>false</c> if the connection is null, not a Tool type, or the descriptor doesn't support quick script mode.
    /// </returns>
    public static bool IsQuickScriptSupported(ConnectionEngine engine, Connection connection)
    {
      if (connection == null)
      {
        return false;
      }

      if (connection.ConnectionType != ConnectionType.Tool)
      {
        return false;
      }

      SessionToolConnectionTypeDescriptor descriptor = Find(engine, connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
      if (descriptor == null)
      {
        return false;
      }

      return descriptor.IsQuickScriptSupported;
    }

    /// <summary>
    /// Check if a session tool type is supported against it's provider policy
    /// </summary>
    public static bool IsSupported(ConnectionEngine engine, ToolConnection connection)
    {
      // A type is supported only if a descriptor exists and the support policy accepts it; the
      // three-argument overload below checks existence only.
      SessionToolConnectionTypeDescriptor descriptor = Find(engine, connection.ConnectionType, connection.ConnectionSubType);

      return descriptor != null && SupportManager.IsSupported(descriptor);
    }

    public static bool IsSupported(ConnectionEngine engine, SessionToolConnectionType type, string subType) => Find(engine, type, subType) is not null;

    /// <summary>
    /// Prepare a session tool connection to be executed.
    /// All session tool variables will be expanded, using the input as replacement value by default.
    /// </summary>
    /// <param name="sessionTool">The source template which to be prepared to be executed.</param>
    /// <param name="connection">The parent connection which is used as a replacement value.</param>
    public static Connection Prepare(ConnectionEngine engine, Connection sessionTool, Connection connection)
    {
      if (sessionTool == null)
      {
        return null;
      }

      // Sub data is captured before serialization so it can be put back after the string round
      // trip below.
      ConnectionSubData savedSubData = new ConnectionSubData(sessionTool);

      // The tool is serialized to text so variables can be substituted across every field at once,
      // then it is rebuilt as a new object.
      string connectionToParse = SerializationManager.SaveObjectToString(sessionTool);

      // Legacy-parented tools and sub connections first get their own variables resolved against
      // themselves, before the parent connection's values are applied.
      if (sessionTool.TempConnectionData.ParentLegacy != null || sessionTool.IsSubConnection)
      {
        connectionToParse = VariableManager.ReplaceVariables(engine, connectionToParse, sessionTool, 0,
        engine.Context.AllowSendKeyPassword, false, isClone: true);
      }
      // Shortcut macros only get the three credential tokens substituted; other tools get full
      // variable replacement from the parent connection.
      if (sessionTool.IsShortcutMacro)
      {
        if (connectionToParse.Contains("$USERNAME$"))
        {
          // Values are XML-encoded because they are inserted into serialized text that is parsed
          // back below.
          connectionToParse = connectionToParse.Replace("$USERNAME$", ConnectionManager.ExtractUserName(engine, connection, false).XmlEncode());
        }
        if (connectionToParse.Contains("$DOMAIN$"))
        {
          connectionToParse = connectionToParse.Replace("$DOMAIN$", ConnectionManager.ExtractDomain(engine, connection, false).XmlEncode());
        }
        // The password is inserted only if both the connection and the engine context allow
        // password sending; otherwise the token stays in place.
        if (connection.AllowPasswordVariable && engine.Context.AllowSendKeyPassword && connectionToParse.Contains("$PASSWORD$"))
        {
          connectionToParse = connectionToParse.Replace("$PASSWORD$", ConnectionManager.ExtractPassword(engine, connection, CredentialResolveMode.Original, false).XmlEncode());
        }
      }
      else
      {
        connectionToParse = VariableManager.ReplaceVariables(engine, connectionToParse, connection, 0,
         engine.Context.AllowSendKeyPassword, false, isClone: true);
      }

      // A failed parse yields null, which is returned as is.
      Connection conn = SerializationManager.LoadObjectFromString<Connection>(connectionToParse);

      if (conn == null)
      {
        return null;
      }
      savedSubData.Restore(conn);

      //Restore user name domain and password unresolved.
      conn.Tools.UserName = sessionTool.Tools.UserName;
      // The rebuilt tool takes back its own stored credentials rather than any resolved values, so
      // secrets are not kept expanded in the returned object.
      conn.Tools.Domain = sessionTool.Tools.Domain;
      conn.Tools.Password = sessionTool.Tools.Password;

      // Legacy-parented tools keep the source ID because deserialization produced a new object.
      if (sessionTool.TempConnectionData.ParentLegacy != null)
      {
        conn.ID = sessionTool.ID;
      }

      return conn;
    }

    /// <summary>
    /// Order here is the search order in Find, so an earlier descriptor wins when two share a type
    /// and sub type.
    /// </summary>
    private static void Load()
    {
      descriptors.Add(new JavaScriptSessionToolConnectionTypeDescriptor());
      descriptors.Add(new CommandLineSessionToolConnectionTypeDescriptor());
      descriptors.Add(new TemplateSessionToolConnectionTypeDescriptor());
      descriptors.Add(new PowerShellSessionToolConnectionTypeDescriptor());
      descriptors.Add(new PowerShellLocalSessionToolConnectionTypeDescriptor());
      descriptors.Add(new MacroSessionToolConnectionTypeDescriptor());
      descriptors.Add(new DatabaseQuerySessionToolConnectionTypeDescriptor());
      descriptors.Add(new AppleScriptSessionToolConnectionTypeDescriptor());
      descriptors.Add(new SSHCommandLineSessionToolConnectionTypeDescriptor());
      descriptors.Add(new ReportSessionToolConnectionTypeDescriptor());
    }
  }
}
