using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using Comms.Tests;
using FenveZa.TorsaRex.PowerSystemDiagTool;
using Xunit;

namespace TorsaRex.Tests
{
    [Collection("Drive")]
    public class PowerSystemDiagTests
    {
        private readonly DriveFixture _drive;

        public PowerSystemDiagTests(DriveFixture drive)
        {
            _drive = drive;
        }

        /// <summary>
        /// The tool as its view shows it, given the drive's address and online: the tree it lists once loaded. There is no
        /// UI thread here, so the discovery's steps after its drive reads go on on the pool.
        /// </summary>
        private List<PowerNode> Discover(bool refreshWhileLoading = false)
        {
            var tool = new PowerSystemDiagToolControl();
            tool.DefineCommsSettings(true, "127.0.0.1:" + _drive.Drive.Port, 0, 0, 0);
            tool.DriveOnLine(true);
            var refresh = (Button)typeof(PowerSystemDiagToolControl).GetField("RefreshButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
            refresh.IsEnabled = true; // as a WPF button starts
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                typeof(PowerSystemDiagToolControl).GetMethod("MainForm_Loaded", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, new object[] { null, null });
                // The user clicks Refresh while the load-time discovery still reads the drive, if the button lets them.
                if (refreshWhileLoading && refresh.IsEnabled)
                    typeof(PowerSystemDiagToolControl).GetMethod("RefreshButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, new object[] { null, null });
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }

            var tree = (TreeView)typeof(PowerSystemDiagToolControl).GetField("PowerSystemTreeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
            for (var waited = Stopwatch.StartNew(); (tree.DataContext == null || !refresh.IsEnabled) && waited.Elapsed < TimeSpan.FromSeconds(30);)
            {
                Thread.Sleep(10);
            }

            return (List<PowerNode>)tree.DataContext;
        }

        // On the stand-in started as the sample M700 the tool identifies a Unidrive (drive type 0) of core database
        // version 41.00 and lists the power system, once however Refresh is clicked; a drive of an older version is refused.
        [Fact]
        public void Discovery_IdentifiesTheM700_AndListsItsPowerSystem()
        {
            _drive.Drive.LoadProduct(0, 1);
            var nodes = Discover();
            Assert.Equal(new[] { "Remote Control Pod", "Parallel Interface 1", "Parallel Interface 2", "Parallel Interface 3", "Parallel Interface 4", "Parallel Interface 5" },
                nodes.Select(n => n.PowerNodeName));
            var powerModule = nodes[2].SubNodes.Single();
            Assert.Equal(new[] { "PowerBoard", "RectifierAuxiliary", "RectifierAuxiliary" }, new[] { powerModule }.Concat(powerModule.SubNodes).Select(n => n.TypeOfPowerNode.ToString()));

            // A Refresh clicked while the load-time discovery still reads the drive: the tree is listed once.
            Assert.Equal(nodes.Select(n => n.PowerNodeName), Discover(refreshWhileLoading: true).Select(n => n.PowerNodeName));

            _drive.Drive.DatabaseVersion = 0x2863; // 40.99
            Assert.Equal("Incorrect firmware version", Discover().Single().PowerNodeName);
        }

        [Fact]
        public void EachBoardListsItsOwnParameters_AndAStatusNodeNone()
        {
            DataTable rectifierAux = new PowerNode("Rectifier Auxiliary 1", PowerNodeType.RectifierAuxiliary, @"\Power Module").PowerNodeParameterData;
            Assert.Equal(11, rectifierAux.Rows.Count);
            Assert.Equal("Rectifier Auxiliary Board Node Number", rectifierAux.Rows[0]["ParameterName"]);
            Assert.Equal("25", rectifierAux.Rows[10]["ParameterNumber"]);

            Assert.Equal(39, new PowerNode("Power Module", PowerNodeType.PowerBoard, "").PowerNodeParameterData.Rows.Count);
            Assert.Equal(33, new PowerNode("Parallel Interface 1", PowerNodeType.ParallelInterface, "").PowerNodeParameterData.Rows.Count);
            Assert.Equal(9, new PowerNode("Rectifier", PowerNodeType.Rectifier, "").PowerNodeParameterData.Rows.Count);

            DataTable status = new PowerNode("Drive is not online", PowerNodeType.None, "Drive is not online").PowerNodeParameterData;
            Assert.Equal(0, status.Rows.Count);
            Assert.Equal(2, status.Columns.Count);
        }
    }
}
