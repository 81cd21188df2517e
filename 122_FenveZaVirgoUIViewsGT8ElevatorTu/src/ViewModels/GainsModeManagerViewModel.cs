/*
 * Tracks the variable gains mode read from the Ex00VariableGainsMode parameter and tells listeners
 * when it changes. Initialise creates the parameter, reads its value once, then subscribes so that
 * each later value change re-casts the integer to GainsMode. The setter raises GainsModeChanged
 * and then PropertyChanged, only when the mode differs.
 */
#region Using

using System;

using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Gains;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ParameterValues;
using FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Parameters;

#endregion

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.ViewModels
{
    public class GainsModeManagerViewModel : ViewModelBase
    {
        #region Properties

        #region VariableGainsModeParameter
        public ICachedToolParameter VariableGainsModeParameter { get; private set; }
        #endregion VariableGainsModeParameter

        internal GainsMode GainsMode
        {
            get
            {
                return _gainsMode;
            }
            private set
            {
                // Equal values are ignored, so repeated parameter notifications carrying an
                // unchanged value raise no events.
                if (_gainsMode != value)
                {
                    _gainsMode = value;
                    if (GainsModeChanged != null)
                    {
                        GainsModeChanged(this, new EventArgs());
                    }
                    RaisePropertyChanged(() => GainsMode);
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Matches by name: a part is visible when its name, such as "Run", is a substring of the
        /// current mode's name. This lets one mode cover several parts.
        /// </summary>
        internal bool IsProfilePartVisible(ProfilePart profilePart)
        {
            var gainsModeString = Enum.GetName(typeof(GainsMode), GainsMode);
            // Enum.GetName returns null for a value with no defined member, and the integer cast
            // in UpdateGainsMode can produce such a value. A mode like that shows no part.
            if (gainsModeString == null)
            {
                return false;
            }
            var profilePartString = profilePart.ToString();
            return gainsModeString.Contains(profilePartString);
        }

        internal void Initialise(ParameterFactory parameterFactory)
        {
            VariableGainsModeParameter = parameterFactory.CreateParameter("Ex00VariableGainsMode");
            // Reading before subscribing sets the initial mode. This first set already raises
            // GainsModeChanged if the value differs from the field's default.
            UpdateGainsMode();
            VariableGainsModeParameter.ParameterValueChanged += OnVariableGainsModeParameter_ParameterValueChanged;
        }

        private void OnVariableGainsModeParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            UpdateGainsMode();
        }

        private void UpdateGainsMode()
        {
            GainsMode = (GainsMode)VariableGainsModeParameter.Value.AsInt;
        }

        #endregion Methods

        #region Events

        public event EventHandler GainsModeChanged;

        #endregion Events

        #region Fields

        private GainsMode _gainsMode;

        #endregion Fields
    }
}
