/*
 * Presents, as one movement parameter, whichever tool parameter a selector function picks from the
 * profile that a ProfileManager currently has selected. When the manager changes profile, the
 * selector runs again, the value-changed subscription moves from the old parameter to the new one,
 * and ParameterValueChanged is raised. Value changes of the current parameter are forwarded the
 * same way. With no selected profile, the selected parameter is null, ValueAsInt gives 0 and the
 * event carries a zero value.
 */
namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters {
    using System;

    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;

    /// <summary>
    /// A movement parameter that follows the parameter of the <see cref="Profile"/> selected by a <see cref="ProfileManager"/>.
    /// </summary>
    public abstract class ProfileSelectableParameter : ViewModelBase, IMovementParameter {
        private readonly String _name;

        private readonly String _caption;

        private readonly ProfileManager _profileManager;

        /// <summary>
        /// Maps a profile to the parameter to expose, such as p =&gt; p.SpeedParameter in
        /// SpeedSelectableParameter. The result can be null when the profile's parameter is null.
        /// </summary>
        private readonly Func<Profile, ICachedToolParameter> _parameterFunction;

        private ICachedToolParameter _selectedParameter;

        /// <summary>
        /// Creates a <see cref="ProfileSelectableParameter"/>
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="profileManager">The profile manager to use.</param>
        /// <param name="parameterFunction">A function to determine from a <see cref="Profile"/> the applicable <see cref="IToolParameter"/>.</param>
        protected ProfileSelectableParameter(String name, String caption, ProfileManager profileManager, Func<Profile, ICachedToolParameter> parameterFunction) {
            this._name = name;
            this._caption = caption;
            this._profileManager = profileManager;
            this._parameterFunction = parameterFunction;

            this._profileManager.ProfileChanged += this.OnProfileManager_ProfileChanged;

            // Picks the starting parameter from the manager's current selection. No event is
            // raised here, since no one can have subscribed yet.
            this.UpdateSelectedParameter();
        }

        /// <summary>
        /// Raised when the <see cref="SelectedParameter"/>'s <see cref="IToolParameter.Value"/> is changed.
        /// </summary>
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        /// <summary>
        /// Gets the selected <see cref="IToolParameter"/>.
        /// </summary>
        public ICachedToolParameter SelectedParameter {
            get { return this._selectedParameter; }
            private set {
                // When the new profile maps to the same parameter instance, this check skips both
                // PropertyChanged and the re-subscription.
                if (this._selectedParameter != value) {
                    if (this._selectedParameter != null) {
                        // Detaching from the old parameter stops value changes of a profile that
                        // is no longer selected from being forwarded.
                        this._selectedParameter.ParameterValueChanged -= this.OnSelectedParameter_ParameterValueChanged;
                    }

                    this._selectedParameter = value;
                    this.RaisePropertyChanged(() => this.SelectedParameter);

                    if (this._selectedParameter != null) {
                        this._selectedParameter.ParameterValueChanged += this.OnSelectedParameter_ParameterValueChanged;
                    }
                }
            }
        }

        /// <inheritdoc />
        public String Name {
            get { return this._name; }
        }

        /// <inheritdoc />
        public String Caption {
            get { return this._caption; }
        }

        /// <inheritdoc />
        public int ValueAsInt {
            get {
                if (this.SelectedParameter == null)
                    return 0;
                else
                    return this.SelectedParameter.Value.AsInt;
            }
        }

        /// <summary>
        /// Gets the profile manager.
        /// </summary>
        public ProfileManager ProfileManager {
            get {
                return this._profileManager;
            }
        }

        private void OnProfileManager_ProfileChanged(object sender, ProfileChangedEventArgs e) {
            this.UpdateSelectedParameter();
            // This is raised even when the parameter instance did not change, because a profile
            // switch changes which value listeners should see. For example, switching from V1 to
            // V3 with the speed selector gives listeners V3's speed value.
            this.RaiseParameterValueChanged();
        }

        private void UpdateSelectedParameter() {
            this.SelectedParameter = this.ProfileManager.Profile != null
                                         ? this._parameterFunction.Invoke(this.ProfileManager.Profile)
                                         : null;
        }

        private void OnSelectedParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e) {
            this.RaiseParameterValueChanged();
        }

        private void RaiseParameterValueChanged() {
            EventHandler<ParameterValueChangedEventArgs> handler = this.ParameterValueChanged;
            if (handler != null) {
                // With no selected parameter, listeners get a decimal zero, matching ValueAsInt
                // returning 0.
                var value = this.SelectedParameter != null ? this.SelectedParameter.Value : new PValue(0m);
                handler(this, new ParameterValueChangedEventArgs(value));
            }
        }
    }
}
