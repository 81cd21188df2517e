/*
 * Builds the device catalogue from the TestData folder, then writes a throwaway device data folder
 * holding two ESI files and an object dictionary, and points Core at it. CTEtherCATDeviceInfo then
 * finds the drive's ESI entry by product code and loads the dictionary file that entry names. The
 * merge steps are run by hand: load the file, merge the drive menus into its object and data-type
 * arrays, store the arrays back and save. A reload then shows the menus in the file. The temporary
 * folder is deleted at the end, which is reached only if every assertion passed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.DeviceSupport;
using FenveZa.Setup;
using FenveZa.Setup.Services.Devices.EtherCAT;
using FenveZa.Setup.Services.Instances;
using Moq;
using Xunit;

namespace Setup.Tests
{
    // A drive's ESI (a small file made here, in the device data folder's ESIFiles\Standard) names its object
    // dictionary file; the object viewer's merge command reads that file, merges the drive's menus into it and
    // writes it back, so the drive's dictionary then holds the menus.
    public class EtherCatDictionaryTests
    {
        [Fact]
        public async Task DriveEsi_NamesItsDictionaryFile_WhichTakesTheDriveMenusWhenMerged()
        {
            // AllowScanningForXdbs lets BuildAsync scan the TestData folder, which is found next
            // to the test assembly through its CodeBase.
            var options = new BuildOptions { AllowScanningForXdbs = true };
            options.ScanPaths.Add(Path.Combine(Path.GetDirectoryName(new Uri(typeof(EtherCatDictionaryTests).Assembly.CodeBase).LocalPath), "TestData"));
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var provider = DeviceSupportProvider.DeviceProvider;
            // Classifier (9, 7) is the drive whose ESI entry below has product code #x0907, as the
            // name check on Test drive confirms.
            var drive = provider.GetDevice(provider.GetClassifier(9, 7));

            var deviceData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var esiFolder = Directory.CreateDirectory(Path.Combine(deviceData, "ESIFiles", "Standard")).FullName;
            // A file that is not an ESI sits in the same folder, and the lookup must pass over it.
            File.WriteAllText(Path.Combine(esiFolder, "Other.xml"), "<NotAnEsiFile />");
            // The ESI holds two devices: #x0908 names Wrong.xml and #x0907 names Dictionary.xml,
            // and only the second matches the drive.
            File.WriteAllText(Path.Combine(esiFolder, "Drive.xml"),
                "<EtherCATInfo><Descriptions><Devices>" +
                "<Device><Type ProductCode=\"#x0908\">Another drive</Type><Profile><DictionaryFile>Wrong.xml</DictionaryFile></Profile></Device>" +
                "<Device><Type ProductCode=\"#x0907\" RevisionNo=\"#x1\">Test drive</Type><Name>Test drive</Name>" +
                "<Profile><ProfileNo>5001</ProfileNo><DictionaryFile>Dictionary.xml</DictionaryFile></Profile></Device>" +
                "</Devices></Descriptions></EtherCATInfo>");
            var dictionaryPath = Path.Combine(esiFolder, "Dictionary.xml");
            File.WriteAllText(dictionaryPath,
                "<EtherCATDict><Dictionary>" +
                "<DataTypes><DataType><Name>UINT</Name><BitSize>16</BitSize></DataType></DataTypes>" +
                "<Objects><Object><Index>#x6041</Index><Name>Status word</Name><Type>UINT</Type><BitSize>16</BitSize>" +
                "<Flags><Access>ro</Access><Attribute>T</Attribute></Flags></Object></Objects>" +
                "</Dictionary></EtherCATDict>");
            // Core's device data folder is the temporary folder, and the ESIFiles\Standard lookup
            // starts from there.
            Core.Initialise(new InstanceManager(), "Setup", "inst", "data", deviceData, "progdata", "user", new System.Version(1, 0));

            var info = new CTEtherCATDeviceInfo(drive);
            Assert.True(info.IsValid);
            Assert.Equal("Test drive", info.EtherCATDevice.Name[0].Value);
            // Assert.Single also checks that, before any merge, the dictionary holds just the one
            // status word object.
            Assert.Equal("ro", Assert.Single(info.Dictionary.Objects).Flags.Access.Value);

            // The merge command's steps.
            var dictionary = CTEtherCATDeviceInfo.LoadObjectDictionary(dictionaryPath);
            var objects = dictionary.Dictionary.Objects;
            var dataTypes = dictionary.Dictionary.DataTypes;
            // The merge takes both arrays by ref and can hand back new ones, so they are stored
            // back into the dictionary before it is saved.
            Assert.True(drive.MergeDriveMenuObjectsAndTypes(ref objects, ref dataTypes));
            dictionary.Dictionary.Objects = objects;
            dictionary.Dictionary.DataTypes = dataTypes;
            CTEtherCATDeviceInfo.SaveObjectDictionary(dictionary, dictionaryPath);

            // A fresh CTEtherCATDeviceInfo rereads the saved file from disk.
            var merged = new CTEtherCATDeviceInfo(drive).Dictionary;
            // The existing #x6041 keeps its place and its Attribute, and menu 1 is appended after
            // it as #x2001.
            Assert.Equal(new[] { "#x6041", "#x2001" }, merged.Objects.Select(o => o.Index.Value));
            Assert.Equal("T", merged.Objects[0].Flags.Attribute);
            var menu = merged.Objects[1];
            Assert.Equal("Slot 0. Menu 01", menu.Name[0].Value);
            var record = merged.DataTypes.Single(t => t.Name == menu.Type);
            // Sub-index 1 is absent from the menu record, the same shape the in-memory merge test
            // checks.
            Assert.Equal(new[] { "0", "2", "3" }, record.Items.Cast<SubItemType>().Select(i => i.SubIdx));
            Assert.Equal("rw", record.Items.Cast<SubItemType>().ElementAt(1).Flags.Access.Value);

            // A drive whose dictionary file is missing has no dictionary.
            var other = new CTEtherCATDeviceInfo(Mock.Of<IDevice>(d => d.Classifier == new Classifier(FenveZa.Devices.DeviceType.Drive, 9, 8, 1)));
            Assert.Equal("Another drive", other.EtherCATDevice.Type.Value);
            Assert.False(other.IsValid);
            Directory.Delete(deviceData, true);
        }
    }
}
