/*
 * Writes a one-device ESI with an embedded dictionary into a temporary device data folder before
 * each test, and points Core at it. The object viewer's rows are then built from it with
 * ObjectBase.BuildCollection, fed values through SetValue as the drive's values would arrive, and
 * their text is checked. xUnit creates a fresh instance per test, so each test gets its own
 * folder, which Dispose deletes. The Core collection keeps these tests from running alongside the
 * other tests in that collection.
 */
using System;
using System.IO;
using System.Linq;
using FenveZa.CommsServer;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Setup;
using FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer;
using FenveZa.Setup.Services.Devices.EtherCAT;
using FenveZa.Setup.Services.Instances;
using Moq;
using Xunit;

namespace SetupControls.Tests
{
    // The object viewer's rows, built from a drive's ESI (a small file made here) as the viewer builds them, and the
    // values the drive sends them, formatted per object.
    [Collection("Core")]
    public class EtherCatObjectViewerTests : IDisposable
    {
        /// <summary>
        /// Error history 1003 is a record with a count at sub-index 0 followed by a two-element
        /// UDINT array with no SubIdx; 1A00 is a mapping record with a default for sub-index 1;
        /// 6041 and 6064 are plain objects; and 7000 uses a type that is never defined.
        /// </summary>
        private const string Esi =
            "<EtherCATInfo><Descriptions><Devices><Device><Type ProductCode=\"#x0001\">Drive</Type><Profile><Dictionary>" +
            "<DataTypes>" +
            "<DataType><Name>USINT</Name><BitSize>8</BitSize></DataType>" +
            "<DataType><Name>UINT</Name><BitSize>16</BitSize></DataType>" +
            "<DataType><Name>UDINT</Name><BitSize>32</BitSize></DataType>" +
            "<DataType><Name>DINT</Name><BitSize>32</BitSize></DataType>" +
            "<DataType><Name>DT1003ARR</Name><BaseType>UDINT</BaseType><BitSize>64</BitSize><ArrayInfo><LBound>1</LBound><Elements>2</Elements></ArrayInfo></DataType>" +
            "<DataType><Name>DT1003</Name><BitSize>80</BitSize>" +
            "<SubItem><SubIdx>0</SubIdx><Name>Number of errors</Name><Type>USINT</Type><BitSize>8</BitSize><BitOffs>0</BitOffs><Flags><Access>rw</Access></Flags></SubItem>" +
            "<SubItem><Name>Elements</Name><Type>DT1003ARR</Type><BitSize>64</BitSize><BitOffs>16</BitOffs><Flags><Access>ro</Access></Flags></SubItem></DataType>" +
            "<DataType><Name>DT1A00</Name><BitSize>48</BitSize>" +
            "<SubItem><SubIdx>0</SubIdx><Name>SubIndex 000</Name><Type>USINT</Type><BitSize>8</BitSize><BitOffs>0</BitOffs></SubItem>" +
            "<SubItem><SubIdx>1</SubIdx><Name>SubIndex 001</Name><Type>UDINT</Type><BitSize>32</BitSize><BitOffs>16</BitOffs></SubItem></DataType>" +
            "</DataTypes><Objects>" +
            "<Object><Index>#x1003</Index><Name>Error history</Name><Type>DT1003</Type><BitSize>80</BitSize></Object>" +
            "<Object><Index>#x1A00</Index><Name>TxPDO map</Name><Type>DT1A00</Type><BitSize>48</BitSize>" +
            "<Info><SubItem><Name>SubIndex 001</Name><Info><DefaultValue>#x60640020</DefaultValue></Info></SubItem></Info>" +
            "<Flags><Access>rw</Access></Flags></Object>" +
            "<Object><Index>#x6041</Index><Name>Status word</Name><Type>UINT</Type><BitSize>16</BitSize><Flags><Access>ro</Access><Attribute>T</Attribute></Flags></Object>" +
            "<Object><Index>#x6064</Index><Name>Position actual value</Name><Type>DINT</Type><BitSize>32</BitSize></Object>" +
            "<Object><Index>#x7000</Index><Name>Unknown type</Name><Type>NOTYPE</Type><BitSize>8</BitSize></Object>" +
            "</Objects></Dictionary></Profile>" +
            "<RxPdo><Index>#x1600</Index><Name>Outputs</Name></RxPdo>" +
            "<TxPdo><Index>#x1A00</Index><Name>Inputs</Name><Entry><Index>#x6064</Index><Name>Position actual</Name></Entry></TxPdo>" +
            "</Device></Devices></Descriptions></EtherCATInfo>";

