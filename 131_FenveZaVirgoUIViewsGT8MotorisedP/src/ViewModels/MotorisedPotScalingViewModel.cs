using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Parameters;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;
using System;
using System.Globalization;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    /// <summary>
    /// ViewModel for <see cref="MotorisedPotScalingView"/>.
    /// </summary>
    public class MotorisedPotScalingViewModel : ViewModelBase
    {
        #region Fields

        private bool _isVisible;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parameter which controls the Motorised Pot Scaling.
        /// </summary>
        public IToolParameter MotorisedPotScalingParameter { get; private set; }

        /// <summary>
        /// Gets the generated ToolTip for the MotorisedPotScalingParameter.
        /// </summary>
        public string MotorisedPotScalingToolTip
        {
            // Valid only after Initialise; before that MotorisedPotScalingParameter is null.
            get
            {
                // Falls back to the caption when the parameter has no tooltip text.
                string paramDescription = String.IsNullOrEmpty(MotorisedPotScalingParameter.ToolTip)
                                        ? MotorisedPotScalingParameter.Caption
                                        : MotorisedPotScalingParameter.ToolTip;

                // Limits are formatted with the invariant culture, so the numbers do not vary with
                // the user's locale.
                return String.Format(SR.ToolTipFormat,
                                     paramDescription,
                                     MotorisedPotScalingParameter.Minimum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     MotorisedPotScalingParameter.Maximum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     MotorisedPotScalingParameter.UnitSymbol);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the current view is visible or not.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                _isVisible = value;
                // Notifies on every set, even when the value is unchanged.
                RaisePropertyChanged(() => IsVisible);
            }
        }

        #endregion

        #region Initialise

        /// <summary>
        /// Initialises the parameters.
        /// </summary>
        /// <param name="mainViewModel">The MotorisedPotMainViewModel.</param>
        internal void Initialise(MotorisedPotMainViewModel mainViewModel)
        {
            MotorisedPotScalingParameter = new CachedMotorisedPotParameter("MotorisedPotScaling", mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(MotorisedPotScalingParameter);

            // Also refreshes MotorisedPotScalingToolTip, which is computed and raises no change of
            // its own.
            RaiseAllPropertiesChanged();
        }

        #endregion
    }
}
