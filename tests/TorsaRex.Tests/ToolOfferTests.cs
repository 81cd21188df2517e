using System;
using System.Linq;
using System.Threading.Tasks;
using Autotune.Tests;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Virgo.ProjectActivity;
using ParameterViews.Tests;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The tools as the project tree offers them, from the program's composition (its Connect views through 017's view
    /// provider) for 174's devices of the sample data: a GT8 drive's full tree has the TorsaRex folder (018); a Helium
    /// drive's tree lists its setup tools (079), where drive profiling is, offline.
    /// </summary>
    public class ToolOfferTests
    {
        private static IViewInfo[] Offered(VisualStructure folder) => folder.Children.Select(c => ((ViewInfoContext)c.DataObject).ViewInfo).OrderBy(v => v.ViewId).ToArray();

        [Fact]
        public async Task EachTool_IsOfferedOnTheSampleDriveOfItsProduct()
        {
            var catalogue = await SampleDevices.Catalogue();
            HostComposition.Start();
            var m700 = catalogue.GetDevice(catalogue.GetClassifier(Products.GT8Family, Products.UnidriveM700));
            var torsaRex = Offered((VisualStructure)Activator.CreateInstance(Type.GetType("FenveZa.Connect.Views.Drive.General.DriveSetup.TorsaRexToolsVisualStructure, FenveZa.Connect.Views.Drive.General.DriveSetup", true), m700));
            Assert.Equal(new[] { "ElreTor.TorsaRex.CyclicTorqueCompensationTool", "ElreTor.TorsaRex.EncoderComms", "ElreTor.TorsaRex.PowerSystemDiagTool", "ElreTor.TorsaRex.USBMouseGatewayTool" },
                torsaRex.Select(v => v.ViewId));
            // The cyclic torque compensation opens in the M700's RFC-A and RFC-S modes.
            Assert.Equal(new[] { "RfcA", "RfcS" }, ((IDeviceViewInfo)torsaRex[0]).CompatibleModes.Select(m => m.ToString()));
            Assert.Contains(m700.Modes, m => m.Value == 2 && m.Name == "RFC-A");

            var s100 = catalogue.GetDevice(catalogue.GetClassifier(Products.HeliumFamily, 1));
            Assert.Contains("ElreTor.TorsaRex.DriveProfilingTool", Offered(new SetupToolsVisualStructure(s100)).Select(v => v.ViewId));
        }
    }
}
