/*
 * Drives ParameterManager's compare and merge entry points directly, using TestDevice drives and
 * ParameterFile instances built from them. The compare tests cover device against file, file
 * against file, and a file against the defaults of its drive type, with TestDeviceProvider turning
 * classifiers and files into devices. The merge tests check which values a drive or file takes
 * from a source file. They also cover a custom menu copied from a device into a file, a file that
 * waives the classifier check, option slots the drive lacks, and empty source slots.
 */
using System.Linq;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Xunit;

namespace Parameters.Tests
{
    public class CompareMergeTests
    {
        [Fact]
        public void Compare_DeviceWithFile_FileWithFile_FileWithDefaults()
        {
            var provider = new TestDeviceProvider();
            var device = new TestDevice((1, 1, 50m, 0m), (1, 2, 3m, 3m));
            var file = new ParameterFile(new TestDevice((1, 1, 60m, 0m), (1, 2, 3m, 3m)));

            // The provider turns the file into a device so the two can be compared. Only 1.1
            // differs (50 against 60); 1.2 holds 3 on both sides.
            Assert.Equal(CompareResults.Ok, ParameterManager.Compare(device, file, out var diffs, CompareOptions.ParameterCompare, provider));
            var diff = Assert.Single(diffs);
            Assert.Equal(CompareCategory.Value, diff.Category);
            // In a direct compare, the second argument (the file) supplies TargetValue and the
            // first (the device) supplies SourceValue.
            Assert.Equal(60m, ((IParameter)diff.TargetValue).Value.Value);
            Assert.Equal(50m, ((IParameter)diff.SourceValue).Value.Value);

            // Wrapping the device in a ParameterFile turns this into a file-with-file compare,
            // which must find the same single difference.
            Assert.Equal(CompareResults.Ok, ParameterManager.Compare(new ParameterFile(device), file, out diffs, CompareOptions.ParameterCompare, provider));
            Assert.Single(diffs);

            // Against the defaults of its drive type only 1.1 (60, default 0) differs.
            Assert.Equal(CompareResults.Ok, ParameterManager.Compare(provider.GetDevice(file.Classifier), file, out diffs, CompareOptions.CompareToDefaults, provider));
            Assert.Equal(1, ((IParameter)Assert.Single(diffs).TargetValue).Number);
        }

        [Fact]
        public void Compare_DriveWithoutModel_WithDriveWithModel()
        {
            var source = new TestDevice((1, 1, 50m, 0m));
            var target = new TestDevice((1, 1, 50m, 0m));
            // Only the target carries a model string; the parameter values are identical.
            target.SetModelString("M400-03400078A", 1, 1);

            Assert.Equal(CompareResults.Ok, ParameterManager.Compare(source, target, out var diffs));
            // No differences are reported, so a model string on just one side does not count as a
            // difference in this compare.
            Assert.Empty(diffs);
        }

        [Fact]
        public void Merge_FileIntoDeviceAndFile_AndCustomMenusIntoFile()
        {
            var device = new TestDevice((1, 1, 50m, 0m), (1, 2, 3m, 3m));
            var file = new ParameterFile(new TestDevice((1, 1, 60m, 0m), (1, 2, 4m, 3m), (2, 1, 7m, 0m)));

            // The device takes the file's values for the parameters it has: 1.1 goes from 50 to 60
            // and 1.2 from 3 to 4.
            Assert.Equal(MergeResults.Ok, ParameterManager.Merge(file, device, MergeOptions.DriveOnly));
            Assert.Equal(60m, device[1, 1].Value.Value);
            Assert.Equal(4m, device[1, 2].Value.Value);

            var target = new ParameterFile(new TestDevice((1, 1, 0m, 0m)));
            // A file target gains 2.1 = 7, a parameter it did not have before the merge.
            Assert.Equal(MergeResults.Ok, ParameterManager.Merge(file, target, MergeOptions.DriveOnly));
            Assert.Equal(7m, target[2, 1].Value.Value);

            // A customised menu 20 holding 20.1 = 5 is added to the device; the version and CRC
            // are carried as given.
            var custom = new FileMenu(20) { Name = "CustomMenu_20", IsCustomisable = true, IsUserCustomised = true, Version = 2, CRC = 0x1234 };
            custom.AddParameter(new Parameter(20, 1, new PValue(5m)));
            device.AddMenu(custom);
            // MergeCustomMenus copies the device's custom menu into the file, keeping the
            // user-customised flag and the parameter's value.
            Assert.Equal(MergeResults.Ok, ParameterManager.MergeCustomMenus(device, target));
            var menu = target.Menu(20);
            Assert.True(menu.IsUserCustomised);
            Assert.Equal(5m, menu.Parameters.Single().Value.Value);
        }

        // A file asking for no classifier check merges into a drive of another family.
        [Fact]
        public void Merge_AutoDetect_FileWithClassifierCheckNone_MergesIntoOtherFamily()
        {
            var device = new TestDevice((1, 1, 50m, 0m));
            // The classifier (7, 8) does not match the test drive's (1, 2), so the file belongs to
            // another family.
            var file = new ParameterFile(new TestDevice((1, 1, 60m, 0m))) { Classifier = new Classifier(7, 8, -1) { DeviceType = DeviceType.Drive } };
            file.SetProperty("ClassifierCheck", "None");

            // With AutoDetect and the file's ClassifierCheck property set to None, the merge still
            // returns Ok and 1.1 takes 60.
            Assert.Equal(MergeResults.Ok, ParameterManager.Merge(file, device, MergeOptions.DriveOnly, MergeDeviceTypeRestriction.AutoDetect));
            Assert.Equal(60m, device[1, 1].Value.Value);
        }

        // A file option in a slot the drive lacks is passed over; the drive's values still merge.
        [Fact]
        public void Merge_FileOptionInSlotTheDriveLacks_MergesDriveValues()
        {
            var device = new TestDevice((1, 1, 50m, 0m));
            var file = new ParameterFile(new TestDevice((1, 1, 60m, 0m)));
            // TestDevice has no slots and its Slot method returns null, so the drive has nothing
            // matching this slot-1 option.
            file.AddOption(1, new Classifier(300, 301, -1) { DeviceType = DeviceType.Option });

            // DriveAndMatchingOptions with a provider still returns Ok, and the drive's own 1.1
            // takes the file's 60.
            Assert.Equal(MergeResults.Ok, ParameterManager.Merge(file, device, MergeOptions.DriveAndMatchingOptions, deviceProvider: new TestDeviceProvider()));
            Assert.Equal(60m, device[1, 1].Value.Value);
        }

        // A source file slot without a classifier leaves the target file's option in place.
        [Fact]
        public void Merge_FileSlotWithoutClassifier_KeepsTargetOption()
        {
            var target = new ParameterFile(new TestDevice((1, 1, 0m, 0m)));
            target.AddOption(1, new Classifier(300, 301, -1) { DeviceType = DeviceType.Option });
            var source = new ParameterFile(new TestDevice((1, 1, 60m, 0m)));
            // Slot 1 exists in the source but has a null classifier.
            source.AddOption(1, null);

            Assert.Equal(MergeResults.Ok, ParameterManager.Merge(source, target, MergeOptions.DriveAndOptions));
            // After the merge the target's slot-1 option keeps its family of 300.
            Assert.Equal(300, target.Slot(1).Classifier.Family.Value);
        }
    }
}
