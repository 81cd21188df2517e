using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Common.Devices;
using FenveZa.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories
{
    /// <summary>
    /// Factory to create the option paramters to support configuring option safety from within
    /// drive options workflow.
    /// </summary>
    internal class OptionParameterFactory : ParameterFactory
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionParameterFactory"/> class.
        /// </summary>
        public OptionParameterFactory(SetupMainViewModel mainViewModel)
            : base("safety")
        {
            Requires.NotNull(mainViewModel, nameof(mainViewModel));
            Requires.NotNull(mainViewModel.ViewDevice, "mainViewModel.ViewData");

            // While an option is installing, its offline counterpart supplies the parameters.
            // Otherwise the device itself is used.
            if (mainViewModel.ViewDevice is IOption && mainViewModel.ViewDevice.OnlineState == OnlineState.Installing)
            {
                this.ViewData = (mainViewModel.ViewDevice as IOption)!.OfflineOption;
            }
            else
            {
                this.ViewData = mainViewModel.ViewDevice;
            }

            // The collection is shared with the main view model rather than copied, so changes on
            // either side are seen by both.
            this.ViewParameters = mainViewModel.ViewParameters;
        }

        #endregion
    }
}
