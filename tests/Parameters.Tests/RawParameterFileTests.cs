/*
 * Tests the raw binary parameter files (normal, difference-from-default, macro and optimised).
 * They are created from an XML ParameterFile or from bare parameters, written to temp paths, and
 * loaded back. The tests check the type, parameter count and values read back, and conversion back
 * to XML. They also check adding and merging optimised records into a file, scaled 64-bit values,
 * refusal of foreign or truncated files, option slot settings in macro files, chained OPF records,
 * and the database version kept by a schema 0 optimised file.
 */
using System;
using System.IO;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Raw.Opf;
using FenveZa.Parameters.Values;
using Xunit;

namespace Parameters.Tests
{
    public class RawParameterFileTests
    {
        [Theory]
        [InlineData(RawParameterFileType.Normal, "drive.rpf")]
        [InlineData(RawParameterFileType.DifferenceFromDefault, "drive.par")]
        [InlineData(RawParameterFileType.Macro, "drive.mac")]
        [InlineData(RawParameterFileType.Optimised, "drive.opf")]
        public void RawFile_WritesReadsAndConvertsToXml(RawParameterFileType type, string name)
        {
            var xml = new ParameterFile(new TestDevice((1, 1, 50m, 0m), (2, 3, 1234m, 0m)));
            string path = ParameterFileTests.TempFile(name);

            // The same XML file is written out as each raw type, with the extension paired with it
            // in the InlineData.
            RawParameterFile.CreateFromParameterFile(xml, type).Write(path);
            var raw = RawParameterFile.Load(path);

            // Loading reports the same type the file was written as, and both parameters survive.
            Assert.Equal(type, raw.FileType);
            Assert.Equal(2, raw.NumberOfParameters);
            Assert.Equal(1234m, raw.GetParameterValue(2, 3).Value);

            var converted = raw.ConvertToParameterFile();
            // After conversion, the drive's parameters sit in slot 0 of the new XML file.
            Assert.Equal(50m, converted.Slot(0).Parameter(1, 1).Value.Value);
            Assert.Equal(1234m, converted.Slot(0).Parameter(2, 3).Value.Value);
        }

        // An optimised file's records go into a parameter file's slot as a normal file's do.
        [Fact]
        public void OptimisedFile_AddsToAndMergesIntoAParameterFile()
        {
            var xml = new ParameterFile(new TestDevice((1, 1, 50m, 0m), (2, 3, 1234m, 0m)));
            var raw = RawParameterFile.CreateFromParameterFile(xml, RawParameterFileType.Optimised);

            var added = new ParameterFile(new TestDevice((5, 5, 9m, 0m)));
            // The records go into slot 0 of the target file, checked here against the source
            // file's classifier.
            Assert.Equal(ParameterFileStatus.Ok, raw.AddToParameterFile(added, xml.Classifier, null, 0));
            Assert.Equal(1234m, added.Slot(0).Parameter(2, 3).Value.Value);

            var merged = new ParameterFile(new TestDevice((5, 5, 9m, 0m)));
            // A merge adds the file's 1.1 = 50 and keeps the target's own 5.5 = 9 alongside it.
            Assert.Equal(ParameterFileStatus.Ok, raw.MergeIntoParameterFile(merged));
            Assert.Equal(50m, merged.Slot(0).Parameter(1, 1).Value.Value);
            Assert.Equal(9m, merged.Slot(0).Parameter(5, 5).Value.Value);
        }

        // A 64-bit value with decimal places is written scaled, so it must read back scaled.
        [Fact]
        public void NormalFile_Reads64BitValueWithDecimalPlaces()
        {
            var xml = new ParameterFile(new TestDevice((3, 94, 1.25m, 0m)));
            var p = (Parameter)xml.Slot(0).Parameter(3, 94);
            // Widening the parameter to 64 bits with two decimal places makes the raw value carry
            // a decimal scale that the reader must undo.
            p.Size = 64;
            p.Precision = 2;
            string path = ParameterFileTests.TempFile("wide.rpf");

            RawParameterFile.CreateFromParameterFile(xml, RawParameterFileType.Normal).Write(path);

            Assert.Equal(1.25m, RawParameterFile.Load(path).GetParameterValue(3, 94).Value);
        }

