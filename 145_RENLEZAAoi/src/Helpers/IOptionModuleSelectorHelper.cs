/*
 * Exposes EmptyOptionModule, the IClassifier for the empty option module choice.
 */
using FenveZa.Devices;

namespace RENLEZA.Aoi.Helpers
{
    public interface IOptionModuleSelectorHelper
    {
        IClassifier EmptyOptionModule { get; }
    }
}
