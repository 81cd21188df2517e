/*
 * Builds keypad string databases and reads back their bytes at fixed offsets. It also round-trips
 * keypad languages and parameter databases through XML and checks the Crc32 helper. One database
 * is built in memory through KeypadStringDatabase, its indexes and
 * LittleEndianStringDatabaseWriter. Another is generated from an XML data file by KeypadStrings.
 * The header's offset fields lead to each table: the keypad table, then products, to modes, to
 * name tables.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FenveZa.KeypadSupport;
using FenveZa.KeypadSupport.Characters;
using FenveZa.KeypadSupport.StringDatabase;
using FenveZa.KeypadSupport.StringDatabase.V3Schema;
using Xunit;

namespace Standalone.Tests
{
    public class KeypadSupportTests
    {
        [Fact]
        public void StringDatabaseWrittenAndReadBack()
        {
            // Each character maps to its own character code, and the set covers every letter of
            // the strings added below.
            var map = CharacterMap.Load(new XElement("map", new XAttribute("name", "Latin"), new XAttribute("id", 1),
                new XElement("chars", " ABCDEGHILNOPRSTU".Select(c => new XElement("char", new XAttribute("character", c), new XAttribute("value", (int)c))))));
            var encoder = new KeypadStringEncoder(new[] { map });
            var stream = new MemoryStream();
            using (var db = new KeypadStringDatabase(encoder, map, 8, 8, 4) { LocaleId = 0x809, Version = new Version(1, 2, 3, 4), LanguageName = "ENGLISH" })
            {
                db.KeypadStringsIndex.AddString(7, "RUN");
                db.KeypadStringsIndex.AddString(3, "STOPPING NOW");
                var product = new ProductIndexEntry();
                product.SetProductId(951, 1);
                for (byte mode = 1; mode <= 2; mode++)
                {
                    // Both mode entries write their names into the database's one
                    // ParameterNamesStringBlob, so the same text can be stored once for both
                    // modes.
                    var entry = new ModesIndexEntry(encoder, 8, map, db.ParameterNamesStringBlob) { ModeNumber = mode };
                    entry.ParameterNamesStringTable.AddString(mode, 500, "SPEED");
                    product.ModesIndex.AddModeVariation(entry);
                }
                db.ProductVariationsIndex.ProductVariations.Add(product);
                db.Write(new LittleEndianStringDatabaseWriter(stream));
            }

            var bytes = stream.ToArray();
            // These helpers read little-endian fields at absolute offsets; text reads at most 8
            // bytes and stops at the first zero.
            Func<int, int> u16 = at => BitConverter.ToUInt16(bytes, at);
            Func<int, int> u32 = at => (int)BitConverter.ToUInt32(bytes, at);
            Func<int, string> text = at => Encoding.ASCII.GetString(bytes, at, 8).Split('\0')[0];
            var crc = new Crc32();
            // The checksum covers everything after the first 8 bytes, the length and CRC fields,
            // by the same (count, offset) order as the Crc32 test below.
            crc.FromStream(new MemoryStream(bytes), bytes.Length - 8, 8);

            // Version(1, 2, 3, 4) is packed one byte per part, giving 0x01020304 at offset 12.
            Assert.Equal(new[] { bytes.Length, (int)crc.Crc, 0x01020304 }, new[] { u32(0), u32(4), u32(12) });
            Assert.Equal(new[] { 2, 0x809, 1, 4 }, new[] { u16(8), u16(10), u16(32), u16(34) });
            Assert.Equal("ENGLISH", text(16));

            // Keypad table: count, max length, map id, entry size, then entries in id order.
            int keypad = u32(44);
            // Count 2 is read little-endian from 2,0, and the first entry begins with id 3, so
            // string 3 comes before string 7 though it was added second.
            Assert.Equal(new byte[] { 2, 0, 8, 0, 1, 6, 3, 0 }, bytes.Skip(keypad).Take(8));
            // Entries lie 6 bytes apart, so the text offsets sit at keypad+8 and keypad+14; text
            // shows only the first eight characters of "STOPPING NOW".
            Assert.Equal("STOPPING", text(u32(keypad + 8)));
            Assert.Equal("RUN", text(u32(keypad + 14)));

            // Product 951/1 -> modes 1 and 2 -> their name tables share one copy of string 500.
            int products = u32(36);
            // Product 951 sits in the top 16 bits and derivative 1 in bits 8 to 15: 951 × 65536 +
            // 256 = 62,324,992.
            Assert.Equal((951 << 16) | (1 << 8), u32(products + 2));
            int modes = u32(products + 6);
            Assert.Equal(new byte[] { 2, 5, 1 }, bytes.Skip(modes).Take(3));
            // The two mode entries' name-table offsets are read 5 bytes apart.
            int table1 = u32(modes + 3), table2 = u32(modes + 8);
            Assert.Equal(52, u32(table1 + 8));
            Assert.Equal(52, u32(table2 + 8));
            // Both tables point at offset 52, where "SPEED" sits, so the shared blob holds it once
            // for both modes.
            Assert.Equal("SPEED", text(52));
        }

        // Two mnemonics whose items share one caption: the database's enumerated strings hold that caption once.
        [Fact]
        public void StringDatabase_CaptionSharedByTwoMnemonics_IsWrittenOnce()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string data = Path.Combine(folder, "data.xml"), output = Path.Combine(folder, "strings.db");
                XElement.Parse(@"<data><parameterDatabases><parameterDatabase>
  <deviceName>UF951</deviceName><deviceType>Drive</deviceType><productId>951</productId><derivativeId>1</derivativeId>
  <productVersion>1.0</productVersion><dbVersion>1.0</dbVersion>
  <created>01/02/2024 10:00:00</created><modified>01/02/2024 10:00:00</modified><keypadFormat>1</keypadFormat>
  <mnemonics><mnemonic name='OnOff'><items><item value='1' captionId='10' tooltipId='11'/></items></mnemonic>
    <mnemonic name='RunStop'><items><item value='1' captionId='10' tooltipId='11'/></items></mnemonic></mnemonics>
  <menus/><modes/>
</parameterDatabase></parameterDatabases>
<languages><language fullName='English' localeId='2057' exportName='ENGLISH' version='1.0' export='true'>
  <strings><string id='10'>ON</string></strings></language></languages></data>").Save(data);

                // The generator reads the data file, takes the ENGLISH language marked for export
                // and writes the database to output.
                new KeypadStrings().GenerateStringDatabase(data, output, "ENGLISH", 2057, new Version(1, 0, 0, 0), 2);

                byte[] bytes = File.ReadAllBytes(output);
                // The header's u32 at offset 40 leads to the enumerated strings, whose leading u16
                // count is 1 although two mnemonics use caption 10.
                Assert.Equal(1, BitConverter.ToUInt16(bytes, (int)BitConverter.ToUInt32(bytes, 40)));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // A lone derivative (high ID left unset) is written as the range 5..5, so it follows the range 2..3.
        [Fact]
        public void ProductsIndexV3_LoneDerivative_IsWrittenInHighIdOrder()
        {
            var index = new ProductsIndexV3();
            index.ProductVariations.Add(new ProductIndexEntryV3 { ProductId = 1, LowDerivativeId = 5 });
            index.ProductVariations.Add(new ProductIndexEntryV3 { ProductId = 1, LowDerivativeId = 2, HighDerivativeId = 3 });
            var stream = new MemoryStream();

            // Offsets are written as 4 bytes, which gives the 12-byte entry laid out below.
            index.Write(new LittleEndianStringDatabaseWriter(stream) { SizeOfOffsetValues = 4 });

            // The index closes the stream: count, entry size, then two 12-byte entries (product, low, high, flags, offset).
            var bytes = stream.ToArray();
            // The index ends the stream: 2 header bytes plus two 12-byte entries make 26 bytes
            // from the end.
            int start = bytes.Length - 26;
            // Entry 1 starts at start+2, so its low and high IDs are at 4 and 6, giving 2 and 3;
            // entry 2 starts at start+14, so they are at 16 and 18, giving 5 and 5.
            Assert.Equal(new[] { 2, 3, 5, 5 }, new[] { 4, 6, 16, 18 }.Select(at => (int)BitConverter.ToUInt16(bytes, start + at)));
        }

        [Fact]
        public void LanguageSavedSortedAndLoadedBack()
        {
            var language = new KeypadLanguage { FullName = "English", LocaleId = 2057, Version = new Version(1, 2), CharacterMapId = 3 };
            language.Strings.Add(new StringId(5), "Run");
            language.Strings.Add(new StringId(-2), "Stop");

            var element = language.Save("language");
            // Ids are written in numeric order, so -2 comes before 5 although 5 was added first.
            Assert.Equal(new[] { "-2", "5" }, element.Descendants("string").Select(s => (string)s.Attribute("id")));

            var loaded = KeypadLanguage.Load(element);
            Assert.Equal("Run", loaded.Strings[new StringId(5)]);
            // The loaded fields come back as ushort and byte, so the expected values are cast to
            // those types to compare equal.
            Assert.Equal(new object[] { "English", (ushort)2057, (byte)3, new Version(1, 2) },
                new object[] { loaded.FullName, loaded.LocaleId, loaded.CharacterMapId, loaded.Version });
        }

        [Fact]
        public void ParameterDatabaseXmlRoundTrip()
        {
            var xml = XElement.Parse(@"<db>
  <deviceName>UF951</deviceName><deviceType>Drive</deviceType><productId>951</productId><derivativeId>1</derivativeId>
  <productVersion>1.2.3.4</productVersion><dbVersion>2.0</dbVersion>
  <created>01/02/2024 10:00:00</created><modified>03/04/2024 11:30:00</modified><keypadFormat>1</keypadFormat>
  <mnemonics><mnemonic name='OnOff'><items><item value='1' captionId='10' tooltipId='11'/></items></mnemonic></mnemonics>
  <menus><menu name='Menu 1' keypadId='20'><parameters>
    <parameter name='Speed' number='3'><mnemonic>OnOff</mnemonic>
      <keypadIds><keypadId id='100'/><keypadId mode='A' id='100'/><keypadId mode='B' id='200'/></keypadIds></parameter>
  </parameters></menu></menus>
  <modes><mode name='A' value='1'><menuMap><menuMapEntry menuNumber='1' menuName='Menu 1' type='Option'/></menuMap></mode></modes>
</db>");
            // The XML is loaded once and saved; that saved form is then loaded again, so both
            // saves go through the same writer.
            var saved = ParameterDatabase.Load(xml).Save("db");
            var reloaded = ParameterDatabase.Load(saved);

            // Saving a reloaded database reproduces the first save node for node, so nothing is
            // lost or reordered in a second round.
            Assert.True(XNode.DeepEquals(saved, reloaded.Save("db")));
            // Mode A repeats the default keypad id, so only the default and mode B are written.
            Assert.Equal(new[] { "", "B" }, saved.Descendants("keypadId").Select(k => (string)k.Attribute("mode")));
            var parameter = reloaded.GetParameters(reloaded.Modes[0], 1).Single();
            // Mode A's id is dropped from the file, so asking for A falls back to the default id
            // 100.
            Assert.Equal(new StringId(100), parameter.Keypad("A"));
            Assert.Equal(new StringId(200), parameter.Keypad("B"));
            // The created text is parsed month first.
            Assert.Equal(new DateTime(2024, 1, 2, 10, 0, 0), reloaded.Created);
            Assert.Equal(MenuType.Option, reloaded.GetMenus(reloaded.Modes[0])[1].Type);
        }

        [Fact]
        public void Crc32GivesTheStandardCheckValue()
        {
            var crc = new Crc32();
            // The call checksums 9 bytes from offset 2, skipping "xx"; 0xCBF43926 is the standard
            // CRC-32 check value of "123456789".
            crc.FromStream(new MemoryStream(Encoding.ASCII.GetBytes("xx123456789")), 9, 2);
            Assert.Equal(0xCBF43926u, crc.Crc);
        }
    }
}
