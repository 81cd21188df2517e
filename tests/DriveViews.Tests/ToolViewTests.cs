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
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewModels;
using ParameterViews.Tests;
using Xunit;

namespace DriveViews.Tests
{
    // GT8 tool views (110; 090 in TerminalAndGuideViewTests) on an offline drive holding the parameters they name: the view
    // provider takes the view from MEF by its view id, and its rows fill their selection wrappers through IoC (101, 131,
    // 140, 144 and the other GT8-only views are in Autotune.Tests, on the sample M700 from the program's composition).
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
    }
}
