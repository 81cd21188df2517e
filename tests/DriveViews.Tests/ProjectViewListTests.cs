/*
 * Composes the MEF view provider with a fixed set of drive view infos. For each project contract,
 * initialising the provider for that contract must list exactly the infos whose classes carry an
 * Export attribute for it.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using ConnectExtensions.Tests;
using FenveZa.Services.UI.ViewManager.DefaultProvider;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using Xunit;

namespace DriveViews.Tests
{
    public class ProjectViewListTests
    {
        // The project activity, its tree and its ribbon list the view infos that the MEF view provider (062) finds of
        // their type: each drive view info exported under one of those contracts is listed under it.
        [Fact]
        public void DriveViewInfosAreListedUnderEachProjectContractTheyExport()
        {
            // Registers the WPF pack scheme before any view info is composed.
            Wpf.RegisterPackScheme();
            var infos = new[] { typeof(FenveZa.Virgo.UI.Views.GT8.Ramps.ViewInfo.RampsViewInfo), typeof(FenveZa.Virgo.UI.Views.GT8.InputOutput.ViewInfo.InputOutputViewInfo),
                typeof(FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewInfo.MotorisedPotViewInfo), typeof(FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ViewInfo.SpeedReferencesViewInfo),
                typeof(FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewInfo.ElevatorTuningViewInfo), typeof(FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewInfo.ElevatorMachineViewInfo),
                typeof(FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewInfo.TripLogViewInfo), typeof(FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewInfo.SimulatedEncoderViewInfo),
                typeof(FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewInfo.ThresholdDetectorViewInfo), typeof(FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewInfo.ParameterListingsViewInfo),
                typeof(FenveZa.Virgo.UI.Views.GT8.Autotune.ViewInfo.AutotuneViewInfo), typeof(FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewInfo.MotorSetupViewInfo) };
            // The catalogue holds only these infos and the provider, so every view it lists must
            // come from this array.
            var provider = new CompositionContainer(new TypeCatalog(infos.Concat(new[] { typeof(MEFViewProvider) }))).GetExportedValue<IViewProvider>();

            foreach (var contract in new[] { typeof(IProjectActivityView), typeof(IProjectTreeView), typeof(IProjectRibbonView) })
            {
                // The expected list comes from each type's own Export attributes (inherit is
                // false), keeping those whose ContractType is the current contract.
                var exported = infos.Where(i => i.GetCustomAttributes(typeof(System.ComponentModel.Composition.ExportAttribute), false)
                    .Cast<System.ComponentModel.Composition.ExportAttribute>().Any(e => e.ContractType == contract)).ToList();
                // Initialise is generic in the contract, and the contract here is a runtime Type,
                // so it is closed with MakeGenericMethod and called by reflection.
                typeof(IViewProvider).GetMethod("Initialise").MakeGenericMethod(contract).Invoke(provider, null);
                // Both sides are sorted by type name, so only membership counts, not order. After
                // each Initialise, Views must hold just that contract's infos.
                Assert.Equal(exported.OrderBy(t => t.Name), provider.Views.Select(v => v.GetType()).OrderBy(t => t.Name));
            }
        }
    }
}
