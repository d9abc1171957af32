using System;
using System.IO;
using System.Linq;

namespace Daldevel.Utils
{
    public static class FileUtils
    {
        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1 ?? string.Empty, path2 ?? string.Empty);
        }

        /// <summary>
        /// Reads while other processes keep the file open for writing.
        /// </summary>
        public static string ReadAllText(string fileName)
        {
            using var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        public static byte[] ReadAllBytes(string fileName)
        {
            using var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>
        /// A valid file exists and is not empty.
        /// </summary>
        public static bool FileIsValid(string fileName)
        {
            var info = new FileInfo(fileName);
            return info.Exists && info.Length > 0;
        }

        /// <summary>
        /// Copies every file and folder of source into destination, which is created when missing.
        /// </summary>
        public static void CopyDirectoryContent(string source, string destination)
        {
            Directory.CreateDirectory(destination);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
            }

            foreach (var directory in Directory.GetDirectories(source))
            {
                CopyDirectoryContent(directory, Path.Combine(destination, Path.GetFileName(directory)));
            }
        }

        /// <summary>
        /// Deletes the files of a folder, its sub folders when recursive, and the folder itself when
        /// deleteRoot. Excluded files, file name patterns and folders are kept, and a folder that
        /// still holds something is kept too.
        /// </summary>
        public static void DeleteDirectory(string path, bool recursive, bool deleteRoot, bool ignoreErrors, bool filesOnly, string[] excludedFiles, string[] excludedPatterns, string[] excludedDirectories)
        {
            if (!Directory.Exists(path) || excludedDirectories.Any(d => string.Equals(Path.GetFullPath(d), Path.GetFullPath(path), StringComparison.Ordinal)))
                return;

            try
            {
                var kept = excludedPatterns.SelectMany(p => Directory.GetFiles(path, p)).ToArray();
                foreach (var file in Directory.GetFiles(path))
                {
                    if (!excludedFiles.Contains(file) && !kept.Contains(file))
                        File.Delete(file);
                }

                if (recursive)
                {
                    foreach (var directory in Directory.GetDirectories(path))
                    {
                        DeleteDirectory(directory, true, !filesOnly, ignoreErrors, filesOnly, excludedFiles, excludedPatterns, excludedDirectories);
                    }
                }

                if (deleteRoot && !Directory.EnumerateFileSystemEntries(path).Any())
                    Directory.Delete(path);
            }
            catch (Exception) when (ignoreErrors)
            {
            }
        }
    }
}
