using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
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
using Xunit;

namespace DriveViews.Tests
{
    // GT8 tool views (101, 110, 131; 144 and 090 in TerminalAndGuideViewTests) on an offline drive holding the parameters
    // they name: the view provider takes the view from MEF by its view id, and its rows fill their selection wrappers
    // through IoC.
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
        public void LogicFunction_GateAndDelayModeFromDrive_AndChosenOnesWrittenOnCommit()
        {
            var drive = new ScopeTestDevice((9, 1, "L1Output", 0m), (9, 4, "L1Source1", 0m), (9, 5, "L1Source1Invert", 0m),
                (9, 6, "L1Source2", 0m), (9, 7, "L1Source2Invert", 0m), (9, 8, "L1OutputInvert", 1m), (9, 9, "L1Delay", -5m), (9, 10, "L1Destination", 0m));
            var view = Open<LogicFunctionMainViewModel>("Virgo.UI.Views.GT8.LogicFunction", drive);
            var function = view.Functions.First();
            drive.RequestValues(view.ViewParameters);

            Assert.Equal(("NAND", "DelayOutputOff", 5), (function.LogicGate.Id, function.DelayMode.Id, function.UnsignedOutputDelay));
            Assert.False(view.IsDataModified);

            function.LogicGate = function.LogicGates.Single(g => g.Id == "OR");
            function.DelayMode = function.DelayModes.Single(m => m.Id == "DelayOn");
            view.CommitData();
            Assert.Equal(new[] { 1m, 1m, 1m, 5m }, new[] { "L1Source1Invert", "L1Source2Invert", "L1OutputInvert", "L1Delay" }.Select(n => Value(drive, n)));
        }

        [Fact]
        public void MotorisedPot_TwoPotInputsOnOneTerminal_BlockCommitUntilOneMoves()
        {
            var drive = new ScopeTestDevice((8, 21, "Dio02SourceDestination", 0m), (8, 22, "Dio03SourceDestination", 0m),
                (9, 26, "MotorisedPotUp", 0m), (9, 27, "MotorisedPotDown", 0m), (9, 28, "MotorisedPotReset", 0m));
            var view = Open<MotorisedPotMainViewModel>("Virgo.UI.Views.GT8.MotorisedPot", drive);
            var up = view.PotInputs.OfType<PotUpInputViewModel>().Single();
            var down = view.PotInputs.OfType<PotDownInputViewModel>().Single();
            var dio = view.DigitalInputs.OfType<DigitalInput>().ToArray();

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
