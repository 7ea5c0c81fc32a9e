using System.Net.NetworkInformation;
using System.Linq;
using AlraLio.Helpers;
using Xunit;

namespace Petralex.Tests
{
    /// <summary>
    /// The WPF-free rule of AlraLio that runs here: the machine id without the Windows registry's
    /// MachineGuid.
    /// </summary>
    public sealed class AlraLioTests
    {
        [Fact]
        public void MachineIdFallsBackToTheFirstMacAddress()
        {
            string mac = NetworkInterface.GetAllNetworkInterfaces()
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .FirstOrDefault(address => address.Length > 0);

            Assert.Equal(mac, new MachineGuidService().MachineGuid);
        }
    }
}
