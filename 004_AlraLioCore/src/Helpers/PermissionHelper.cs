using System;
using System.IO;
using System.Security.AccessControl;
using AlraLioCore.NativeMethods;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Static helper class for setting low security permissions on files and folders.
    /// </summary>
    public static class PermissionHelper
    {
        /// <summary>
        /// Set low security file permissions on specified path. IO and access exceptions are suppressed.
        /// Use it when you are not 100% sure that set operation will sucseed.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
        public static void TrySetLowSecurityFilePermissions(string filePath)
        {
            // Only IO and access errors are swallowed; ArgumentNullException and anything else
            // still propagate.
            try
            {
                SetLowSecurityFilePermissions(filePath);
            }
            catch (IOException)
            {
                // Suppressed.
            }
            catch (UnauthorizedAccessException)
            {
                // Suppressed.
            }
        }

        /// <summary>
        /// Set low security file permissions on specified path.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
        public static void SetLowSecurityFilePermissions(string filePath)
        {
            // With P/Invoke disabled this returns before the null check, so even a null path
            // passes silently.
            if (!ConstantValuesProvider.UsePInvoke)
            {
                return;
            }

            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            // Replaces the file's access control with the security built by LowSecurityAttributes.
            File.SetAccessControl(filePath, LowSecurityAttributes.GetLowFileSecurity(FileSystemRights.FullControl));
        }

        /// <summary>
        /// Set low security dir permissions on specified path. IO and access exceptions are suppressed.
        /// Use it when you are not 100% sure that set operation will sucseed.
        /// </summary>
        /// <param name="folderPath">Path to the folder.</param>
        public static void TrySetLowSecurityDirPermissions(string folderPath)
        {
            try
            {
                SetLowSecurityDirPermissions(folderPath);
            }
            catch (IOException)
            {
                // Suppressed.
            }
            catch (UnauthorizedAccessException)
            {
                // Suppressed.
            }
        }

        /// <summary>
        /// Set low security dir on specified path.
        /// </summary>
        /// <param name="folderPath">Path to the folder.</param>
        public static void SetLowSecurityDirPermissions(string folderPath)
        {
            // Same order as the file variant: the disabled case returns before the null check.
            if (!ConstantValuesProvider.UsePInvoke)
            {
                return;
            }

            if (folderPath == null)
            {
                throw new ArgumentNullException("folderPath");
            }
            
            Directory.SetAccessControl(folderPath, LowSecurityAttributes.GetLowDirectorySecurity(FileSystemRights.FullControl));
        }
    }
}
