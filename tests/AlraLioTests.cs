using System;
using System.Net.NetworkInformation;
using System.Linq;
using AlraLio;
using AlraLio.Helpers;
using Xunit;

namespace Petralex.Tests
{
    /// <summary>
    /// The WPF-free rules of AlraLio that run here: the machine id without the Windows registry's
    /// MachineGuid, and a failed creation.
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

        /// <summary>
        /// Where the analytics cannot be created (here: no WPF under Mono), CreateSessioned answers
        /// null as Create does, rather than throwing. Run in its own AppDomain: the kernel is static.
        /// </summary>
        [Fact]
        public void CreateSessionedAnswersNullWhenCreationFails()
        {
            AppDomain domain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(CreateSessioned);

            Assert.False((bool)domain.GetData("created"));
            AppDomain.Unload(domain);
        }

        private static void CreateSessioned()
        {
            AppDomain.CurrentDomain.SetData("created", AlraLioFactory.CreateSessioned() != null);
        }
    }
}
