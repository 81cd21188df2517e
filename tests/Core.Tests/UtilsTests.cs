/*
 * Unit checks for the small shared helpers: command-line splitting into arguments and options,
 * CRC-32 both in one call and byte by byte, CSV quoting, XML round-tripping of an empty MetaData,
 * and the big-endian conversions and readers.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using FenveZa.Common.CommandLine;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.EndianExtensions;
using FenveZa.Common.Utils.IO;
using FenveZa.Data;
using Xunit;

namespace Core.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void CommandLineSplitsArgumentsAndOptions()
        {
            // The expected results show that the first element is dropped, that '/' and '-' both
            // start options, that '=' and ':' both split name from value, that option names ignore
            // case, and that a repeated option joins its values with ';'.
            var args = new CommandLineArgs(new[] { "app.exe", "drive.parfile", "/Out=c:\\x", "-v", "/d=1", "/d=2", "/n:7" }, true);

            Assert.Equal(new[] { "drive.parfile" }, args);
            Assert.Equal("c:\\x", args.Options.Get("out"));
            Assert.True(args.HasOption("v"));
            Assert.Equal("1;2", args.Options["d"]);
            Assert.Equal(7, args.Options.GetInt("n"));
            // Get with a default returns that default for an option that was not given.
            Assert.Equal("none", args.Options.Get("missing", "none"));
        }

        [Fact]
        public void Crc32MatchesCheckValueWholeAndInChunks()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            // "123456789" is the standard CRC-32 check input, and 0xCBF43926 is its published
            // check value.
            Assert.Equal(0xCBF43926u, CRC32.Calculate(data, data.Length));

            // Initialise, feeding every byte, then finalising must match the one-call result.
            uint crc = CRC32.InitialiseCrcValue();
            foreach (byte b in data)
            {
                crc = CRC32.FeedByteIntoCrc(crc, b);
            }
            Assert.Equal(0xCBF43926u, CRC32.FinaliseCrcCalculation(crc));
        }

        [Fact]
        public void CsvFieldWithALineBreakStaysInItsRow()
        {
            var writer = new CsvWriter { Delimiter = "," };
            // A field that contains a line break is quoted with the break kept inside the quotes,
            // and the row ends with Environment.NewLine.
            writer.WriteRow("Note", "first line\nsecond line");

            Assert.Equal("Note,\"first line\nsecond line\"" + System.Environment.NewLine, writer.ToString());
        }

        /// <summary>
        /// Meta comes before Name, so when Meta serialises empty its reader has to stop at its own
        /// end tag and leave Name to be read.
        /// </summary>
        public class MetaDataHolder
        {
            public MetaData Meta = new MetaData();
            public string Name;
        }

        [Fact]
        public void EmptyMetaDataLeavesTheRestOfItsParentIntact()
        {
            var serializer = new XmlSerializer(typeof(MetaDataHolder));
            var text = new StringWriter();
            serializer.Serialize(text, new MetaDataHolder { Name = "Pump" });

            var read = (MetaDataHolder)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Empty(read.Meta);
            Assert.Equal("Pump", read.Name);
        }

        [Fact]
        public void EndianHelpersReadAndWriteBigEndian()
        {
            // ToBigEndian puts the most significant byte first.
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, 0x12345678u.ToBigEndian());
            Assert.Equal(0x12345678u, new byte[] { 0x12, 0x34, 0x56, 0x78 }.FromBigEndian<uint>());

            var bytes = new byte[] { 0xFF, 0xFE, 0x00, 0x00, 0x01, 0x00 };
            // The reader is big-endian by default: FF FE reads as -2, and 00 00 01 00 reads as
            // 256.
            using (var reader = new EndianBinaryReader(new MemoryStream(bytes)))
            {
                Assert.Equal(-2, reader.ReadInt16());
                Assert.Equal(256u, reader.ReadUInt32());
            }
            using (var reader = new EndianBinaryReader(new MemoryStream(bytes), ByteOrder.LittleEndian))
            {
                // With LittleEndian the same first two bytes read as 0xFEFF.
                Assert.Equal(unchecked((short)0xFEFF), reader.ReadInt16());
            }
        }
    }
}
