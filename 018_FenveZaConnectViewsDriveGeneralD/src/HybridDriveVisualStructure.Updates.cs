/*
 * Builds the drive node's child tree: hardware, setup tools, diagnostics, the safety node, two
 * listing and block-diagram groups, view-manager tree views and the device's own item children.
 * Each tool group is constructed first and inserted only when it contains something. The method
 * relies on _device and the imported _viewManager, so it has to run after both are set.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Properties;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using System;
using System.Linq;
using System.Windows;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    public sealed partial class HybridDriveVisualStructure
    {
        /// <summary>
        /// Index values step by tens from 10, which leaves 35 for the safety node that
        /// UpdateSafetyOption adds and 55 for the second listing group.
        /// </summary>
        private void AddChildren()
        {
            // Hardware
            this.InsertChild(new Virgo.Project.Drives.Visual.Hardware.HardwareVisualStructure(_device, false) { Index = 10 });

            // Setup tools
            var setupTools = new SetupToolsVisualStructure(_device) { Index = 20 };
            // Empty tool groups are not inserted, so a drive without such tools gets no empty
            // node.
            if (setupTools.Any())
            {
                this.InsertChild(setupTools);
            }

            // Diagnostic tools
            var diagnostics = new DiagnosticToolsVisualStructure(_device) { Index = 30 };
            if (diagnostics.Any())
            {
                this.InsertChild(diagnostics);
            }

            // Runs between diagnostics (30) and programming tools (50), and adds the safety node
            // at Index 35 when a matching slot device is fitted.
            UpdateSafetyOption();

            // Programming tools
            var blockDiagram = new ListingAndBlockDiagramsVisualStructure(_device, false, false) { Index = 50 };
            if (blockDiagram.Any())
            {
                this.InsertChild(blockDiagram);
            }
            // The second listing structure (first constructor flag true) is built and inserted on
            // the application dispatcher thread, and Invoke blocks until that is done.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var ucpProgram = new ListingAndBlockDiagramsVisualStructure(_device, true, false) { Index = 55 };
                if (ucpProgram.Any())
                {
                    this.InsertChild(ucpProgram);
                }
            });


            // IProjectTreeView implementations
            foreach (var feature in _viewManager.GetViewInfos<Virgo.ProjectActivity.UI.IProjectTreeView>(_device))
            {
                // A view is added only if its category is Root or StandaloneScope and it is itself
                // a VisualStructure.
                if (feature.Category == "Root" ||
                    // Drives at Project level will be have the standalone scope added to the Root node of the tree.
                    feature.Category == "StandaloneScope")
                {
                    var v = feature as VisualStructure;
                    if (v != null)
                    {
                        v.ImageUri = feature.ImageUri;
                        InsertChild(v);
                    }
                }
            }

            // Items as children
            if (_device is Core.Data.CTItem item)
            {
                // A child can supply nodes, edit this node, do both or do neither.
                foreach (var child in item.Children)
                {
                    if (child is IVisualStructureProvider visualStructureProvider)
                    {
                        var vis = (child as IVisualStructureProvider).VisualStructures;
                        if (vis != null)
                        {
                            this.InsertChild(vis);
                        }
                    }

                    if (child is IVisualStructureEditor editor)
                    {
                        (child as IVisualStructureEditor).Edit((this));
                    }
                }
            }
        }
    }
}
