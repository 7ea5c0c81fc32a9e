/*
 * Returns the hardware address of the first network interface, in the order the OS lists them,
 * whose address text is non-empty. The address comes as hex digits without separators, or null
 * when no interface has one.
 */
using System.Net.NetworkInformation;

namespace AlraLioCore.Helpers
{
    internal sealed class MacAddressService : IMacAddressService
    {
        public string MacAddress
        {
            get
            {
                var nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var nic in nics)
                {
                    var macAddress = nic.GetPhysicalAddress().ToString();
                    if (!string.IsNullOrEmpty(macAddress))
                    {
                        return macAddress;
                    }
                }
                return null;
            }
        }
    }
}
