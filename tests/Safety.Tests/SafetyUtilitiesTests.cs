/*
 * Checks two safety utility readers: RawParameterFactory, which turns a raw configuration byte
 * array into parameter records, and CheckConfigurationResult, which turns a result code into
 * success, an error count and a name.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Rpf;
using Xunit;

namespace Safety.Tests
{
    public class SafetyUtilitiesTests
    {
        [Fact]
        public void RawConfigurationParsesFullAndFollowOnRecordsUpToTheEnd()
        {
            // 4 leading bytes, 03.010 = 7 (format 1), then a follow-on (03.011 = 9), then page ID 0.
            byte[] raw =
            {
                0, 0, 0, 0,
                0x04, 0x00, 0x03, 0x00, 0x0A, 0, 0, 0, 1, 0, 0, 0, 7,
                0x84, 0, 0, 0, 2, 0, 0, 0, 9,
                0, 0xFF
            };

            RawParameter[] parameters = new RawParameterFactory().CreateRawParameters(raw);

            Assert.Equal(2, parameters.Length);
            // ToString shows the parameter as menu.parameter, then the value, then the record
            // format in brackets.
            Assert.Equal("03.010 = 7 (format: 1)", parameters[0].ToString());
            Assert.Equal("03.011 = 9 (format: 2)", parameters[1].ToString());
            Assert.Equal(17, parameters[1].StartIndex);
        }

        [Fact]
        public void CheckConfigurationResultReadsTheErrorCountOfAUserConfigurationError()
        {
            // unchecked lets a hex constant above int.MaxValue be cast to a negative int without a
            // compile error.
            var userErrors = new CheckConfigurationResult(unchecked((int)0x80010300));
            Assert.False(userErrors.IsSuccess);
            Assert.Equal(3, userErrors.ErrorCount);
            Assert.Equal("UserConfigErr", userErrors.ToString());

            Assert.True(new CheckConfigurationResult(0).IsSuccess);
            Assert.Equal("CrcMismatch", new CheckConfigurationResult(unchecked((int)0x80000004)).ToString());
            // A code with no known name comes back as UnknownError rather than throwing.
            Assert.Equal("UnknownError", new CheckConfigurationResult(0x1234).ToString());
        }
    }
}
