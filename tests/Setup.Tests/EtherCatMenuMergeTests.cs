/*
 * Checks the drive-menu merge on in-memory arrays. The drive from the TestData catalogue is merged
 * into an object list that holds an unrelated entry and a stale entry named like menu 1, together
 * with a stale data type of the same name. Same-named entries are replaced in place rather than
 * duplicated, so both lists keep their length and their order.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;
using FenveZa.Setup.Services.Devices.EtherCAT;
using Xunit;

namespace Setup.Tests
{
    public class EtherCatMenuMergeTests
    {
        [Fact]
        public async Task DriveMenus_MergeIntoObjectDictionary_ReplacingSameNamedEntries()
        {
            var options = new BuildOptions { AllowScanningForXdbs = true };
            options.ScanPaths.Add(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TestData"));
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var provider = DeviceSupportProvider.DeviceProvider;
            var device = provider.GetDevice(provider.GetClassifier(9, 7));

            var objects = new[]
            {
                new ObjectType { Name = new[] { new NameType { Value = "Other" } } },
                new ObjectType { Name = new[] { new NameType { Value = "Slot 0. Menu 01" } }, Type = "old" },
            };
            // DT2001 with a BitSize of 1 is stale; after the merge the single type carries the new
            // 40-bit size.
            var types = new[] { new DataTypeType { Name = "DT2001", BitSize = 1 } };

            Assert.True(device.MergeDriveMenuObjectsAndTypes(ref objects, ref types));

            // Menu 2 has a single visible parameter, so only menu 1 is merged (replacing its old entries).
            Assert.Equal(new[] { "Other", "Slot 0. Menu 01" }, objects.Select(o => o.Name[0].Value));
            var menu = objects[1];
            // Menu 1's object takes index #x2001 and the record type DT2001 in place of the stale
            // old type.
            Assert.Equal("#x2001", menu.Index.Value);
            Assert.Equal("DT2001", menu.Type);
            // 16 bits for the entry count, 16 for P1.02, 8 for the one-bit P1.03; hidden P1.04 left out.
            Assert.Equal(40, menu.BitSize);
            var record = Assert.Single(types);
            Assert.Equal(40, record.BitSize);
            var items = record.Items.Cast<SubItemType>().ToList();
            Assert.Equal(new[] { "0", "2", "3" }, items.Select(i => i.SubIdx));
            // Offsets follow the sizes: the entry count at 0, P1.02 at 16 and P1.03 at 32, whose 8
            // bits end the record at bit 40.
            Assert.Equal(new[] { 0, 16, 32 }, items.Select(i => i.BitOffs));
            Assert.Equal(new[] { "USINT", "UINT", "USINT" }, items.Select(i => i.Type));
            Assert.Equal(new[] { "ro", "rw", "ro" }, items.Select(i => i.Flags.Access.Value));
        }
    }
}
