/*
 * Checks two rules of the device manager: which options a slot offers, and how drive groups are
 * read from DriveGroupConfiguration.xml. Slots are faked with a remoting proxy that answers the
 * three option-list getters, so GetAvailableSlotOptions sees only those lists. The grouping test
 * writes a configuration file to a temporary folder and reads it with DriveGroupings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Devices.DeviceManager;
using FenveZa.Slots;
using Xunit;

namespace DeviceServices.Tests
{
    // Rules the device manager's jobs (ComposedManagerTests) rest on.
    public class DeviceManagerTests
    {
        /// <summary>A slot offering the given option lists.</summary>
        private class Slot : RealProxy
        {
            /// <summary>
            /// Maps getter method names to the lists they return. Any other member called on the
            /// proxy has no entry, so the dictionary lookup throws.
            /// </summary>
            private readonly Dictionary<string, object> _lists;
            public Slot(IClassifier[] required, IClassifier[] available, IClassifier[] prohibited) : base(typeof(ISlot))
            {
                _lists = new Dictionary<string, object> { ["get_Required"] = required, ["get_Available"] = available, ["get_Prohibited"] = prohibited };
            }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Returns the stored list as the call's result, with no out arguments.
                return new ReturnMessage(_lists[call.MethodName], null, 0, null, call);
            }
        }

        [Fact]
        public void SlotOptionsAreTheRequiredOnesElseAvailableLessProhibitedAndLatestVersions()
        {
            // a1 and a2 differ only in the last argument, and the latest-versions flag keeps the
            // one with the higher value.
            var a1 = new Classifier(DeviceType.Option, 0x10, 1, 1);
            var a2 = new Classifier(DeviceType.Option, 0x10, 1, 2);
            var b = new Classifier(DeviceType.Option, 0x10, 2, 1);
            var c = new Classifier(DeviceType.Option, 0x10, 3, 1);
            var manager = new DeviceManager();
            // The transparent proxy is what passes as an ISlot.
            ISlot Make(IClassifier[] r, IClassifier[] av, IClassifier[] p) => (ISlot)new Slot(r, av, p).GetTransparentProxy();

            // A non-empty required list wins outright: c is offered even though it is not among
            // the available options.
            Assert.Equal(new[] { c }, manager.GetAvailableSlotOptions(Make(new[] { c }, new[] { a1, b }, null), false));
            // An empty required list falls through to available less prohibited: a1, a2, b and c,
            // minus c.
            Assert.Equal(new[] { a1, a2, b }, manager.GetAvailableSlotOptions(Make(new IClassifier[0], new[] { a1, a2, b, c }, new[] { c }), false));
            // Null required and prohibited lists act as empty. With the flag true, a2 supersedes
            // a1, giving a2 and b.
            Assert.Equal(new[] { a2, b }, manager.GetAvailableSlotOptions(Make(null, new[] { a1, a2, b }, null), true));
        }

        [Fact]
        public void DriveGroupsTakeGroupSettingsOverDriveOnesAndSkipMalformedDrives()
        {
            var folder = Path.Combine(Path.GetTempPath(), "DeviceServicesTests");
            Directory.CreateDirectory(folder);
            // Group Old sets legacy and has no id; its first drive says legacy false with exclude,
            // and its second gives no product. Group S has an id but no legacy setting.
            File.WriteAllText(Path.Combine(folder, "DriveGroupConfiguration.xml"),
                "<Groups><Group name=\"Old\" legacy=\"true\"><Drives>" +
                "<Drive legacy=\"false\" exclude=\"true\"><Family>2</Family><Product>1</Product></Drive>" +
                "<Drive><Family>2</Family></Drive></Drives></Group>" +
                "<Group id=\"S\" name=\"Servo\"><Drives><Drive legacy=\"true\"><Family>3</Family><Product>4</Product></Drive></Drives></Group></Groups>");

            var groups = new DriveGroupings(folder).Groupings.ToList();

            // Without an id, the group's id is its name, and a missing legacy attribute reads
            // false.
            Assert.Equal(new[] { "Old/Old/True", "S/Servo/False" }, groups.Select(g => $"{g.Key.Id}/{g.Key.Name}/{g.Key.Legacy}"));
            // The group's legacy overrides the drive's false while the drive's exclude is kept.
            // The drive without a product is left out.
            Assert.Equal(new[] { "2.1 exclude legacy" }, groups[0].Value.Select(d => $"{d.Family}.{d.Product}{(d.Exclude ? " exclude" : "")}{(d.Legacy ? " legacy" : "")}"));
            // A group that does not set legacy leaves the drive's own true.
            Assert.True(groups[1].Value.Single().Legacy);
        }
    }
}