        /// <summary>
        /// A unique temporary folder per test instance, so tests never share files.
        /// </summary>
        private readonly string _deviceData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public EtherCatObjectViewerTests()
        {
            var esiFolder = Directory.CreateDirectory(Path.Combine(_deviceData, "ESIFiles", "Standard")).FullName;
            File.WriteAllText(Path.Combine(esiFolder, "Drive.xml"), Esi);
            // Core's device data path is the temporary folder, where the ESI lookup searches
            // ESIFiles\Standard.
            Core.Initialise(new InstanceManager(), "Setup", "inst", "data", _deviceData, "progdata", "user", new System.Version(1, 0));
        }

        public void Dispose() => Directory.Delete(_deviceData, true);

        private static System.Collections.Generic.IList<ObjectBase> Rows()
        {
            // Classifier (0, 1) matches the ESI's only device, product code #x0001.
            var drive = Mock.Of<IDevice>(d => d.Classifier == new Classifier(FenveZa.Devices.DeviceType.Drive, 0, 1, 1));
            var info = new CTEtherCATDeviceInfo(drive);
            Assert.True(info.IsValid);
            return ObjectBase.BuildCollection(info);
        }

        /// <summary>
        /// Sends a value with parameter ID 0.0 and 0 decimal places, and returns the refresh flag
        /// so a test can see whether the row asked for the list to be redrawn.
        /// </summary>
        private static bool Send(ObjectBase row, uint value)
        {
            row.SetValue(new ParameterIDAndValueAndDPs(new ParameterID(0, 0), new ParameterValue(value), 0), out var refresh);
            return refresh;
        }

        [Fact]
        public void Rows_FollowTheDictionary_ArrayElementsAndRecordEntriesUnderTheirObject_PdoEntriesShowingTheMappedObject()
        {
            var rows = Rows();

            // The object of an unknown type is left out.
            Assert.Equal(new[] { "1003/0", "1003/1", "1003/2", "1A00/0", "1A00/1", "6041/0", "6064/0" },
                rows.Select(r => $"{r.Index:X}/{r.SubIndex}"));
            // Only an object's first row shows its index, and the sub-rows leave it blank.
            Assert.Equal(new[] { "0x1003", "", "", "0x1A00", "", "0x6041", "0x6064" }, rows.Select(r => r.IndexString));
            // Array element rows take the array's base type.
            Assert.Equal("UDINT", rows[1].Type);
            // The flags text joins Access and Attribute.
            Assert.Equal("roT", rows[5].Flags);

            // The PDO takes its name from the device's PDO, its entry row shows the object it maps, named by the entry.
            Assert.Equal("Inputs", rows[3].Name);
            Assert.Equal("Position actual", rows[6].Name);
            // A value for 6064 shows on the mapping row 1A00/1 that maps it.
            Send(rows[6], 1234);
            Assert.Equal("1234", rows[4].ValueString);

            // The element count hides the elements above it.
            Assert.True(Send(rows[0], 1));
            Assert.Equal(new[] { true, true, false }, rows.Take(3).Select(r => r.ShowItem));
        }

        [Fact]
        public void Values_AreFormattedPerObject()
        {
            var rows = Rows();

            // Error history elements show a hex code followed by a time in brackets.
            Send(rows[1], 0x00532301);
            Assert.Equal("0x2301 (00:01:23)", rows[1].ValueString);
            // The status word shows in binary with no leading zeros: 0x0237 is 567, or 1000110111,
            // and 0 shows as a single 0.
            Send(rows[5], 0x0237);
            Assert.Equal("1000110111", rows[5].ValueString);
            Send(rows[5], 0);
            Assert.Equal("0", rows[5].ValueString);
            // Position actual value shows in plain decimal.
            Send(rows[6], 5);
            Assert.Equal("5", rows[6].ValueString);
        }
    }
}
