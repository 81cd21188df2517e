/*
 * Checks parts of the autotune tool against the sample GT8 drive without a connection. It covers
 * which tests are offered for each drive mode, how sequencer flags map onto bits of one drive
 * parameter, and how tuned or revertible parameters return to earlier values. Each async test
 * first waits for the sample devices and then takes the device for classifier (0, 1) from the
 * device-support provider, so parameter values start from that device's data.
 */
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
    // The Autotune tool over the sample GT8 M700 (from the sample device-data plug-in), offline.
    public class AutotuneTests
    {
        private static async Task<IDevice> Drive()
        {
            // Built must report true before the provider is asked for a device; otherwise the test
            // fails here rather than on a missing device later.
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            return provider.GetDevice(provider.GetClassifier(0, 1));
        }

        [Fact]
        public void TestDefinitions_OfferOnlyTestsTheFirmwareImplements_ForEachDriveMode()
        {
            var factory = new AutotuneTestDefinitionFactory();
            // Assert.Equal compares the arrays element by element, so RfcS must list Stationary
            // before Rotating, not merely contain both.
            Assert.Equal(new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating },
                factory.CreateRelevantAutotuneTestDefinitions(DriveModeType.RfcS).Select(d => d.AutotuneTest).ToArray());
            Assert.Equal(new[] { AutotuneTestType.Stationary },
                factory.CreateRelevantAutotuneTestDefinitions(DriveModeType.Regen).Select(d => d.AutotuneTest).ToArray());
            Assert.Empty(factory.CreateRelevantAutotuneTestDefinitions(DriveModeType.None));
        }

        [Fact]
        public async Task SequencerFlags_AreSetAndClearedAsBitsOfTheInputsParameter()
        {
            var inputs = (await Drive()).Parameter("SeqStateMachineInputs");
            // Zeroing the parameter first makes the expected 17 depend only on the two flags set
            // below.
            inputs.Value = new PValue(0);
            var sequencer = new SequencerStateMachine(inputs);

            sequencer.AddFlag(SequencerStateFlagType.DriveTripped);
            sequencer.AlterFlag(SequencerStateFlagType.FinalDriveEnable, true);
            // 17 is 16 + 1, so the two flags are separate bits of the parameter; WizardTests
            // reports a trip by writing 16 to this same parameter.
            Assert.Equal(17, inputs.Value.AsInt);
            // A combined mask is passed here while both of its bits are set, so the check passes.
            Assert.True(sequencer.IsFlagSet(SequencerStateFlagType.FinalDriveEnable | SequencerStateFlagType.DriveTripped));

            sequencer.RemoveFlag(SequencerStateFlagType.DriveTripped);
            // InvertFlag toggles the bit that AlterFlag set; with DriveTripped already removed,
            // this brings the value back to 0.
            sequencer.InvertFlag(SequencerStateFlagType.FinalDriveEnable);
            Assert.Equal(0, inputs.Value.AsInt);
        }

        [Fact]
        public async Task Revert_RestoresTunedParametersToTheirValuesBeforeTheTest()
        {
            var main = new MainViewModel();
            var resistance = new TunableParameter("StatorResistance", await Drive());
            // Adding the parameter to the main view model lets ChangedDataViewModel.Initialise
            // find it among the changed tunable parameters.
            main.ViewParameters.Add(resistance);
            decimal original = resistance.Value.AsDecimal;
            // The original is saved before the value is changed by 1; the revert below is expected
            // to go back to this saved value.
            resistance.SaveOriginalTunableValue();
            resistance.Value = new PValue(original + 1);

            var changedData = new ChangedDataViewModel();
            changedData.Initialise(main);
            Assert.Same(resistance, changedData.ChangedTunableParameters.Single());

            changedData.RevertCommand.Execute(null);
            Assert.Equal(original, resistance.Value.AsDecimal);
            Assert.False(changedData.HasChangedTunableParameters);
            Assert.True(changedData.HasReverted);
        }

        [Fact]
        public async Task RevertibleParameter_KeepsTheFirstOriginalUntilRestored()
        {
            var controlWord = new RevertibleParameter("ControlWord", await Drive());
            controlWord.Value = new PValue(3);

            // Original 3 is saved with the first call; the second call must not overwrite it with
            // 5, so restoring gives 3, not 5.
            controlWord.SaveOriginalValueAndAmendCurrentValue(5);
            controlWord.SaveOriginalValueAndAmendCurrentValue(7);
            Assert.Equal(7, controlWord.Value.AsInt);
            controlWord.RestoreOriginalValue();
            Assert.Equal(3, controlWord.Value.AsInt);
        }
    }
}
