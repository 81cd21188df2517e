/*
 * Contract exposing the classifier that stands for an empty option-module selection.
 */
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public interface IOptionModuleSelectorHelper
    {
        IClassifier EmptyOptionModule { get; }
    }
}
