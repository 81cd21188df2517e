using System;
using System.Globalization;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs
{
    /// <summary>
    /// Network Input BoundaryInput Class
    /// </summary>
    public class NetworkInput : BoundaryInput
    {
        /// <summary>
        /// Network Input Constructor
        /// </summary>
        /// <param name="outputSelector">SNIS or SiNIS input selector</param>
        /// <param name="activate">SNIS or SiNIS activate parameter</param>
        /// <param name="reset">SNIS or SiNIS reset parameter</param>
        /// <param name="mode">SNIS or SiNIS mode parameter</param>
        /// <param name="ready">SNIS or SiNIS ready parameter</param>
        public NetworkInput(OutputSelectorParameter outputSelector, ISafetyParameter activate, InputSelectorParameter reset, ISafetyParameter mode, ISafetyParameter ready)
            : base(outputSelector, activate, reset, ready)
        {
            // A null mode leaves the input always enabled and not switchable, like HardwareInput.
            ModeParameter = mode;
            if (ModeParameter != null)
            {
                ModeParameter.ParameterValueChanged += OnModeValueChanged;
            }
        }

        /// <summary>
        /// Gets the Network input type.
        /// </summary>
        /// <value>
        /// The Network input type.
        /// </value>
        public override string Type
        {
            // The type is taken from the activate parameter's name, compared without regard to
            // case; any name not starting with SNIS is reported as SINIS.
            get { return ActivateParameter.Name.StartsWith("SNIS", true, CultureInfo.InvariantCulture) ? "SNIS" : "SINIS"; }
        }

        /// <summary>
        /// Gets SNIS or SiNIS mode parameter.
        /// </summary>
        public ISafetyParameter ModeParameter { get; private set; }

        /// <summary>
        /// Dispose the SNIS or SiNIS instance.
        /// </summary>
        public override void Dispose()
        {
            // Here the base is disposed before the mode handler is detached, the reverse of the
            // order in HardwareInput.
            base.Dispose();

            if (ModeParameter != null)
            {
                ModeParameter.ParameterValueChanged -= OnModeValueChanged;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:NetworkInput"/> is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEnabled
        {
            get
            {
                if (ModeParameter != null)
                {
                    // Mode 0 means disabled; any non-zero mode means enabled.
                    return ModeParameter.Value.AsInt != 0;
                }

                return true;
            }

            set
            {
                // Without a mode parameter a set does nothing, and CanDisable is false.
                if (ModeParameter != null)
                {
                    if (value)
                    {
                        // Write and notify only on a real change, so no redundant value-changed
                        // events follow. Enabling writes mode 1 and keeps any other non-zero mode
                        // as it is.
                        if (ModeParameter.Value.AsInt == 0)
                        {
                            ModeParameter.Value = 1;
                            RaisePropertyChanged(() => IsEnabled);
                        }
                    }
                    else
                    {
                        if (ModeParameter.Value.AsInt != 0)
                        {
                            ModeParameter.Value = 0;
                            RaisePropertyChanged(() => IsEnabled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="NetworkInput"/> can be enabled or disabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the mode is != null; otherwise, <c>false</c>.
        /// </value>
        public override bool CanDisable
        {
            get
            {
                return ModeParameter != null;
            }
        }

        /// <summary>
        /// Validate the Network Input parameters.
        /// </summary>
        internal override bool Validate()
        {
            var isValid = base.Validate();

            // If the selector reports only a system reset connected, the safe/non-safe check is
            // skipped.
            if (!OutputParameter.OnlySystemResetConnected())
            {
                if (!OutputParameter.ValidateSafeWithNonSafe())
                {
                    AddWarning(OutputParameter.WarningMessage);
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Called when [mode value changed].
        /// </summary>
        private void OnModeValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Only IsEnabled is refreshed here; unlike HardwareInput, no revalidation or mode
            // event follows.
            RaisePropertyChanged(() => IsEnabled);
        }

        /// <summary>
        /// Gets the Network Input parameters.
        /// </summary>
        /// <value>
        /// The Network Input parameters.
        /// </value>
        public override System.Collections.Generic.IEnumerable<ISafetyParameter> Parameters
        {
            get
            {
                return new ISafetyParameter[] { OutputParameter };
            }
        }
    }
}
