/*
 * Keeps a fixed registry of document type descriptors, built once by the static constructor, and
 * uses it to resolve a document connection or a file name to a fresh descriptor instance, its
 * filters and its support flags. The export methods take a document connection's content out in
 * one of three ways, chosen by its data mode: data embedded in the connection, data stored as an
 * attachment through AttachmentManager, or a file name that is either an http(s) URL downloaded to
 * the temp directory or a path used as is. Downloads go through DownloadWebFile, which logs and
 * reports failures and yields null. The remaining helpers set the read-only state of opened files
 * and warn when an embedded document exceeds the offline sync size limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using JetBrains.Annotations;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DocumentTypeManager
    {
        /// <summary>
        /// Filled once by Load in registration order; lookups that scan it return the first match,
        /// so that order decides which descriptor wins when several accept the same extension or
        /// type.
        /// </summary>
        private static readonly List<DocumentTypeDescriptor> descriptors;

        /// <summary>
        /// Runs once, before the first use of any member, so Descriptors and every Find see the
        /// full list.
        /// </summary>
        static DocumentTypeManager()
        {
            descriptors = new List<DocumentTypeDescriptor>();

            Load();
        }

        public static DocumentTypeDescriptor[] Descriptors
        {
            // Returns a new array on every call, so callers can neither add to nor reorder the
            // shared list, though the array holds references to the same descriptor objects.
            get { return descriptors.ToArray(); }
        }

        /// <summary>
        /// Stores the chosen offline sync mode on the connection, reads back the effective mode,
        /// and only warns, without blocking, when an embedded document is over the sync size limit.
        /// Example: with a maximum of 10 and a document that GetFileSizeInMB reports as 12 the
        /// message is shown; at exactly 10 it is not, since the test is strictly greater.
        /// </summary>
        public static void CheckForOfflineSyncMaxFileSize(ConnectionEngine engine, Business.Connection connection,
            DocumentDataMode mode, SynchronizeDocumentToOfflineMode offlineSyncMode)
        {
            EngineCurrencyManager.AssertNotNull(ref engine);

            if (engine.AllowOffline(OfflineMode.Document))
            {
                // Written whenever offline documents are allowed, whatever the data mode; the
                // warning below depends on the effective mode read after this write.
                connection.Security.SynchronizeDocumentToOfflineMode = offlineSyncMode;
                var effectiveOfflineSyncMode =
                    OfflineManager.GetSynchronizeDocumentToOfflineMode(EngineCurrencyManager.CurrentUIEngine,
                        connection);

                // Only embedded data is checked; external files and URLs never reach the size test
                // here.
                if ((mode == DocumentDataMode.Embedded || mode == DocumentDataMode.EmbeddedInAttachment)
                    && effectiveOfflineSyncMode == SynchronizeDocumentToOfflineMode.AlwaysAskToRead)
                {
                    var maximumFileSize = EngineCurrencyManager.DataSourceEngine.DataSourceSettings
                        .OfflineModeDocumentSyncMaximumFileSize;

                    if (FileManager.GetFileSizeInMB(connection.Document.Size) >
                        maximumFileSize)
                    {
                        UIService.ShowWarningMessage(
                            string.Format(Properties.MsgResources.TheStoredDocumentIsOverXMbAndWillNotBeSyncedAskAdministratorToUpgradeMax,
                                maximumFileSize), false);
                    }
                }
            }
        }

        [CanBeNull]
        public static string
            DownloadWebFile([NotNull] string httpFilename,
                bool useDefaultCredentials)
        {
            // Assigned only inside the progress callback; stays null on an empty name, on any
            // exception, or when no file exists after the download.
            string returnValue = null;

            UIService.ShowWaitProgress("Downloading File ...", () =>
            {
                string filename = Path.GetFileName(httpFilename);

                if (string.IsNullOrEmpty(filename))
                {
                    return;
                }

                string newFilename = FileUtils.Combine(FileManager.TempDirectory, filename);
                // An earlier copy of the same name may have been left read-only, so it is made
                // writable before the download writes over it.
                FileUtils.SetFileReadOnly(newFilename, false);

                try
                {
                    WebClient webClient = new WebClient();
                    if (useDefaultCredentials)
                    {
                        // Without this flag the request carries no credentials; with it, the
                        // credentials of the process's current security context are sent.
                        webClient.Credentials = CredentialCache.DefaultCredentials;
                    }

                    webClient.DownloadFile(httpFilename, newFilename);
                    if (File.Exists(newFilename))
                    {
                        returnValue = newFilename;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and shown to the user, then swallowed, so callers only
                    // see the null return.
                    LogManager.LogSilentError(ex);
                    UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToRetrieveX, filename),
                        false, false);
                }
            });

            return returnValue;
        }

        /// <summary>
        /// Returns the document content as bytes: embedded data as held on the connection,
        /// attachments through AttachmentManager, a web document by downloading, reading and
        /// deleting the temporary copy, and any other file name by reading that path directly.
        /// </summary>
        [CanBeNull]
        public static byte[] ExportDocumentToBytes(ConnectionEngine engine, Business.Connection connection)
        {
            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.Embedded: return ExportToBytesEmbeddedDataInConnection(connection);
                case DocumentDataMode.EmbeddedInAttachment:
                    return AttachmentManager.ExportToBytesEmbeddedAttachment(engine, connection.ID.ToString(),
                        PrivateAttachmentType.Document);
            }

            // Only absolute, well-formed http or https URLs are downloaded; every other name is
            // read as a local path.
            if (IsValidWebUrl(connection.Document.Filename))
            {
                string filename = DownloadWebFile(connection.Document.Filename, connection.Document.UseWebDefaultCredentials);

                if (string.IsNullOrEmpty(filename))
                {
                    return null;
                }

                byte[] value = FileUtils.ReadAllBytes(filename);

                // The temporary download is removed once read, unlike ExportDocumentToFile, which
                // leaves its download for the caller to open.
                File.Delete(filename);

                return value;
            }

            return FileUtils.ReadAllBytes(connection.Document.Filename);
        }

        /// <summary>
        /// Produces a file path the caller can open. Embedded data and attachments are written to
        /// temporary files, read-only by default; a web URL is downloaded and returned as a local
        /// copy unless webSupportedDirectly is set, in which case the URL itself is returned; a
        /// plain path is returned unchanged, without copying.
        /// </summary>
        [CanBeNull]
        public static string ExportDocumentToFile([NotNull] ConnectionEngine engine,
            [NotNull] Business.Connection connection, bool tempDocumentReadOnly = true, bool webSupportedDirectly = false)
        {
            EngineCurrencyManager.AssertNotNull(ref engine);

            string filename = connection.Document.Filename;

            if (string.IsNullOrEmpty(filename))
            {
                // With no stored file name, one is built from the connection name with illegal
                // characters removed plus the descriptor's default extension, or an empty
                // extension when no descriptor matches.
                filename = FileUtils.TrimIllegalFileChars(connection.Name) +
                           GetDocumentFileExtension(engine, connection);
            }

            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.Embedded:
                    return ExportToFileEmbeddedDataInConnection(connection, tempDocumentReadOnly, filename);
                case DocumentDataMode.EmbeddedInAttachment:
                    return AttachmentManager.ExportToFileEmbeddedAttachment(engine, connection.ID.ToString(),
                            PrivateAttachmentType.Document, tempDocumentReadOnly, filename, connection.OfflineEmbeddedDataInfo?.Data);
            }

            if (!webSupportedDirectly && IsValidWebUrl(filename))
            {
                string downloadedFile =
                    DownloadWebFile(filename, connection.Document.UseWebDefaultCredentials);

                if (string.IsNullOrEmpty(downloadedFile))
                {
                    return null;
                }

                // Downloaded copies are marked read-only regardless of tempDocumentReadOnly.
                FileUtils.SetFileReadOnly(downloadedFile, true);

                return downloadedFile;
            }

            return filename;
        }

        /// <summary>
        /// Goes through ExportDocumentToBytes and converts with StringUtils.FromBytes, so it
        /// follows the same per-mode paths, including download and deletion of web documents.
        /// </summary>
        public static string ExportDocumentToString(ConnectionEngine engine, Business.Connection connection)
        {
            var bytes = DocumentTypeManager.ExportDocumentToBytes(engine, connection);

            return StringUtils.FromBytes(bytes);
        }

        /// <summary>
        /// Same routing as ExportDocumentToBytes but returns text: embedded data is decoded as
        /// UTF-8, attachments go through AttachmentManager together with any offline copy of the
        /// embedded data, and files are read with FileUtils.ReadAllText.
        /// </summary>
        public static string ExportDocumentToText(ConnectionEngine engine, Business.Connection connection)
        {
            EngineCurrencyManager.AssertNotNull(ref engine);

            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.Embedded:
                    return ExportToTextEmbeddedDataInConnection(connection);
                case DocumentDataMode.EmbeddedInAttachment:
                    return AttachmentManager.ExportToTextEmbeddedAttachment(engine, connection.ID.ToString(), PrivateAttachmentType.Document, connection.OfflineEmbeddedDataInfo?.Data);
            }

            // Uses ValidationHelper's check with UriKind.RelativeOrAbsolute instead of the private
            // http/https test used by the byte and file exports, so which names count as web URLs
            // can differ between text export and the others.
            if (ValidationHelper.IsValidWebUrl(connection.Document.Filename, UriKind.RelativeOrAbsolute))
            {
                string filename = DocumentTypeManager.DownloadWebFile(connection.Document.Filename, connection.Document.UseWebDefaultCredentials);

                if (string.IsNullOrEmpty(filename))
                {
                    return null;
                }

                string text = FileUtils.ReadAllText(filename);
                File.Delete(filename);

                return text;
            }

            return FileUtils.ReadAllText(connection.Document.Filename);
        }

        /// <summary>
        /// Returns the bytes held on the connection's document, or null for a null connection.
        /// </summary>
        [CanBeNull]
        public static byte[] ExportToBytesEmbeddedDataInConnection(Business.Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            return connection.Document.Data;
        }

        /// <summary>
        /// Compares the file's extension, stripped of its leading dot and upper-cased, with each
        /// descriptor's Filter entries and returns a new instance of the first descriptor that
        /// lists it. Example: report.DOCX gives DOCX, which matches a descriptor whose Filter
        /// contains docx; an empty name or a name without extension gives null.
        /// </summary>
        [CanBeNull]
        public static DocumentTypeDescriptor Find(ConnectionEngine engine, string fileName)
        {
            if (EngineCurrencyManager.AssertNotNull(ref engine))
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    return null;
                }

                string extension = FileUtils.GetExtension(fileName);
                if (string.IsNullOrEmpty(extension))
                {
                    return null;
                }

                extension = extension.TrimStart('.');

                return descriptors.FirstOrDefault(descriptor =>
                {
                    return
                        descriptor.Filter.Any(filter => filter.ToUpper() == extension.ToUpper());
                })?.NewInstance(engine);
            }

            return null;
        }

        /// <summary>
        /// Resolves a document connection by its DocumentType and ConnectionSubType; null sub types
        /// count as empty and the comparison ignores case by current culture, so a null sub type
        /// matches an empty SubType. Null or non-document connections give null.
        /// </summary>
        public static DocumentTypeDescriptor Find(ConnectionEngine engine, [CanBeNull] Business.Connection connection)
        {
            if (EngineCurrencyManager.AssertNotNull(ref engine))
            {
                if (connection == null || connection.ConnectionType != ConnectionType.Document)
                {
                    return null;
                }

                var document = connection.Document;
                var connectionType = document.DocumentType;
                var connectionSubType = document.ConnectionSubType.NullToEmpty();

                foreach (var descriptor in descriptors)
                {
                    if (descriptor.ConnectionType == connectionType &&
                        string.Equals(descriptor.SubType.NullToEmpty(), connectionSubType,
                            StringComparison.CurrentCultureIgnoreCase))
                    {
                        return descriptor.NewInstance(engine);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up by type and sub type, first comparing upper-cased sub types and then, if
        /// nothing matched, with a current-culture ignore-case comparison; both treat null as
        /// empty. A hit is returned through NewInstance.
        /// </summary>
        public static DocumentTypeDescriptor Find(ConnectionEngine engine, DocumentConnectionType connectionType,
            string connectionSubType)
        {
            if (EngineCurrencyManager.AssertNotNull(ref engine))
            {
                foreach (var descriptor in descriptors)
                {
                    if (descriptor.ConnectionType == connectionType &&
                        descriptor.SubType.NullToEmpty().ToUpper() == connectionSubType.NullToEmpty().ToUpper())
                    {
                        return descriptor.NewInstance(engine);
                    }
                }

                var foundDesc = descriptors.FirstOrDefault(descriptor =>
                    descriptor.ConnectionType == connectionType &&
                    string.Equals(descriptor.SubType.NullToEmpty(),
                        connectionSubType.NullToEmpty(), StringComparison.CurrentCultureIgnoreCase));

                if (foundDesc == null)
                {
                    return null;
                }

                return foundDesc.NewInstance(engine);
            }

            return null;
        }

        /// <summary>
        /// Maps the user's DefaultDocumentAction option to an open mode; a null connection and any
        /// option value not listed fall back to Connect. The connection is not consulted beyond the
        /// null test.
        /// </summary>
        public static OpenConnectionMode GetDefaultAction([CanBeNull] Business.Connection connection)
        {
            if (connection == null)
            {
                return OpenConnectionMode.Connect;
            }

            switch (OptionManager.Options.DefaultDocumentAction)
            {
                case DefaultEntryAction.Connect:
                    return OpenConnectionMode.Connect;
                case DefaultEntryAction.Edit:
                    return OpenConnectionMode.Edit;
                case DefaultEntryAction.View:
                    return OpenConnectionMode.View;
                case DefaultEntryAction.DefaultExternalApplication:
                    return OpenConnectionMode.DefaultExternalApplication;
                default:
                    return OpenConnectionMode.Connect;
            }
        }

        /// <summary>
        /// Asks each descriptor in registration order whether it accepts the file name and returns
        /// the first one's type, or DocumentConnectionType.Default when none does.
        /// </summary>
        [CanBeNull]
        public static DocumentConnectionType GetDocumentTypeFromExtension(string fileName)
        {
            foreach (var entry in Descriptors)
            {
                if (entry.IsDocumentFile(fileName))
                {
                    return entry.ConnectionType;
                }
            }

            return DocumentConnectionType.Default;
        }

        public static string[] GetFilter(ConnectionEngine engine, DocumentConnectionType documentConnectionType,
            string connectionSubType)
        {
            // Falls back to the all-files filter when no descriptor matches, whereas the
            // connection-based overload below returns null in that case.
            var descriptor = Find(engine, documentConnectionType, connectionSubType);

            if (descriptor == null)
            {
                return FilterConsts.ALL_FILES_FILTER;
            }

            return descriptor.Filter;
        }

        [CanBeNull]
        public static string[] GetFilter(ConnectionEngine engine, [CanBeNull] Business.Connection connection)
        {
            var descriptor = Find(engine, connection);
            if (descriptor == null)
            {
                return null;
            }

            return descriptor.Filter;
        }

        /// <summary>
        /// Builds a key by appending the sub type to the enum name. Example: Default with a null or
        /// empty sub type gives "Default", and Default with "Abc" gives "DefaultAbc".
        /// </summary>
        [CanBeNull]
        public static string GetTypeID(DocumentConnectionType connectionType, [CanBeNull] string connectionSubType)
        {
            if (string.IsNullOrEmpty(connectionSubType))
            {
                return connectionType.ToString();
            }

            return connectionType + connectionSubType;
        }

        /// <summary>
        /// True only when a descriptor with the connection's type and sub type exists and supports
        /// an editor; with no match the null result compared to true yields false. Unlike Find, the
        /// connection type is not checked here.
        /// </summary>
        public static bool IsEditor([CanBeNull] Business.Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            var type = connection.Document.DocumentType;
            var subType = connection.Document.ConnectionSubType.NullToEmpty();

            return descriptors.FirstOrDefault(d => d.ConnectionType == type &&
                                                   string.Equals(d.SubType.NullToEmpty(), subType,
                                                       StringComparison.CurrentCultureIgnoreCase))?.SupportEditor ==
                   true;
        }


        public static bool IsEmbeddedDataInAttachment([CanBeNull] Business.Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            return connection.Document.DocumentDataMode == DocumentDataMode.EmbeddedInAttachment;
        }

        /// <summary>
        /// Supported means a descriptor exists for the type and sub type and SupportService also
        /// accepts it.
        /// </summary>
        public static bool IsSupported(ConnectionEngine engine, DocumentConnection connection)
        {
            var descriptor = Find(engine, connection.DocumentType, connection.ConnectionSubType);

            return descriptor != null && SupportService.IsSupported(descriptor);
        }

        public static bool IsSupported(ConnectionEngine engine, DocumentConnectionType type, string subType)
        {
            var descriptor = Find(engine, type, subType);

            return descriptor != null && SupportService.IsSupported(descriptor);
        }

        /// <summary>
        /// Wrapper over ExportDocumentToFile with webSupportedDirectly left false, so web documents
        /// are always downloaded.
        /// </summary>
        [Obsolete("Use ExportDocumentToFile")]
        [CanBeNull]
        public static string PrepareDocument([NotNull] ConnectionEngine engine, [NotNull] Business.Connection connection,
            bool tempDocumentReadOnly = true)
        {
            EngineCurrencyManager.AssertNotNull(ref engine);

            return DocumentTypeManager.ExportDocumentToFile(engine, connection, tempDocumentReadOnly);
        }

        /// <summary>
        /// Makes the opened file read-only in View mode or when the checkout info says the current
        /// user cannot edit, and writable otherwise. Only the ReadOnly flag changes; the other
        /// attributes read first are written back as they were.
        /// </summary>
        public static void SetReadOnlyStateOnOpen(ConnectionEngine engine, Business.Connection connection, string filename,
            OpenConnectionMode openConnectionMode)
        {
            EngineCurrencyManager.AssertNotNull(ref engine);

            try
            {
                FileAttributes attributes = File.GetAttributes(filename);

                if (openConnectionMode == OpenConnectionMode.View ||
                    !ConnectionStateManager.GetCheckoutInfo(engine, connection).CanEdit(engine.Context.User.UserID))
                {
                    attributes |= FileAttributes.ReadOnly;
                    File.SetAttributes(filename, attributes);
                }
                else
                {
                    attributes &= ~FileAttributes.ReadOnly;
                    File.SetAttributes(filename, attributes);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file or denied access, is only logged at debug
                // level and the caller is not told.
                LogManager.LogDebug(e);
            }
        }

        /// <summary>
        /// False when no descriptor matches the connection; otherwise the descriptor's
        /// SupportEmbedded flag. SupportExternal below works the same way for its own flag.
        /// </summary>
        public static bool SupportEmbedded(ConnectionEngine engine, Business.Connection connection)
        {
            var descriptor = DocumentTypeManager.Find(engine, connection);
            if (descriptor == null)
            {
                return false;
            }

            return descriptor.SupportEmbedded;
        }

        public static bool SupportExternal(ConnectionEngine engine, Business.Connection connection)
        {
            var descriptor = DocumentTypeManager.Find(engine, connection);
            if (descriptor == null)
            {
                return false;
            }

            return descriptor.SupportExternal;
        }

        /// <summary>
        /// Writes the connection's embedded bytes to the temp directory under the file name part of
        /// fileName, replacing any earlier file of that name, and returns the path.
        /// </summary>
        [CanBeNull]
        private static string ExportToFileEmbeddedDataInConnection(Business.Connection connection, bool readOnly, string fileName)
        {
            if (connection == null)
            {
                return null;
            }

            string path = Path.GetFileName(fileName);

            path = Daldevel.Utils.FileUtils.Combine(FileManager.TempDirectory, path);

            var data = connection.Document.Data;

            if (File.Exists(path))
            {
                // A copy left read-only by an earlier export must be made writable first, since
                // File.Delete refuses read-only files.
                FileUtils.SetFileReadOnly(path, false);
                File.Delete(path);
            }

            File.WriteAllBytes(path, data);

            if (readOnly)
            {
                FileUtils.SetFileReadOnly(path, true);
            }

            return path;
        }

        [CanBeNull]
        private static string ExportToTextEmbeddedDataInConnection(Business.Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            // The embedded bytes are decoded as UTF-8 whatever encoding they were stored in.
            return System.Text.Encoding.UTF8.GetString(connection.Document.Data);
        }

        /// <summary>
        /// Returns the matched descriptor's DefaultExtension, or an empty string when no descriptor
        /// matches; the caller concatenates the result as text.
        /// </summary>
        [CanBeNull]
        private static object GetDocumentFileExtension(ConnectionEngine engine, Business.Connection connection)
        {
            var descriptor = DocumentTypeManager.Find(engine, connection);
            if (descriptor == null)
            {
                return String.Empty;
            }

            return descriptor.DefaultExtension;
        }

        private static bool IsValidWebUrl([CanBeNull] string url)
        {
            {
                if (!System.Uri.IsWellFormedUriString(url, System.UriKind.Absolute))
                {
                    return false;
                }

                if (url.StartsWith("http://", System.StringComparison.OrdinalIgnoreCase) ||
                    url.StartsWith("https://", System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Registration order is the lookup order for every scan, starting with
        /// DefaultDocumentTypeDescriptor; a later descriptor wins only where no earlier one
        /// matches.
        /// </summary>
        private static void Load()
        {
            descriptors.Add(new DefaultDocumentTypeDescriptor());
            descriptors.Add(new WordDocumentTypeDescriptor());
            descriptors.Add(new ExcelDocumentTypeDescriptor());
            descriptors.Add(new PowerPointDocumentTypeDescriptor());
            descriptors.Add(new CertificateDocumentTypeDescriptor());
            descriptors.Add(new OneNoteDocumentTypeDescriptor());
            descriptors.Add(new PDFDocumentTypeDescriptor());
            descriptors.Add(new VisioDocumentTypeDescriptor());
            descriptors.Add(new TextPlainDocumentTypeDescriptor());
            descriptors.Add(new TextRtfDocumentTypeDescriptor());
            descriptors.Add(new ImageDocumentTypeDescriptor());
            descriptors.Add(new PhonebookDocumentTypeDescriptor());
            descriptors.Add(new SpreadsheetDocumentTypeDescriptor());
            descriptors.Add(new RichTextEditorDocumentTypeDescriptor());
            descriptors.Add(new VideoDocumentTypeDescriptor());
            descriptors.Add(new EmailDocumentTypeDescriptor());
            descriptors.Add(new HtmlDocumentTypeDescriptor());
            descriptors.Add(new HtmlEditorDocumentTypeDescriptor());
            descriptors.Add(new RDDDocumentTypeDescriptor());
            descriptors.Add(new TextEditorDocumentTypeDescriptor());
            descriptors.Add(new DaldevelDocumentationTypeDescriptor());
            descriptors.Add(new ConfigDocumentTypeDescriptor());
            descriptors.Add(new DockerfileDocumentTypeDescriptor());
            descriptors.Add(new JsonDocumentTypeDescriptor());
            descriptors.Add(new SourceCodeDocumentTypeDescriptor());
            descriptors.Add(new TerraformDocumentTypeDescriptor());
        }
    }
}
