/*
 * Exposes document type handling through IDocumentTypeService: descriptor lookup by file name, by
 * connection, or by type and subtype; type detection from an extension; file filters; export of a
 * connection's document as bytes, string or text; and preparing documents and setting their
 * read-only state when they are opened. Every member forwards unchanged to the static
 * DocumentTypeManager, so results and side effects are the manager's own and the service keeps no
 * state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Resources.Strings;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DocumentTypeService : IDocumentTypeService
    {
        public DocumentTypeDescriptor[] Descriptors => DocumentTypeManager.Descriptors;

        public string ServiceName => nameof(DocumentTypeService);

        /// <summary>
        /// Explicit member for IBaseConnectionTypeService that returns the same array as
        /// Descriptors, seen through array covariance rather than copied, so storing an element of
        /// another IConnectionTypeDescriptor type into it would throw ArrayTypeMismatchException.
        /// </summary>
        IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => Descriptors;

        public void CheckForOfflineSyncMaxFileSize(ConnectionEngine engine, Connection connection, DocumentDataMode mode, SynchronizeDocumentToOfflineMode offlineSyncMode)
        {
            DocumentTypeManager.CheckForOfflineSyncMaxFileSize(engine
                , connection
                , mode, offlineSyncMode
                );
        }

        public byte[] ExportDocumentToBytes(ConnectionEngine engine, Connection connection)
        {
            return DocumentTypeManager.ExportDocumentToBytes(engine, connection);
        }

        public string ExportDocumentToString(ConnectionEngine engine, Connection connection)
        {
            return DocumentTypeManager.ExportDocumentToString(engine, connection);
        }

        public string ExportDocumentToText(ConnectionEngine engine, Connection connection)
        {
            return DocumentTypeManager.ExportDocumentToText(engine, connection);
        }

        /// <summary>
        /// Three overloads look up a descriptor: by file name, by an existing connection, or by
        /// connection type plus subtype; each goes to the matching manager overload.
        /// </summary>
        public DocumentTypeDescriptor Find(ConnectionEngine engine, string fileName)
        {
            return DocumentTypeManager.Find(engine, fileName);
        }

        public DocumentTypeDescriptor Find(ConnectionEngine engine, Connection connection)
        {
            return DocumentTypeManager.Find(engine, connection);
        }

        public DocumentTypeDescriptor Find(ConnectionEngine engine, DocumentConnectionType connectionType, string connectionSubType)
        {
            return DocumentTypeManager.Find(engine, connectionType, connectionSubType);
        }

        public DocumentConnectionType GetDocumentTypeFromExtension(string fileName)
        {
            return DocumentTypeManager.GetDocumentTypeFromExtension(fileName);
        }

        /// <summary>
        /// Two overloads build filter strings, either from an explicit type and subtype or from a
        /// connection.
        /// </summary>
        public string[] GetFilter(ConnectionEngine engine, DocumentConnectionType documentConnectionType, string connectionSubType)
        {
            return DocumentTypeManager.GetFilter(engine, documentConnectionType, connectionSubType);
        }

        public string[] GetFilter(ConnectionEngine engine, Connection connection)
        {
            return DocumentTypeManager.GetFilter(engine, connection);
        }

        public string GetTypeID(DocumentConnectionType connectionType, string connectionSubType)
        {
            return DocumentTypeManager.GetTypeID(connectionType, connectionSubType);
        }

        public bool IsEditor(Connection connection)
        {
            return DocumentTypeManager.IsEditor(connection);
        }

        public bool IsEmbeddedDataInAttachment(Connection connection)
        {
            return DocumentTypeManager.IsEmbeddedDataInAttachment(connection);
        }

        public string PrepareDocument(ConnectionEngine engine, Connection connection, bool tempDocumentReadOnly = true)
        {
            // The flag is passed by name, so its default of true reaches the manager unless a
            // caller opts out.
            return DocumentTypeManager.PrepareDocument(engine, connection, tempDocumentReadOnly: tempDocumentReadOnly);
        }

        public void SetReadOnlyStateOnOpen(ConnectionEngine engine, Connection connection, string filename, OpenConnectionMode openConnectionMode)
        {
            DocumentTypeManager.SetReadOnlyStateOnOpen(engine, connection, filename, openConnectionMode);
        }
    }
}
