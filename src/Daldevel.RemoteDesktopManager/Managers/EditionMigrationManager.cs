/*
 * Moves option files left by the free edition to the current edition's names inside the
 * application home folder, after the user agrees, or without asking on the first enterprise
 * launch, and only after a backup of the folder succeeds. Refusing the prompt turns the check off
 * for good through EditionMigrationDisabled. After the moves it opens the folder with xdg-open and
 * shuts the application down, with Migrating true during the shutdown call.
 */
using System;
using System.Diagnostics;
using System.IO;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class EditionMigrationManager
    {
        /// <summary>
        /// True only between the file moves and the return of Application.Shutdown, so code run
        /// during that shutdown sees it set.
        /// </summary>
        public static bool Migrating { get; private set; }
        
        public static void AttemptToMigrate(bool firstEnterpriseLaunch)
        {
            if (OptionManager.Options.EditionMigrationDisabled)
                return;

            string folder = FileManager.ApplicationHomeDirectory;
            if (!Directory.Exists(folder))
                return;

            string[] oldFiles;
            try
            {
                oldFiles = Directory.GetFiles(folder, "RemoteDesktopManagerFree.*");
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                UIService.ShowErrorMessage("Failed to list files in " + folder + ".", false, false);
                return;
            }

            if (ExtensionUtils.IsEmpty(oldFiles))
                return;

            if(!firstEnterpriseLaunch)
            {
                // Any answer other than the first button, Migrate, disables future migration
                // checks.
                if (UIService.ShowActionsMessageWithInformativeText(
                    ApplicationService.Descriptor.ApplicationLarge,
                    "Some Remote Desktop Manager Free option files were found. Do you want to migrate them and overwrite the Remote Desktop Manager option files with them?",
                    "A backup (.bak) of the unmodified folder will be made. The application will relaunch automatically.\r\n\r\n" +
                    "RDM option folder:\r\n" + folder,
                    new [] {"Migrate", "Do not migrate"}) != 0)
                {
                    OptionManager.Options.EditionMigrationDisabled = true;
                    return;
                }
            }

            // Nothing is moved unless the backup copy succeeded.
            if (!BackupFolder(folder))
            {
                UIService.ShowErrorMessage("Failed to backup Remote Desktop Manager option folder (" + folder + ").", false, false);
                return;
            }

            foreach (string oldFile in oldFiles)
            {
                // Example: RemoteDesktopManagerFree.cfg becomes RemoteDesktopManager.cfg; an
                // existing target is deleted first because File.Move throws when the destination
                // exists. A failed file is reported and the loop goes on with the rest.
                string newFile = oldFile.Replace("RemoteDesktopManagerFree.", "RemoteDesktopManager.");
                try
                {
                    if (File.Exists(newFile))
                        File.Delete(newFile);

                    File.Move(oldFile, newFile);
                }
                catch (Exception ex)
                {
                    LogManager.LogError(ex);
                    UIService.ShowErrorMessage($"Failed to move {oldFile} to {newFile}.", false , false);
                }
            }
            
            Migrating = true;
            
            var startInfo = new ProcessStartInfo
            {
                FileName = "xdg-open",
                UseShellExecute = false
            };
            startInfo.ArgumentList.Add(FileManager.ApplicationHomeDirectory);
            Process.Start(startInfo);
            
            Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            
            Migrating = false; 
        }

        /// <summary>
        /// Copies the folder to folder.bak, or, when that exists, to the first free name among
        /// folder.bak2, folder.bak3 and so on, since i starts at 1 and the suffix is i + 1. Logs
        /// and returns false if the copy throws.
        /// </summary>
        private static bool BackupFolder(string folder)
        {
            var backup = folder + ".bak";

            var backupPath = backup;

            for (var i = 1; Directory.Exists(backupPath); i++)
            {
                backupPath = backup + (i + 1);
            }

            try
            {
                FileUtils.CopyDirectoryContent(folder, backupPath);
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return false;
            }

            return true;
        }
    }
}
