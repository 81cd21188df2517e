/*
 * Checks how older scope captures are read: a Scope XML document holding INI-style settings in a
 * CDATA block and, for each channel, TraceData points whose decimal separator the decsep attribute
 * names. Each test writes its capture to a temporary file with Write, then reads it either through
 * CTScopeData.LoadCTScopeFile, which returns a status and hands out the data, or through
 * ScopeFile's parsed coordinates.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FenveZa.Scope;
using Xunit;

namespace Scope.Tests
{
    /// <summary>Importing an older scope capture (settings as INI text, trace points as XML), as 069's scope tool does.</summary>
    public class LegacyScopeFileTests
    {
        /// <summary>
        /// One enabled channel on menu 3, parameter 2. The first test reads back its Y axis maximum
        /// of 100 and its Info, and the rejection test corrupts the "Menu=3" text.
        /// </summary>
        private const string Settings = "<Settings><![CDATA[\r\n[Chart Data]\r\nAutoscale Y=1\r\nY Axis Max=100\r\nY Axis Min=-50\r\n"
            + "[User Data]\r\nInfo=4869\r\nInfo Length=2\r\n[Channel 1 Settings]\r\nMenu=3\r\nEnabled=1\r\nParameter=2\r\nBitNumber=0\r\n"
            + "Offset=0\r\nNodeAddr=1\r\nColour=255\r\n]]></Settings>";

        private static string Write(string scope)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, scope);
            return path;
        }

        [Fact]
        public void LoadCTScopeFile_ReadsChannelsTraceAndNote()
        {
            // With decsep set to a comma, "0,5" and "1,25" read as 0.5 and 1.25, and NumElements
            // matches the three points given.
            string path = Write("<Scope>" + Settings + "<TraceData decsep=\",\"><Channel_1 BufferSize=\"500\" NumElements=\"3\">"
                + "<P X=\"0,5\" Y=\"1,25\" /><P X=\"1\" Y=\"2\" /><P X=\"1\" Y=\"3\" /></Channel_1></TraceData></Scope>");

            Assert.Equal(CTScopeData.Status.OK, CTScopeData.LoadCTScopeFile(path, out CTScopeData data));
            CTScopeChannel channel = Assert.Single(data.AnalogChannels);
            Assert.Empty(data.DigitalChannels);
            Assert.Equal("Hi", data.Info);
            Assert.True(channel.Enabled);
            Assert.Equal(3, channel.Menu);
            Assert.Equal(2, channel.Parameter);
            Assert.Equal(100, channel.YAxisMax);
            Assert.Equal(500, channel.TraceData.BufferSize);
            // The third point repeats the second's X of 1, yet the expected list has 1.0001 for
            // it.
            Assert.Equal(new[] { 0.5, 1.0, 1.0001 }, channel.TraceData.Xs);
            Assert.Equal(new[] { 1.25, 2.0, 3.0 }, channel.TraceData.Ys);
        }

        // The same captures read through ScopeFile on a system whose culture differs from the file's: the points read by
        // the decimal separator the file names (decsep), a dot file on a comma-decimal system and a comma file on a dot one.
        [Fact]
        public void ScopeFile_ReadsPointsByTheFilesDecimalSeparator_WhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // In each pair, the system's decimal separator differs from the file's: de-DE uses
                // a comma against the file's dot, and en-US uses a dot against the file's comma.
                foreach (var (system, decsep) in new[] { ("de-DE", "."), ("en-US", ",") })
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(system);
                    var file = new ScopeFile(Write("<Scope>" + Settings + "<TraceData decsep=\"" + decsep + "\"><Channel_1 BufferSize=\"5\" NumElements=\"2\">"
                        + "<P X=\"0" + decsep + "5\" Y=\"1" + decsep + "25\" /><P X=\"1\" Y=\"2\" /></Channel_1></TraceData></Scope>"));

                    var points = Assert.Single(file._scopeCoordinates);
                    Assert.Equal(new[] { 0.5, 1.0 }, points.Select(p => p.X));
                    Assert.Equal(new[] { 1.25, 2.0 }, points.Select(p => p.Y));
                }
            }
            finally
            {
                // Restores the thread's culture so later tests on this thread parse with the
                // culture they began with.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LoadCTScopeFile_RejectsBadSettingsAndCounts()
        {
            Assert.Equal(CTScopeData.Status.INVALID_MENU_SETTING_IN_CHANNEL,
                CTScopeData.LoadCTScopeFile(Write("<Scope>" + Settings.Replace("Menu=3", "Menu=x") + "</Scope>"), out CTScopeData data));
            // A failed load hands out null rather than partly read data.
            Assert.Null(data);
            // NumElements claims two points while the channel holds only one, which the loader
            // reports as a mismatch.
            Assert.Equal(CTScopeData.Status.INVALID_NUM_ELEMENTS_DOES_NOT_MATCH_ACTUAL_COORDINATES_IN_TRACE_DATA,
                CTScopeData.LoadCTScopeFile(Write("<Scope>" + Settings + "<TraceData decsep=\".\"><Channel_1 BufferSize=\"5\" NumElements=\"2\">"
                    + "<P X=\"0\" Y=\"1\" /></Channel_1></TraceData></Scope>"), out data));
            // Text that is not XML comes back as the exception status rather than escaping as a
            // thrown exception.
            Assert.Equal(CTScopeData.Status.INVALID_EXCEPTION_LOADING_FILE, CTScopeData.LoadCTScopeFile(Write("not xml"), out data));
        }
    }
}
