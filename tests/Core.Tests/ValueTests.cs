/*
 * Checks how PValue formats a stored integer for each display type. It also covers how a double is
 * rounded to a number of decimals, and the round trip between a parameter number and its pointer
 * value, plus one file-filter string.
 */
using FenveZa.Files;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Xunit;

namespace Core.Tests
{
    public class ValueTests
    {
        [Fact]
        public void ValuesFormatPerDisplayType()
        {
            // The integers are packed fields: 250324 gives 2024-03-25, 123456 gives 12:34:56,
            // 1020304 gives two digits per version field, and 1205034 gives slot 12, menu 05 and
            // parameter 034.
            Assert.Equal("2024-03-25", new PValue(250324).ToString(ParameterDisplayFormat.Date));
            Assert.Equal("12:34:56", new PValue(123456).ToString(ParameterDisplayFormat.Time));
            Assert.Equal("01.02.03.04", new PValue(1020304).ToString(ParameterDisplayFormat.Version));
            // The unsigned value is read as four bytes from the most significant down, giving
            // 192.168.1.100.
            Assert.Equal("192.168.1.100", new PValue(3232235876u).ToString(ParameterDisplayFormat.IPAddress));
            Assert.Equal("12.05.034", new PValue(1205034).ToString(ParameterDisplayFormat.SlotMenuParameter));
            // 150 with 2 decimal places is 1.50, and the invariant form always uses '.' as the
            // separator.
            Assert.Equal("1.50", new PValue(150, 2).ToStringInvariant());
        }

        [Fact]
        public void DoubleValueRoundsHalvesAwayFromZero()
        {
            // A half rounds away from zero, so 0.25 becomes 0.3 and -0.25 becomes -0.3, where
            // round-half-to-even would give 0.2.
            Assert.Equal(0.3m, new PValue(0.25, 1).Value);
            Assert.Equal(-0.3m, new PValue(-0.25, 1).Value);
        }

        [Fact]
        public void PointerValueRoundTripsParameterNumber()
        {
            PValue pointer = ParameterNumber.CreatePValue(4, 13);
            // Menu 4, parameter 13 is held as 4.013, with the parameter in the three decimal
            // places, and FromPValue turns it back into the same ParameterNumber.
            Assert.Equal(4.013m, pointer.AsDecimal);
            Assert.Equal(new ParameterNumber(4, 13), ParameterNumber.FromPValue(pointer));
            // TwoThree pads the menu to two digits and the parameter to three.
            Assert.Equal("04.013", ParameterNumber.Format(4, 13, ParameterNumberFormat.TwoThree));
        }

        [Fact]
        public void FileFiltersUseTheEmbeddedStrings()
        {
            Assert.Equal("Parameter File|*.parfile;*.macro|All Files|*.*", ParameterFileExtensions.AllParameterFilesFilterText2);
        }
    }
}
