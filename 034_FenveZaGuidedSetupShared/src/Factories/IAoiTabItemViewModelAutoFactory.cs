using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    /// <summary>
    /// Factory to build AoiTabItemViewModel
    /// </summary>
    public interface IAoiTabItemViewModelAutoFactory
    {
        /// <summary>
        /// Factory to build AoiTabItemViewModel
        /// </summary>
        AoiTabItemViewModel CreateAoiTabItemViewModel();
    }
}
