/*
 * Keeps a copy of each event file removed from storage in the debug backup folder, and makes sure
 * that folder exists along with the normal storage folders.
 */
using System.IO;

namespace AlraLioCore
{
    internal class StorageDebugMode : Storage
    {
        public override void CreateStorageIfNotExists()
        {
            base.CreateStorageIfNotExists();

            System.IO.Directory.CreateDirectory(SettingsManager.SettingsDebugMode.EventsBackupPath);
            AlraLioCore.Helpers.PermissionHelper.TrySetLowSecurityDirPermissions(SettingsManager.SettingsDebugMode.EventsBackupPath);
        }

        public override void RemoveFromStorage(string fileName)
        {
            // Read before the base call deletes the file; a missing file throws here, so nothing
            // is deleted or copied.
            byte[] fileContent = this.Read(fileName);

            base.RemoveFromStorage(fileName);

            if (fileContent != null)
            {
               // FileMode.Create overwrites an earlier backup with the same name.
               using (var fileStream = new System.IO.FileStream(System.IO.Path.Combine(SettingsManager.SettingsDebugMode.EventsBackupPath, fileName), System.IO.FileMode.Create, System.IO.FileAccess.Write))
               {
                   fileStream.Write(fileContent, 0, fileContent.Length);
               }

                AlraLioCore.Helpers.PermissionHelper.TrySetLowSecurityFilePermissions(System.IO.Path.Combine(SettingsManager.SettingsDebugMode.EventsBackupPath, fileName));
            }
        }
    }
}
