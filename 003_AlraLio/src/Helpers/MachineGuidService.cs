/*
 * Returns a machine identifier: the MachineGuid value under HKLM\SOFTWARE\Microsoft\Cryptography,
 * read through the 64-bit registry view, when it passes a format check; otherwise the address from
 * MacAddressService.
 */
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using AlraLioCore.Helpers;

namespace AlraLio.Helpers
{
    internal sealed class MachineGuidService : IMachineGuidService
    {
        #region IMachinGuidService implementation

        /// <summary>
        /// Уникальный идентификатор компьютера
        /// </summary>
        public string MachineGuid
        {
            get
            {
                string machineGuid;
                using (var machineGuidKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var subKey = machineGuidKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                {
                    if (subKey != null)
                    {
                        var value = subKey.GetValue("MachineGuid");
                        if (value != null)
                        {
                            machineGuid = value.ToString();
                            // Accepts only word characters, colons and hyphens. A value like
                            // "{1a2b-3c}" fails, is stripped of its braces to "1a2b-3c" and then
                            // passes.
                            var regexp = new Regex(@"^[\w:\-]+$");
                            if (!regexp.IsMatch(machineGuid))
                            {
                                machineGuid = machineGuid.Trim('{', '}');
                                if (regexp.IsMatch(machineGuid))
                                {
                                    return machineGuid;
                                }
                            }
                            else
                            {
                                return machineGuid;
                            }
                        }
                    }
                    // Reached when the key or value is missing, or when the value still fails the
                    // check after trimming; a new MacAddressService is created on each such read.
                    var macAddressService = new MacAddressService();
                    return macAddressService.MacAddress;
                }
            }
        }

        #endregion
    }
}
