/*
 * Gives IFileService access to the application's file locations and file helpers: well-known
 * directories and file names, per-data-source directories, offline data paths, and helpers for
 * names, encodings, hashes, MIME types and opening files. Most members forward to the static
 * FileManager. The expression-bodied properties read it again on each access, so they show its
 * current values rather than a copy taken at construction. The data source directory overloads add
 * their own null checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class FileService : IFileService
    {
        /// <summary>
        /// Maps to the manager's ApplicationHomeDirectory; the names differ but the value is the
        /// same.
        /// </summary>
        public string ApplicationDataDirectory => FileManager.ApplicationHomeDirectory;

        public string ApplicationDirectory => FileManager.ApplicationDirectory;

        public string ConnectionLogFileName => FileManager.ConnectionLogFileName;

        public string CurrentDataSourceDirectory => FileManager.CurrentDataSourceDirectory;

        /// <summary>
        /// Calls the same manager method as GetCurrentFavoriteFolderListFileName below, so both
        /// give the same result; a null data source is passed on as is.
        /// </summary>
        public string CurrentFavoriteFolderListFileName(BaseConnectionDataSource dataSource = null)
        {
            return FileManager.GetCurrentFavoriteFolderListFileName(dataSource);
        }

        public string CurrentOptionFileName => FileManager.CurrentOptionFileName;

        public string DataSourceDefaultDirectory => FileManager.DataSourceDefaultDirectory;

        public string DbLogFileName => FileManager.DbLogFileName;

        public string DefaultConfigurationFileName => FileManager.DefaultConfigurationFileName;

        public string ExecutablePath => FileManager.ExecutablePath;

        public string ForbiddenPasswordFileName => FileManager.ForbiddenPasswordFileName;

        public string HtmlAssetPath => FileManager.HtmlAssetPath;

        public string LocalApplicationDirectory => FileManager.LocalApplicationDirectory;

        public string LogDebugFileName => FileManager.LogDebugFileName;

        public string LogFileName => FileManager.LogFileName;
        
        public string OfflineDataDirectory => FileManager.OfflineDataDirectory;
        
        public string OpenSourceDirectory => FileManager.OpenSourceDirectory;

        public IEnumerable<string> RecordingDataDirectories => FileManager.RecordingDataDirectories;

        public string RepositoriesFileName => FileManager.RepositoriesFileName;

        public string ResourcesDirectory => FileManager.ResourcesDirectory;

        public string ServiceName => nameof(FileService);

        public string TempDirectory => FileManager.TempDirectory;

        /// <summary>
        /// This and DefaultConfigurationBaseName are fixed literals defined here, not values read
        /// from FileManager.
        /// </summary>
        public string UNKNNOWN_MIME_TYPE => "application/unknown";

        public string UpdateHistoryFileName => FileManager.UpdateHistoryFileName;

        public string DefaultConfigurationBaseName => "Default.cfg";

        public void BrowseFolder(string fileName)
        {
            FileManager.BrowseFolder(fileName);
        }

        /// <summary>
        /// Returns a new, unconfigured watcher on each call; FileSystemWatcher is IDisposable, so
        /// the caller owns it and must dispose it.
        /// </summary>
        public FileSystemWatcher CreateFileSystemWatcher() => new FileSystemWatcher();

        public string CurrentOptionDirectory => FileManager.CurrentOptionDirectory;

        public string CurrentFavoriteRepositoryListFileName(BaseConnectionDataSource dataSource = null)
        {
            return FileManager.CurrentFavoriteRepositoryListFileName(dataSource);
        }

        public string CurrentMruFileName(BaseConnectionDataSource dataSource)
        {
            return FileManager.CurrentMruFileName(dataSource);
        }

        public string GetCurrentFavoriteFolderListFileName(BaseConnectionDataSource dataSource = null)
        {
            return FileManager.GetCurrentFavoriteFolderListFileName(dataSource);
        }

        /// <summary>
        /// A null engine returns null before engine.DataSource is read, so no
        /// NullReferenceException is raised here; otherwise the engine's data source is passed on.
        /// </summary>
        public string GetDataSourceDirectory(ConnectionEngine engine)
        {
            if (engine is null)
                return null;

            return FileManager.GetDataSourceDirectory(engine.DataSource);
        }

        /// <summary>
        /// Same guard: a null data source returns null without calling the manager.
        /// </summary>
        public string GetDataSourceDirectory(BaseConnectionDataSource dataSource)
        {
            if (dataSource is null)
                return null;

            return FileManager.GetDataSourceDirectory(dataSource);
        }

        /// <summary>
        /// GetDirectoryName, GetFileName and GetFullPath go to FileManager's versions, not directly
        /// to System.IO.Path.
        /// </summary>
        public string GetDirectoryName(string path)
        {
            return FileManager.GetDirectoryName(path);
        }

        /// <summary>
        /// A null defaultEncoding is passed on as is; what it falls back to is up to the manager.
        /// </summary>
        public Encoding GetFileEncoding(string filename, Encoding defaultEncoding = null)
        {
            return FileManager.GetFileEncoding(filename, defaultEncoding);
        }

        public string GetFileMD5Hash(string filename)
        {
            return FileManager.GetFileMD5Hash(filename);
        }

        public string GetFileName(string path)
        {
            return FileManager.GetFileName(path);
        }

        /// <summary>
        /// The byte count is a decimal, so sizes beyond the int and long ranges can be passed.
        /// </summary>
        public decimal GetFileSizeInMB(decimal bytes)
        {
            return FileManager.GetFileSizeInMB(bytes);
        }

        public string GetFullPath(string fileName)
        {
            return FileManager.GetFullPath(fileName);
        }

        public string GetImageNameFromDefaultDirectory(string filename)
        {
            return FileManager.GetImageNameFromDefaultDirectory(filename);
        }

        public string GetLocalAppDataDataSourceDirectory(BaseConnectionDataSource dataSource)
        {
            return FileManager.GetLocalAppDataDataSourceDirectory(dataSource);
        }

        public string GetMIMEType(string fileName)
        {
            return FileManager.GetMIMEType(fileName);
        }

        public string GetOfflineDataDirectory(ConnectionEngine engine)
        {
            // engine is passed by ref, so this call may replace the reference before it reaches
            // the manager; the check runs first, so the manager receives the checked value.
            EngineCurrencyManager.AssertNotNull(ref engine);
            return FileManager.GetOfflineDataDirectory(engine);
        }

        public string GetOfflineDataDirectory(BaseConnectionDataSource dataSource)
        {
            return FileManager.GetOfflineDataDirectory(dataSource);
        }

        public string[] GetOfflineDataFileNames(ConnectionEngine engine)
        {
            return FileManager.GetOfflineDataFileNames();
        }

        /// <summary>
        /// With no arguments, extension stays null and isMeta false when passed to the manager.
        /// </summary>
        public string GetOfflineFileName(ConnectionEngine engine, string extension = null, bool isMeta = false)
        {
            return FileManager.GetOfflineFileName(engine, extension, isMeta);
        }

        /// <summary>
        /// The four Is... checks each ask the manager about one file kind by name and return its
        /// answer unchanged.
        /// </summary>
        public bool IsRDMFile(string name)
        {
            return FileManager.IsRDMFile(name);
        }

        public bool IsRDPConfigurationFile(string name)
        {
            return FileManager.IsRDPConfigurationFile(name);
        }

        public bool IsRDXFile(string fileName)
        {
            return FileManager.IsRDXFile(fileName);
        }

        public bool IsVNCConfigurationFile(string fileName)
        {
            return FileManager.IsVNCConfigurationFile(fileName);
        }

        public void Open(string fileName)
        {
            FileManager.Open(fileName);
        }

        /// <summary>
        /// size defaults to 150 when the caller gives none.
        /// </summary>
        public string ReduceFileNameToSizeX(string fileName, int size = 150)
        {
            return FileManager.ReduceFileNameToSizeX(fileName, size);
        }

        public string ReplaceInvalidChars(string fileName)
        {
            return FileManager.ReplaceInvalidChars(fileName);
        }

        public string ReplaceInvalidPathChars(string path)
        {
            return FileManager.ReplaceInvalidPathChars(path);
        }

        /// <summary>
        /// Writes the whole text through the manager in one call.
        /// </summary>
        public void WriteAllText(string fileName, string text)
        {
            FileManager.WriteAllText(fileName, text);
        }
    }
}
