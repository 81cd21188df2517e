using FenveZa.GuidedSetup.PumpAndFlow.Fields.SIIO;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
namespace FenveZa.GuidedSetup.PumpAndFlow.Functions.InputOutput
{
    using System.Linq;
    using Fields.SIIO;
    using FenveZa.Common.WPFUserControls.Parameters;
    using Properties;

    /// <summary>
    /// Applications specific IO Functions for the F600
    /// </summary>
    public class SIIOFunctions : IInputOutputFunctions
    {
        /// <summary>
        /// This method sets the display mode of the given model
        /// </summary>
        /// <param name="ioParameter">The ioParameter.</param>
        /// <param name="model">The AoiParameter model</param>
        public void SetIoDisplayMode(IIoParameter ioParameter, IParameterModel model)
        {
            if (model == null)
            {
                return;
            }

            // These rules apply only when the input's product id is 65745; other products keep
            // their default display.
            if (65745 == ioParameter.InputParameterData.ProductId)
            {
                if (string.Equals(ioParameter.InputParameterData.PointerParameterName, AnalogInputFields.AnalogueInput1Destination.ToString())
                    || string.Equals(ioParameter.InputParameterData.PointerParameterName, AnalogInputFields.AnalogueInput2Destination.ToString()))
                {
                    // Destinations 1 and 2 are shown as read-only text with a note that they are
                    // fixed in voltage mode.
                    model.DisplayMode = DisplayMode.Text;
                    model.Description = Resources.InputOutputFunctions_SetIoDisplayMode_FixedInVoltageMode;  //Analog Input 1/2 Destination fixed in Voltage mode.
                }
            }
        }

        /// <summary>
        /// Method for filtering Mnemonic Caption List
        /// </summary>
        /// <param name="ioParameter">The ioParameter</param>
        /// <param name="model">The model for the parameter we are interested in</param>
        public void FilterMnemonicCaptionList(IIoParameter ioParameter, IParameterModel model)
        {
            if (model == null)
            {
                return;
            }

            if (65745 == ioParameter.InputParameterData.ProductId)
            {
                if (string.Equals(ioParameter.InputParameterData.PointerParameterName, AnalogInputFields.AnalogueInput3Destination.ToString()))
                {
                    // Works on a copy, because the model's own list is left as it is and replaced
                    // through OverrideMnemonicCaptionList.
                    var enums = model.MnemonicCaptionList.Select(x => new NullableKeyValuePair<long, string>(x.Value, x.Name)).ToList();

                    // Drops the entry with value 0, so that choice cannot be picked for analogue
                    // input 3 destination.
                    enums.RemoveAll(x => x.Key == 0);

                    model.OverrideMnemonicCaptionList(enums);
                }
            }
        }
    }
}
