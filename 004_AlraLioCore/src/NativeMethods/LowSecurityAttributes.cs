/*
 * Builds file and directory security descriptors that each hold one allow rule for the world SID,
 * granting exactly the rights the caller passes in.
 */
using System.Security.AccessControl;
using System.Security.Principal;

namespace AlraLioCore.NativeMethods
{
    /// <summary>
    /// Security descriptors that give every user the requested rights.
    /// </summary>
    internal static class LowSecurityAttributes
    {
        private static SecurityIdentifier Everyone
        {
            // Builds a new identifier on each read; the domain argument is null because the world
            // SID is not tied to a domain.
            get { return new SecurityIdentifier(WellKnownSidType.WorldSid, null); }
        }

        public static FileSecurity GetLowFileSecurity(FileSystemRights rights)
        {
            var security = new FileSecurity();
            security.AddAccessRule(new FileSystemAccessRule(Everyone, rights, AccessControlType.Allow));
            return security;
        }

        public static DirectorySecurity GetLowDirectorySecurity(FileSystemRights rights)
        {
            var security = new DirectorySecurity();
            // Container and object inheritance pass the rule on to subfolders and files created
            // inside, and PropagationFlags.None also applies it to the directory itself.
            security.AddAccessRule(new FileSystemAccessRule(Everyone, rights,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None, AccessControlType.Allow));
            return security;
        }
    }
}
