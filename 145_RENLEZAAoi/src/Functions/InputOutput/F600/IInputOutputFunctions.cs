/*
 * Sets the display mode of a parameter model and filters its mnemonic caption list, each driven by
 * an IoParameter, for the F600.
 */
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Functions.InputOutput.F600
{
    public interface IInputOutputFunctions
    {
        void SetIoDisplayMode(IoParameter ioParameter, IParameterModel model);
        void FilterMnemonicCaptionList(IoParameter ioParameter, IParameterModel model);
    }
}
