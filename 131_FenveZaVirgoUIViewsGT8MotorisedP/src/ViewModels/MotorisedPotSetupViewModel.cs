using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Parameters;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;
using System.Collections.ObjectModel;
using System;
using System.Globalization;


namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    /// <summary>
    /// ViewModel for <see cref="MotorisedPotSetupView"/>.
    /// </summary>
    public class MotorisedPotSetupViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="MotorisedPotSetupViewModel"/> class.
        /// </summary>
        public MotorisedPotSetupViewModel()
        {
            // Initialise ObservableCollections
            this.MotorisedPotModes = new ObservableCollection<MotorisedPotModeItem>();
            // The mode list is fixed and filled in the constructor, so it exists before Initialise
            // runs.
            this.InitModeList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parameter which controls the Motorised Pot Mode.
        /// </summary>
        public IToolParameter MotorisedPotModeParameter { get; private set; }

        /// <summary>
        /// Gets the parameter which controls the Motorised Pot Bipolar switch.
        /// </summary>
        public IToolParameter MotorisedPotBipolarSelectParameter { get; private set; }

        /// <summary>
        /// Gets the parameter which controls the Motorised Pot Rate (UD/Sec).
        /// </summary>
        public IToolParameter MotorisedPotRateParameter { get; private set; }

        /// <summary>
        /// Gets the generated ToolTip for the MotorisedPotRateParameter.
        /// </summary>
        public string MotorisedPotRateToolTip
        {
            // Valid only after Initialise; before that MotorisedPotRateParameter is null.
            get 
            { 
                // Unlike the scaling tooltip, there is no fallback to the caption, so an empty
                // parameter tooltip leaves the description blank.
                return String.Format(SR.ToolTipFormat,
                                     MotorisedPotRateParameter.ToolTip,
                                     MotorisedPotRateParameter.Minimum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     MotorisedPotRateParameter.Maximum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     MotorisedPotRateParameter.UnitSymbol);
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="MotorisedPotModeItem"/> elements.
        /// It holds the modes list in order to display its information in the pot mode combobox.
        /// </summary>
        public ObservableCollection<MotorisedPotModeItem> MotorisedPotModes { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Initialises the parameters.
        /// </summary>
        /// <param name="mainViewModel">The MotorisedPotMainViewModel.</param>
        internal void Initialise(MotorisedPotMainViewModel mainViewModel)
        {
            // Each parameter is registered with the main view model straight after it is created.
            MotorisedPotModeParameter = new CachedMotorisedPotParameter("MotorisedPotMode", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(MotorisedPotModeParameter);

            MotorisedPotBipolarSelectParameter = new CachedMotorisedPotParameter("MotorisedPotBipolarSelect", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(MotorisedPotBipolarSelectParameter);

            MotorisedPotRateParameter = new CachedMotorisedPotParameter("MotorisedPotRate", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(MotorisedPotRateParameter);

            // Also refreshes MotorisedPotRateToolTip, which is computed and raises no change of
            // its own.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Initialzes the <see cref="MotorisedPotSetupViewModel.MotorisedPotModes"/> collection.
        /// </summary>
        private void InitModeList()
        {
            // The combo box selects by Id, so each id must stay unique. The order of the calls is
            // the display order.
            this.MotorisedPotModes.Add(new MotorisedPotModeItem(0, SR.Mode0_Title, SR.Mode0_Description));
            this.MotorisedPotModes.Add(new MotorisedPotModeItem(1, SR.Mode1_Title, SR.Mode1_Description));
            this.MotorisedPotModes.Add(new MotorisedPotModeItem(2, SR.Mode2_Title, SR.Mode2_Description));
            this.MotorisedPotModes.Add(new MotorisedPotModeItem(3, SR.Mode3_Title, SR.Mode3_Description));
            this.MotorisedPotModes.Add(new MotorisedPotModeItem(4, SR.Mode4_Title, SR.Mode4_Description));
        }

        #endregion
    }
}