        [Fact]
        public void Read_RefusesWrongTypeAndTruncatedFiles()
        {
            string path = ParameterFileTests.TempFile("wrong.par");
            File.WriteAllBytes(path, new byte[] { 0x58, 0x59, 0x5A, 0, 1, 2, 3, 4 });
            // The leading bytes match no raw file type, so Load throws ParameterFileLoadException
            // with the RawFileTypeException message.
            var ex = Assert.Throws<ParameterFileLoadException>(() => RawParameterFile.Load(path));
            Assert.Equal(ParameterFileLoadException.RawFileTypeException.Message, ex.Message);

            // A PAR file cut off inside its header: the header reads as invalid, loading throws.
            File.WriteAllBytes(path, new byte[] { 0x50, 0x41, 0x52, 0, 0, 0, 0, 1 });
            // Reading only the header does not throw; it reports the header as not valid.
            Assert.False(RawParameterFileHeader.Read(path).IsValid);
            // A full load runs past the end of the data and throws EndOfStreamException.
            Assert.Throws<EndOfStreamException>(() => RawParameterFile.Load(path));
        }

        // A macro file carries its option slot settings as blocks after the drive's records; a
        // conversion checked against the drive's parameter set keeps them in the option's slot.
        [Fact]
        public void MacroFileConvertedAgainstTheDrive_KeepsOptionSlotSettings()
        {
            var xml = new ParameterFile(new TestDevice((1, 1, 50m, 0m)));
            // AddOption returns the new slot, which takes the option parameter 15.4 = 7.
            var option = xml.AddOption(1, new Classifier(300, 301, -1) { DeviceType = DeviceType.Option });
            option.AddParameter(new Parameter(15, 4, new PValue(7m)) { Default = new PValue(0m), Name = "P15_4" });
            string path = ParameterFileTests.TempFile("options.mac"), converted = ParameterFileTests.TempFile("options.parfile");

            RawParameterFile.CreateFromParameterFileWithOptions(xml, RawParameterFileType.Macro).Write(path, true);
            var raw = RawParameterFile.Load(path);
            // This overload writes the XML file to the given path and returns a status. The device
            // passed in is the drive whose parameter set the conversion is checked against.
            Assert.Equal(ParameterFileStatus.Ok, raw.ConvertToParameterFile(converted, new TestDevice((1, 1, 0m, 0m))));

            // Reloading from disk shows that the option's value came through in slot 1.
            Assert.Equal(7m, ParameterFile.LoadFile(converted).Slot(1).Parameter(15, 4).Value.Value);
        }

        // A signed value below the 16-bit range, and a value with decimals in a record built from
        // its number alone, read back as written.
        [Fact]
        public void OptimisedFile_KeepsLargeNegativeAndDecimalValues()
        {
            var device = new TestDevice();
            // -40000 is below -32768, the smallest signed 16-bit value, so the record must hold a
            // wider signed value.
            var parameters = new[] { new Parameter(1, 1, new PValue(-40000m)) { Signed = true, Writeable = true } };
            string path = ParameterFileTests.TempFile("negative.opf");
            RawParameterFile.CreateFromParameters(device, parameters, RawParameterFileType.Optimised, ParameterFilter.None).Write(path);
            Assert.Equal(-40000m, RawParameterFile.Load(path).GetParameterValue(1, 1).Value);

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            var first = new OpfParameterRecord(2, 1) { Value = new PValue(1.5m) };
            // Each record is written relative to the previous one: the first gets null and the
            // second gets the first.
            first.Serialize(writer, null);
            new OpfParameterRecord(2, 2) { Value = new PValue(0.25m) }.Serialize(writer, first);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            // Records must be read back in the order they were written, each passing the record
            // read before it, mirroring how they were written.
            var read = OpfParameterRecord.Deserialize(reader, null);
            Assert.Equal(1.5m, read.Value.Value);
            Assert.Equal(0.25m, OpfParameterRecord.Deserialize(reader, read).Value.Value);
        }

        // A schema 0 optimised file keeps the customisation part of the drive's database version.
        [Fact]
        public void OptimisedSchema0File_KeepsDatabaseCustomisationVersion()
        {
            var device = new TestDevice { Version = new FenveZa.Devices.Implementation.Version("01.02.03.04", 1020304) };
            string path = ParameterFileTests.TempFile("version.opf");
            RawParameterFile.CreateFromParameterFile(new ParameterFile(device), RawParameterFileType.Optimised, opfSchema: 0).Write(path);
            // The version number given to the device is what the header reports back as
            // FullDatabaseVersion.
            Assert.Equal(1020304, RawParameterFileHeader.Read(path).FullDatabaseVersion);
        }
    }
}
