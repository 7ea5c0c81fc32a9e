/*
 * Keeps event data as flat files in StoragePath, a folder below the common and product storage
 * folders. File names come from UTC ticks since 1970 with a .zbd ending; a file can be written
 * first under a .tmp name and renamed by ResetTempFileName once it is complete. Every name-based
 * method joins the name to StoragePath and rejects null or empty names. Subclasses can change the
 * folder and the create and remove steps.
 */
using System.Collections.Generic;
using System.IO;
using AlraLioCore.Helpers;

namespace AlraLioCore
{
    internal class Storage : IStorage
    {
        /// <summary>
        /// IsTempName and ResetTempFileName both depend on this suffix.
        /// </summary>
        private const string TempExt = ".tmp";

        /// <summary>
        /// The last name's ticks: each new name takes a later one, also within the clock's
        /// resolution.
        /// </summary>
        private static readonly object NameLock = new object();
        /// <summary>
        /// Static, so all instances share it and names stay ordered across them.
        /// </summary>
        private static long _lastTicks;

        protected virtual string StoragePath
        {
            get { return ConstantValuesProvider.EventsStoragePath; }
        }

        /// <summary>
        /// Parent folders are made first, and only a folder created here gets its permissions
        /// loosened; folders that already exist are left as they are.
        /// </summary>
        public virtual void CreateStorageIfNotExists()
        {
            if (!Directory.Exists(ConstantValuesProvider.CommonStoragePath))
            {
                Directory.CreateDirectory(ConstantValuesProvider.CommonStoragePath);
                PermissionHelper.TrySetLowSecurityDirPermissions(ConstantValuesProvider.CommonStoragePath);
            }

            if (!Directory.Exists(ConstantValuesProvider.ProductStoragePath))
            {
                Directory.CreateDirectory(ConstantValuesProvider.ProductStoragePath);
                PermissionHelper.TrySetLowSecurityDirPermissions(ConstantValuesProvider.ProductStoragePath);
            }

            if (!Directory.Exists(this.StoragePath))
            {
                Directory.CreateDirectory(this.StoragePath);
                PermissionHelper.TrySetLowSecurityDirPermissions(this.StoragePath);
            }
        }

        public Stream GetStreamForEventsStorage(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("fileName");
            }

            string fullPath = Path.Combine(this.StoragePath, fileName);
            // FileMode.Create truncates any file that already has this name.
            return File.Open(fullPath, FileMode.Create, 
                    FileAccess.Write);
        }

        public byte[] Read(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("fileName");
            }

            string path = System.IO.Path.Combine(this.StoragePath, fileName);
            FileInfo file = new FileInfo(path);
            // The buffer is sized from the file's length at this moment.
            byte[] fileContent = new byte[file.Length];
            using (FileStream stream = File.OpenRead(file.FullName))
            {
                stream.Read(fileContent, 0, fileContent.Length);
            }

             return fileContent;
        }


        public virtual void RemoveFromStorage(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("fileName");
            }

            string path = System.IO.Path.Combine(this.StoragePath, fileName);
            File.Delete(path);
        }

        public string[] GetCachedFiles()
        {
            var directory = new DirectoryInfo(this.StoragePath);
            // Returns bare names with temp files included; callers can tell them apart with
            // IsTempName.
            FileInfo[] files = directory.GetFiles();
            var cachedFiles = new List<string>();
            foreach (FileInfo file in files)
            {
                cachedFiles.Add(file.Name);
            }

            return cachedFiles.ToArray();
        }

        public bool Exists(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("fileName");
            }

            string path = System.IO.Path.Combine(this.StoragePath, fileName);
            return File.Exists(path);
        }

        public string GenerateName()
        {
            long ticks = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).Ticks;
            lock (NameLock)
            {
                // Taking the larger of the clock and the last value plus one keeps names unique
                // and increasing. Example: with _lastTicks at 500, two calls that both read 500
                // from the clock get 501 and 502.
                ticks = _lastTicks = System.Math.Max(ticks, _lastTicks + 1);
            }
            return ticks.ToString("D") + ".zbd";
        }

        public string GenerateTempName()
        {
            long ticks = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).Ticks;
            lock (NameLock)
            {
                ticks = _lastTicks = System.Math.Max(ticks, _lastTicks + 1);
            }
            // Shares the tick counter with GenerateName, so a temp name never matches a final name
            // once its suffix is dropped.
            return ticks.ToString("D") + ".zbd" + TempExt;
        }

        public string ResetTempFileName(string tempName)
        {
            if (string.IsNullOrEmpty(tempName))
            {
                throw new System.ArgumentException("tempName");
            }

            // Drops the last four chars, so 123.zbd.tmp becomes 123.zbd; the name is expected to
            // end in .tmp, as IsTempName checks.
            string newName = tempName.Remove(tempName.Length - Storage.TempExt.Length, Storage.TempExt.Length);
            File.Move(Path.Combine(this.StoragePath, tempName), Path.Combine(this.StoragePath, newName));

            return newName;
        }

        public bool IsTempName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("name");
            }

            return name.EndsWith(Storage.TempExt);
        }

        public void TrySetLowSecurityFilePermissions(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("fileName");
            }

            // IO and access errors are swallowed here, while SetLowSecurityFilePermissions below
            // lets them through.
            PermissionHelper.TrySetLowSecurityFilePermissions(Path.Combine(this.StoragePath, fileName));
        }

        public void SetLowSecurityFilePermissions(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("fileName");
            }

            PermissionHelper.SetLowSecurityFilePermissions(Path.Combine(this.StoragePath, fileName));
        }
    }
}
