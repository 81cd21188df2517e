namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

    /// <summary>
    /// Manages <see cref="Profile"/>s.
    /// </summary>
    public abstract class ProfileManager : ViewModelBase {
        private readonly IEnumerable<Profile> _profiles;

        private Profile _profile;

        private IToolParameter _boundParameter;

        /// <summary>
        /// Creates a <see cref="ProfileManager"/>.
        /// </summary>
        /// <param name="profiles">The profiles to use.</param>
        internal ProfileManager(IEnumerable<Profile> profiles) {
            // The sequence is kept as given and enumerated again on every lookup, so callers
            // should pass a materialised collection.
            this._profiles = profiles;
        }

        /// <summary>
        /// Raised when the selected <see cref="Profile"/> is changed.
        /// </summary>
        public event EventHandler<ProfileChangedEventArgs> ProfileChanged;

        /// <summary>
        /// Gets the  <see cref="Profile"/>s.
        /// </summary>
        public IEnumerable<Profile> Profiles {
            get {
                return this._profiles;
            }
        }

        /// <summary>
        /// Gets or sets the selected <see cref="Profile"/>.
        /// </summary>
        public Profile Profile {
            get { return this._profile; }
            set {
                // Reference comparison; reassigning the same profile raises no events, which stops
                // feedback loops with the bound parameter.
                if (this._profile != value) {
                    this._profile = value;
                    EventHandler<ProfileChangedEventArgs> handler = this.ProfileChanged;
                    if (handler != null) {
                        // ProfileChanged fires before PropertyChanged, so listeners such as
                        // selectable parameters update before the view sees the new profile.
                        handler(this, new ProfileChangedEventArgs(value));
                    }

                    this.RaisePropertyChanged(() => this.Profile);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bound <see cref="IToolParameter"/>.
        /// </summary>
        protected IToolParameter BoundParameter {
            get { return this._boundParameter; }
            set {
                // Unhooks the old parameter first, so the change handlers are never subscribed
                // twice.
                if (this._boundParameter != null) {
                    this._boundParameter.ParameterValueChanged -= this.OnBoundParameter_ParameterValueChanged;
                    this.ProfileChanged -= this.OnProfileChanged;
                }

                this._boundParameter = value;
                // Selection is made before the handlers are attached, so the initial selection
                // does not write back to the drive.
                this.SelectProfile();

                if (this._boundParameter != null) {
                    this._boundParameter.ParameterValueChanged += this.OnBoundParameter_ParameterValueChanged;
                    this.ProfileChanged += this.OnProfileChanged;
                }
            }
        }

        /// <summary>
        /// Selects a profile based on the current bound parameter value.
        /// </summary>
        protected void SelectProfile() {
            if (this.BoundParameter == null) {
                // Without a bound parameter the default is the profile with ID 1.
                this.SelectProfile(1);
            } else {
                // A value outside 1 to 10 matches no profile and leaves Profile null.
                var id = this.BoundParameter.Value.AsInt;
                this.SelectProfile(id);
            }
        }

        /// <summary>
        /// Selects a profile by ID.
        /// </summary>
        /// <param name="id">The ID to use.</param>
        protected void SelectProfile(int id) {
            // FirstOrDefault gives null when no ID matches, which clears the selection.
            this.Profile = this.Profiles.FirstOrDefault(tp => tp.Id.Equals(id));
        }

        private void OnProfileChanged(object sender, ProfileChangedEventArgs e) {
            // A null profile is never written back, so an out-of-range drive value stays as it is.
            if (this.BoundParameter != null && e.NewProfile != null) {
                this.BoundParameter.Value = new PValue(e.NewProfile.Id);
            }
        }

        private void OnBoundParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e) {
            // Writing the ID from OnProfileChanged raises this again, but selecting the same
            // profile is a no-op.
            this.SelectProfile();
        }
    }
}
