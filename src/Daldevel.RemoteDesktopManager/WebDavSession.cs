/*
 * Turns an event-driven WebDavClient into blocking calls. Each operation starts a client request
 * and then waits on its own AutoResetEvent, which OnConnected or OnCompleted sets from the
 * client's events; connecting waits up to 10 seconds and other operations up to 5. Connect must
 * succeed first, and CompletePath and FileName must be set before GetConnections or
 * SaveConnection, since both build the remote path from them. GetConnections lists the folder. The
 * listing completion then either downloads the named file into DownloadedItem or, when it is
 * absent, uploads an empty connection document and releases the waiter at once.
 */
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    public class WebDavSession
    {
        #region Fields
        private readonly WebDavClient client = new WebDavClient();

        private readonly AutoResetEvent connectionWaitHandle = new AutoResetEvent(false);

        private readonly AutoResetEvent createDirectoriesWaitHandle = new AutoResetEvent(false);

        private readonly AutoResetEvent getConnectionsWaitHandle = new AutoResetEvent(false);

        private readonly AutoResetEvent saveConnectionsWaitHandle = new AutoResetEvent(false);

        private readonly bool exists = false;

        private string completePath;

        private string filename;

        private bool prompt = false;

        #endregion

        #region Properties

        public bool CommandReplyLogEnabled { get; set; }

        /// <summary>
        /// The complete path to the file/directory (path and filename/foldername)
        /// </summary>
        public string CompletePath
        {
            get
            {
                return completePath;
            }
            // Keeps only the directory part: the value is split on '/', the last segment is
            // dropped, and the rest is joined with FileUtils.Combine and prefixed with '/'. A
            // value without any '/' gives just "/", and a null value throws.
            set
            {
                completePath = string.Empty;
                var splitPath = value.Split('/');
                for (int i = 0; i < splitPath.Length - 1; i++)
                {
                    completePath = FileUtils.Combine(completePath, splitPath[i]);
                }
                completePath = "/" + completePath;
            }
        }

        /// <summary>
        /// The working directory
        /// </summary>
        public string CurrentPath { get; set; }


        /// <summary>
        /// Downloaded byte array
        /// </summary>
        public byte[] DownloadedItem { get; set; }

        /// <summary>
        /// Filename (with extension) to target
        /// </summary>
        public string FileName
        {
            get { return filename; }
            set
            {
                // Null or empty becomes an empty string; otherwise only the last path component is
                // kept, so "dir/a.rdm" stores "a.rdm".
                if (String.IsNullOrEmpty(value)) { filename = String.Empty; return; }
                filename = Path.GetFileName(value);
            }
        }

        public string LogPath { get; set; }

        public int VerboseLevel { get; set; }


        #endregion

        #region Methods

        public CompletionCode Connect(string host, int port, string username, SecureString password, bool useSsl = false) /* Webdav */
        {
            var result = CompletionCode.Cancelled;
            // Cleared on every call, including when the client is already connected.
            DownloadedItem = new byte[0];

            // Handlers are attached only while not connected; a reconnect attempt detaches those
            // of the previous attempt first, so each handler runs once.
            if (client.State != ConnectionState.Connected)
            {
                client.Host = host;
                client.UseSsl = useSsl;
                client.Port = port;
                client.User = username;
                client.Password = password.ToSecretString();
                client.Connected -= OnConnected;
                client.Completed -= OnCompleted;
                client.Log -= OnLog;
                client.Connected += OnConnected;
                client.Completed += OnCompleted;
                // The log handler is attached only when logging is on at connect time; OnLog
                // checks the flag again because it can be turned off later.
                if (this.CommandReplyLogEnabled)
                {
                    client.IsCommandReplyLogEnabled = this.CommandReplyLogEnabled;
                    client.VerboseLevel = (short)this.VerboseLevel;
                    client.Log += OnLog;
                }

                try
                {
                    result = client.Connect();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Can't connect. " + ex);
                    //Not connected yet
                }

                // Blocks until OnConnected fires or 10 seconds pass. It also runs after
                // client.Connect threw, and the returned code is the one from client.Connect, not
                // the outcome of this wait.
                connectionWaitHandle.WaitOne(10000);
            }
            else if (client.State == ConnectionState.Connected)
            {
                // An open connection is reused as is: handlers and credentials are not touched,
                // and the new host, port and user are ignored.
                result = CompletionCode.Success;
            }

            return result;
        }

        /// <summary>
        /// Download CompletePath/Filename
        /// </summary>
        /// <returns>TRUE if connected and no exceptions occured, FALSE otherwise</returns>
        public bool GetConnections()
        {
            try
            {
                if (client.State == ConnectionState.Connected) /* Webdav */
                    client.List(completePath + "/");
                else
                    return false;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug("Exception: " + ex);
                return false;
            }

            // The result of this wait is not checked, so a listing or download that takes longer
            // than 5 seconds still returns true unless prompt is set.
            getConnectionsWaitHandle.WaitOne(5000);

            if (prompt) return false;

            return true;
        }

        /// <summary>
        /// Write CompletePath/Filename with the passed byte array
        /// </summary>
        /// <param name="byteArray">Byte sequence to write</param>
        /// <returns>TRUE if the upload completed within 5 seconds, FALSE otherwise</returns>
        public bool SaveConnection(byte[] byteArray)
        {
            // A completion left over from an earlier upload, such as GetConnections' empty
            // document, must not stand for this one.
            saveConnectionsWaitHandle.Reset();
            client.Upload(byteArray, FileUtils.Combine(completePath, filename));
            return saveConnectionsWaitHandle.WaitOne(5000);
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            IDaldevelProtocolsResult[] resultArray = client.GetCompletedTransfers();
            // Only the first completed transfer is looked at; an empty or null batch, or one whose
            // first result has a zero Id, is ignored.
            if (resultArray == null || resultArray.Length < 1) { return; }

            IDaldevelProtocolsResult firstResult = resultArray[0];

            if (firstResult.Id != IntPtr.Zero)
            {
                if (firstResult.DaldevelProtocolsCommandType == ResultType.DirList_result)
                {
                    IDaldevelProtocolsResultListItem[] list = firstResult.GetList();
                    // Matches on an exact, case-sensitive name. The listed size sets the length of
                    // the buffer that Download fills, and the Download_result branch below then
                    // releases GetConnections.
                    if (list.Contains(list.FirstOrDefault((i) => i.Name == filename)))
                    {
                        var size = list.FirstOrDefault((i) => i.Name == filename).Size;
                        DownloadedItem = new byte[size];
                        client.Download(FileUtils.Combine(completePath, filename), DownloadedItem);
                    }
                    else
                    {
                        DownloadedItem = new byte[0];
                        // An empty connection list is written so a later read finds the file. The
                        // waiter is released without waiting for this upload, whose Upload_result
                        // will set the save handle instead.
                        var arrayToUpload = StringUtils.ToBytes("<?xml version=\"1.0\"?>\r\n<ArrayOfConnection>\r\n</ArrayOfConnection>");
                        client.Upload(arrayToUpload, FileUtils.Combine(completePath, filename));
                        getConnectionsWaitHandle.Set();
                    }
                    if (exists)
                    {
                        prompt = true;
                        getConnectionsWaitHandle.Set();
                    }
                }
                else if (firstResult.DaldevelProtocolsCommandType == ResultType.MkdRec_result)
                {
                    createDirectoriesWaitHandle.Set();
                }
                else if (firstResult.DaldevelProtocolsCommandType == ResultType.Upload_result)
                {
                    saveConnectionsWaitHandle.Set();
                }
                else if (firstResult.DaldevelProtocolsCommandType == ResultType.Download_result)
                {
                    getConnectionsWaitHandle.Set();
                }
            }
        }

        private void OnConnected(object sender, EventArgs e)
        {
            connectionWaitHandle.Set();
        }

        private void OnLog(object sender, LogType type, string message)
        {
            //Don't call the listener if it's not active.
            if (!this.CommandReplyLogEnabled || String.IsNullOrEmpty(this.LogPath)) return;

            // The timestamp uses local time and the current culture's short date and long time
            // formats, so its layout varies with system settings.
            var logEntry = "[" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "] " + message;
            LogManager.LogToFile(this.LogPath, logEntry);
        }
        #endregion
    }
}
