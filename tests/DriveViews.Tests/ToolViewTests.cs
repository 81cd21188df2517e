using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.GT8.LogicFunction.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewModels;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // GT8 tool views (101, 110, 131; 144 and 090 in TerminalAndGuideViewTests) on an offline drive holding the parameters
    // they name (101's and 131's on the sample M700): the view provider takes the view from MEF by its view id, and its
    // rows fill their selection wrappers through IoC.
    public partial class ToolViewTests
    {
        internal static T Open<T>(string viewId, IDevice drive, Action<CompositionContainer> compose = null, params Type[] parts) where T : DriveViewModelBase
        {
            // The views take a missing device resetter (reset after commit, through a WPF command) as no reset.
            var container = new CompositionContainer(new TypeCatalog(parts.Concat(new[] { typeof(T), typeof(ParameterSelectionWrapper) })));
            container.ComposeExportedValue<DeviceResetter>(null);
            compose?.Invoke(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            var view = (T)container.GetExportedValue<IView>(viewId);
            view.AssociatedObject = drive;
            view.Initialise();
            return view;
        }

        private static decimal Value(IDevice drive, string name) => drive.Parameter(name).Value.AsDecimal;

        /// <summary>The sample GT8 M700 (family 0, product 1) as 174 makes it from the sample device data, offline.</summary>
        internal static async Task<IDevice> M700()
        {
            var provider = await SampleDevices.Catalogue();
            return provider.GetDevice(provider.GetClassifier(0, 1));
        }

        [Fact]
        public void ThresholdDetector_SourceAndLevelEdits_ReachDriveOnCommit()
        {
            var drive = new ScopeTestDevice((3, 2, "SpeedFeedback", 0m), (12, 1, "Td1Output", 0m), (12, 3, "Td1Source", 0m),
                (12, 4, "Td1Level", 10m), (12, 5, "Td1Hysteresis", 1m), (12, 6, "Td1OutputInvert", 0m), (12, 7, "Td1Destination", 0m));
            var view = Open<ThresholdDetectorMainViewModel>("Virgo.UI.Views.GT8.ThresholdDetector", drive);
            var detector = view.Detectors.First();

            Assert.Equal("SpeedFeedback", detector.SourceParameterWrapper.FavoriteParameters.Single().Name);
            detector.SourceParameterWrapper.SelectTargetParameter("SpeedFeedback");
            detector.LevelParameter.Value = new PValue(20m);
            Assert.Same(drive.Parameter("SpeedFeedback"), detector.SourceParameterWrapper.TargetParameter);
            Assert.True(view.IsDataModified);
            Assert.Equal(0m, Value(drive, "Td1Source"));

            Assert.Equal(CommitDataResult.DataSent, view.CommitData());
            Assert.Equal((3.002m, 20m), (Value(drive, "Td1Source"), Value(drive, "Td1Level")));
        }

        [Fact]
        public async Task LogicFunction_GateAndDelayModeFromDrive_AndChosenOnesWrittenOnCommit()
        {
            var drive = await M700();
            drive.Parameter("L1OutputInvert").Value = new PValue(1m);
            drive.Parameter("L1Delay").Value = new PValue(-5m);
            var view = Open<LogicFunctionMainViewModel>("Virgo.UI.Views.GT8.LogicFunction", drive);
            var function = view.Functions.First();
            drive.RequestValues(view.ViewParameters);

            Assert.Equal(("NAND", "DelayOutputOff", 5), (function.LogicGate.Id, function.DelayMode.Id, function.UnsignedOutputDelay));
            Assert.Equal(16, view.ViewParameters.Count); // both functions' eight parameters
            Assert.False(view.IsDataModified);

            function.LogicGate = function.LogicGates.Single(g => g.Id == "OR");
            function.DelayMode = function.DelayModes.Single(m => m.Id == "DelayOn");
            function.Source1ParameterWrapper.SelectTargetParameter("Run");
            view.CommitData();
            Assert.Equal(new[] { 1m, 1m, 1m, 5m, 6.034m }, new[] { "L1Source1Invert", "L1Source2Invert", "L1OutputInvert", "L1Delay", "L1Source1" }.Select(n => Value(drive, n)));
        }

        [Fact]
        public async Task MotorisedPot_TwoPotInputsOnOneTerminal_BlockCommitUntilOneMoves()
        {
            var drive = await M700();
            var view = Open<MotorisedPotMainViewModel>("Virgo.UI.Views.GT8.MotorisedPot", drive);
            var up = view.PotInputs.OfType<PotUpInputViewModel>().Single();
            var down = view.PotInputs.OfType<PotDownInputViewModel>().Single();
            var dio = view.DigitalInputs.OfType<DigitalInput>().ToArray();
            Assert.Equal(5, dio.Length);

            up.SelectedDigitalInput = dio[0];
            down.SelectedDigitalInput = dio[0];
            Assert.False(view.CanCommitData);
            up.SelectedDigitalInput = dio[1];
            Assert.True(view.CanCommitData);

            view.CommitData();
            Assert.Equal((9.027m, 9.026m), (Value(drive, "Dio02SourceDestination"), Value(drive, "Dio03SourceDestination")));
        }
    }
}
