using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Definitions;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ResultsPage.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using ParameterViews.Tests;
using Xunit;

namespace Autotune.Tests
{
    // The Autotune tool over the sample drive (SD200, from the sample device-data plug-in).
    public class AutotuneTests
    {
        private static async Task<IDevice> Drive()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            return provider.GetDevice(provider.GetClassifier(5, 2));
        }

        [Fact]
        public void TestDefinitions_OfferOnlyTestsTheFirmwareImplements_ForEachDriveMode()
        {
            var factory = new AutotuneTestDefinitionFactory();
            Assert.Equal(new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating },
                factory.CreateRelevantAutotuneTestDefinitions(DriveModeType.RfcS).Select(d => d.AutotuneTest).ToArray());
            Assert.Equal(new[] { AutotuneTestType.Stationary },
                factory.CreateRelevantAutotuneTestDefinitions(DriveModeType.Regen).Select(d => d.AutotuneTest).ToArray());
            Assert.Empty(factory.CreateRelevantAutotuneTestDefinitions(DriveModeType.None));
        }

        [Fact]
        public async Task SequencerFlags_AreSetAndClearedAsBitsOfTheInputsParameter()
        {
            var inputs = (await Drive()).Parameter("ParameterMm00");
            inputs.Value = new PValue(0);
            var sequencer = new SequencerStateMachine(inputs);

            sequencer.AddFlag(SequencerStateFlagType.DriveTripped);
            sequencer.AlterFlag(SequencerStateFlagType.FinalDriveEnable, true);
            Assert.Equal(17, inputs.Value.AsInt);
            Assert.True(sequencer.IsFlagSet(SequencerStateFlagType.FinalDriveEnable | SequencerStateFlagType.DriveTripped));

            sequencer.RemoveFlag(SequencerStateFlagType.DriveTripped);
            sequencer.InvertFlag(SequencerStateFlagType.FinalDriveEnable);
            Assert.Equal(0, inputs.Value.AsInt);
        }

        [Fact]
        public async Task Revert_RestoresTunedParametersToTheirValuesBeforeTheTest()
        {
            var main = new MainViewModel();
            var maxSpeed = new TunableParameter("MaxSpeed", await Drive());
            main.ViewParameters.Add(maxSpeed);
            decimal original = maxSpeed.Value.AsDecimal;
            maxSpeed.SaveOriginalTunableValue();
            maxSpeed.Value = new PValue(original - 1);

            var changedData = new ChangedDataViewModel();
            changedData.Initialise(main);
            Assert.Same(maxSpeed, changedData.ChangedTunableParameters.Single());

            changedData.RevertCommand.Execute(null);
            Assert.Equal(original, maxSpeed.Value.AsDecimal);
            Assert.False(changedData.HasChangedTunableParameters);
            Assert.True(changedData.HasReverted);
        }

        [Fact]
        public async Task RevertibleParameter_KeepsTheFirstOriginalUntilRestored()
        {
            var mm00 = new RevertibleParameter("ParameterMm00", await Drive());
            mm00.Value = new PValue(3);

            mm00.SaveOriginalValueAndAmendCurrentValue(5);
            mm00.SaveOriginalValueAndAmendCurrentValue(7);
            Assert.Equal(5, mm00.Value.AsInt);
            mm00.RestoreOriginalValue();
            Assert.Equal(3, mm00.Value.AsInt);
        }
    }
}
