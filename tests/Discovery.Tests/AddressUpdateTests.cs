using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using FenveZa.Comms.Helpers;
using Xunit;

namespace Discovery.Tests
{
    public class AddressUpdateTests
    {
        /// <summary>
        /// The address change goes through the comms server, whose stand-in cannot set a node's
        /// address: the request fails and no wait, DHCP poll or ping follows. (The ECMP ping and NV
        /// save after it wait on the WPF dispatcher, which does not run on Mono.)
        /// </summary>
        [Fact]
        public void FailedAddressRequestEndsTheUpdate()
        {
            var updater = new EthernetAddressUpdater();
            var statuses = new List<AddressUpdateStatus>();
            AddressUpdateCompletedEventArgs completed = null;
            var done = new ManualResetEventSlim();
            updater.StatusChanged += (s, e) => statuses.Add(e.Status);
            updater.Completed += (s, e) => { completed = e; done.Set(); };

            Assert.True(updater.UpdateAddress(AddressUpdateOptions.UpdateAndCheck, null, PhysicalAddress.Parse("00-0D-1E-00-00-01"),
                true, IPAddress.Loopback, IPAddress.Parse("255.0.0.0"), IPAddress.Loopback));

            Assert.True(done.Wait(10000));
            Assert.Equal(AddressUpdateResult.RequestFailed, completed.Result);
            Assert.Equal(new[] { AddressUpdateStatus.Updating, AddressUpdateStatus.Idle }, statuses.ToArray());
        }
    }
}
