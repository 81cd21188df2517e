using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using Comms.Tests;
using FenveZa.TorsaRex.EncoderCommsTool;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The tool's nameplate actions on the drive stand-in started as the sample M700, whose P1 interface holds an
    /// EnDat 2.2 encoder: the tool's EnDat comms run them as its Write and Read buttons do (after their checks, off
    /// the UI thread, whose updates here are made on the tool's own thread).
    /// </summary>
    [Collection("Drive")]
    public class EncoderCommsTests
    {
        private readonly DriveFixture _drive;

        public EncoderCommsTests(DriveFixture drive)
        {
            _drive = drive;
            drive.Drive.LoadProduct(0, 1);
        }

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        [Fact]
        public void NameplateWrittenToTheEncoder_IsReadBack()
        {
            var tool = new EncoderCommsToolControl();
            var comms = _drive.Access();
            comms.ConnectToDrive();
            var encoder = new DriveInteraction().GetDeviceTypeOnSelectedFeedbackInterface(comms, FeedbackInterfaces.Drive);
            Assert.Equal(DeviceTypes.EnDat, encoder);
            var endat = Field<IEncoderCommsInterface[]>(tool, "EncoderCommsInterfaces")[(int)encoder];
            var written = new[,] { { 5, 7, 1500 }, { 3, 25, -42 } };
            try
            {
                endat.PerformEncoderAction(tool, comms, FeedbackInterfaces.Drive, EncoderCommands.WriteNameplate, 0, 0, 0, written, false, CancellationToken.None);
                Assert.Equal("Nameplate written successfully", Field<TextBox>(tool, "NameplateStatusTextBox").Text);

                tool.UpdateNameplateParameterDataGrid(new int[0, 3]);
                endat.PerformEncoderAction(tool, comms, FeedbackInterfaces.Drive, EncoderCommands.ReadNameplate, 0, 0, 0, null, false, CancellationToken.None);
                Assert.Equal("Nameplate read successfully", Field<TextBox>(tool, "NameplateStatusTextBox").Text);
            }
            finally
            {
                comms.DisconnectFromDrive();
            }

            var rows = Field<DataGrid>(tool, "NameplateParameterDataGrid").ItemsSource.Cast<DataGridData>();
            Assert.Equal(new[] { 5, 7, 1500, 3, 25, -42 }, rows.SelectMany(r => new[] { r.Menu, r.Parameter, r.ParameterValue }));
            // The drive's user comms are switched off again.
            Assert.True(_drive.Drive.TryGet(DriveInteraction.Menu, 202, out int enabled) && enabled == 0);
        }
    }
}
