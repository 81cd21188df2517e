/*
 * Declares two operations that apply an I/O parameter to a parameter model: setting the model's
 * display mode and filtering its mnemonic caption list.
 */
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Functions.InputOutput
{
    public interface IInputOutputFunctions
    {
        void SetIoDisplayMode(IIoParameter ioParameter, IParameterModel model);

        void FilterMnemonicCaptionList(IIoParameter ioParameter, IParameterModel model);
    }
}
