/*
 * Builds a parameter database image byte by byte and loads it through
 * ParameterManager.CreateParameterDatabase, with and without a customisation blob. Put lays values
 * into the buffers, and Database() seals its table with a CRC once every other byte is set. The
 * tests assert the values, visibility, limits and defaults the loader reports, the custom menu's
 * version and CRC, and the parameter file it generates. They also check that a customised maximum
 * clamps a value and that a corrupted table is refused.
 */
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.Parameters;
using Xunit;

namespace Parameters.Tests
{
    public class ParameterDatabaseTests
    {
        /// <summary>
        /// Writes the low size*8 bits of value big-endian, filling from the last byte backwards and
        /// shifting right by 8 each step. For example, 0x0102 with size 2 gives b[at] = 0x01 and
        /// b[at+1] = 0x02. Any higher bits are dropped.
        /// </summary>
        private static void Put(byte[] b, int at, uint value, int size)
        {
            for (int i = size - 1; i >= 0; i--, value >>= 8) b[at + i] = (byte)value;
        }

        // Menu 1 from the basic tables (1.1 and 1.2, 32-bit, one decimal place), menu 2 a custom
        // menu table (version 3) with parameter 2.1, one default difference for 1.2.
        private static byte[] Database()
        {
            // The number 151 is the buffer size, the value in the first two bytes and the bound
            // passed to the CRC, so resizing the table means changing all three.
            var b = new byte[151];
            Put(b, 0, 151, 2);
            b[6] = 1; b[9] = 1; b[10] = 2; b[11] = 1; b[12] = 1;
            Put(b, 16, 40, 2); Put(b, 18, 98, 2); Put(b, 20, 66, 2); Put(b, 34, 70, 2);
            Put(b, 40, 48, 4); Put(b, 44, (1 << 16) | 52, 4);   // menu types: basic, custom
            Put(b, 50, 56, 2); Put(b, 54, 108, 2);              // subpages: one table per mode
            b[56] = 2;                                          // menu 1: 1.1 and 1.2
            b[57] = 1; Put(b, 58, (0u << 15) | (4 << 12), 3);
            b[61] = 2; Put(b, 62, (1u << 15) | (4 << 12), 3);
            Put(b, 66, 0x103, 4);                               // unipolar, writable, 1 dp
            Put(b, 71, 100, 4); Put(b, 79, 1000, 4);            // 1.1: default 10.0, max 100.0
            Put(b, 85, 50, 4); Put(b, 93, 500, 4);              // 1.2: default 5.0, max 50.0
            Put(b, 98, 2, 2); b[100] = 1; b[101] = 1;           // one basic default block
            Put(b, 102, 0x0102, 2); Put(b, 104, 77, 4);         // 1.2 defaults to 7.7
            Put(b, 108, 3, 2); Put(b, 110, 0xCAFE, 4); b[114] = 1;
            b[115] = 1; Put(b, 116, 0x103, 4); b[120] = 32; Put(b, 121, 20, 4); Put(b, 129, 900, 4);
            // The CRC must be computed last, after every other byte is set. It is written at
            // offsets 2 to 5, outside the range starting at offset 6 that it covers, so storing it
            // does not alter its own input.
            Put(b, 2, CRC32.Calculate(b, 6, 151, CRC32.CrcDirection.Reverse), 4);
            return b;
        }

        [Fact]
        public void Database_ParsesMenusAndBuildsCustomMenuFile()
        {
            // A derivative customisation hides 1.1 and sets its default to 12.3.
            var custom = new byte[27];
            custom[0] = 1; Put(custom, 1, 3, 2); custom[3] = 4; Put(custom, 6, 5, 2); Put(custom, 12, 1, 2);
            custom[14] = 1; custom[15] = 1; custom[16] = custom[17] = custom[18] = 0xFF; custom[19] = 0x11;
            Put(custom, 20, 123, 4);

            // The second argument applies the customisation blob on top of the database table.
            var db = ParameterManager.CreateParameterDatabase(Database(), custom);

            // The value of 1.1 follows its customised default of 12.3, while its maximum of 100
            // still comes from the base table.
            Assert.Equal(12.3m, db.Parameter(1, 1).Value.Value);
            Assert.False(db.Parameter(1, 1).Visible);
            Assert.Equal(100m, db.Parameter(1, 1).Maximum.Value);
            // 1.2's default of 7.7 comes from the default block rather than from the parameter's
            // own entry.
            Assert.Equal(7.7m, db.Parameter(1, 2).Default.Value);
            Assert.True(db.IsCustomMenuDefined(2));
            // The version is returned and the CRC comes back through the out parameter, both read
            // from the custom menu table.
            Assert.Equal(3, db.GetVersionAndCrc(2, out uint crc));
            Assert.Equal(0xCAFEu, crc);

            // The generated file holds only the custom menu, not the basic menu 1. Its parameter
            // is named after the menu and its index, zero-padded.
            var file = db.CreateCustomMenuParameterFile();
            var menu = Assert.Single(file.Menus);
            Assert.Equal(2, menu.Number);
            Assert.True(menu.IsUserCustomised);
            Assert.Equal(3, menu.Version);
            var parameter = Assert.Single(menu.Parameters);
            Assert.Equal("CustomMenu_02_001", parameter.Name);
            Assert.Equal(2.0m, parameter.Default.Value);
        }

        [Fact]
        public void Database_CustomisedMaximumBelowValue_ClampsValueToMaximum()
        {
            // A derivative customisation lowers the maximum of 1.1 (value 10.0) to 5.0.
            var custom = new byte[36];
            custom[0] = 1; Put(custom, 1, 3, 2); custom[3] = 4; Put(custom, 12, 1, 2);
            custom[14] = 1; custom[15] = 1; custom[16] = custom[17] = custom[18] = 0xFF; custom[19] = 0x04;
            Put(custom, 28, 50, 4);

            var db = ParameterManager.CreateParameterDatabase(Database(), custom);

            // The value of 10.0 exceeds the customised maximum of 5.0, so the loader clamps it
            // down to 5.0.
            Assert.Equal(5.0m, db.Parameter(1, 1).Value.Value);
        }

        [Fact]
        public void CreateParameterDatabase_RefusesBadCrc()
        {
            var b = Database();
            // The last byte lies inside the CRC's range, so flipping it makes the stored CRC
            // mismatch. The loader then returns null rather than throwing.
            b[150] ^= 0xFF;
            Assert.Null(ParameterManager.CreateParameterDatabase(b));
        }
    }
}
