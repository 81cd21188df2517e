/*
 * Writes a device under the FtdiBus key in HKEY_LOCAL_MACHINE with a port name and latency timer,
 * then checks SerialLatencyHelper's verdict for that port at two timer values. Afterwards it
 * removes the keys it made.
 */
using FenveZa.Common.WPFUserControls;
using Microsoft.Win32;
using Xunit;

namespace CommonControls.Tests
{
    public class SerialLatencyTests
    {
        private const string FtdiBus = @"SYSTEM\CurrentControlSet\Enum\FTDIBUS";

        [Fact]
        public void LatencyAboveOneMsIsFoundUnderFtdiBus()
        {
            string device = FtdiBus + @"\VID_0403+PID_6001+TEST0001";
            // The test's tree is removed from the first key it had to make.
            string made = device;
            // Walking down from SYSTEM, the first missing key is the top of what CreateSubKey will
            // make. If all of them exist, only the device key is removed.
            foreach (var key in new[] { "SYSTEM", @"SYSTEM\CurrentControlSet", @"SYSTEM\CurrentControlSet\Enum", FtdiBus })
            {
                if (Registry.LocalMachine.OpenSubKey(key) == null)
                {
                    made = key;
                    break;
                }
            }
            try
            {
                using (var parameters = Registry.LocalMachine.CreateSubKey(device + @"\0000\Device Parameters"))
                {
                    parameters.SetValue("PortName", "COM7");
                    parameters.SetValue("LatencyTimer", 16, RegistryValueKind.DWord);
                }
                // Only the presence of the empty Control key is set up; it is closed at once.
                Registry.LocalMachine.CreateSubKey(device + @"\0000\Control").Close();

                // The port is passed by number alone: "7" matches PortName COM7, whose timer of 16
                // fails.
                Assert.False(SerialLatencyHelper.IsSerialLatencyValid("7"));
                // Another port, or one not on the FTDI bus, is not reported.
                Assert.True(SerialLatencyHelper.IsSerialLatencyValid("8"));

                using (var parameters = Registry.LocalMachine.OpenSubKey(device + @"\0000\Device Parameters", true))
                {
                    parameters.SetValue("LatencyTimer", 1, RegistryValueKind.DWord);
                }
                Assert.True(SerialLatencyHelper.IsSerialLatencyValid("7"));
            }
            finally
            {
                // The false argument stops DeleteSubKeyTree from throwing when the key is missing,
                // so cleanup also works if the test failed before creating anything.
                Registry.LocalMachine.DeleteSubKeyTree(made, false);
            }
        }
    }
}
