/*
 * Keeps one selected creep-speed profile in step with a drive parameter and with the
 * IsCreepProfile flags of the profiles. The base class selects the profile from the bound
 * parameter's value and writes the chosen Id back to it. This class adds the flags: choosing a
 * profile sets its flag and clears the others, and setting a profile's flag to true selects that
 * profile.
 */
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Manages <see cref="Profile"/>s for creep speeds.
    /// </summary>
    public class CreepSpeedProfileManager : ProfileManager {
        /// <summary>
        /// Creates a <see cref="CreepSpeedProfileManager"/>.
        /// </summary>
        /// <param name="profiles">The profiles to use.</param>
        /// <param name="parameterFactory">The parameter factory to use to create the bound parameter.</param>
        public CreepSpeedProfileManager(IEnumerable<Profile> profiles, ParameterFactory parameterFactory) : base(profiles) {
            // Subscribed before BoundParameter is set, so the selection made while binding already
            // updates the flags.
            this.ProfileChanged += this.OnProfileChanged;

            foreach (var profile in profiles.ToArray()) {
                profile.PropertyChanged += this.OnProfile_PropertyChanged;
            }

            this.BoundParameter = parameterFactory.CreateParameter("Ex00CreepSpeedSelect");
            UpdateIsCreepProfile(this.Profile);
        }

        private void OnProfile_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("IsCreepProfile")) {
                var selectedProfile = sender as Profile;
                if (selectedProfile != null) {
                    // Only a true flag selects a profile, so the false values written to the other
                    // profiles are ignored. The true value written back to the selected profile
                    // sets Profile to itself, which raises nothing, so the update loop ends.
                    if (selectedProfile.IsCreepProfile) {
                        this.Profile = selectedProfile;
                    }
                }
            }
        }

        private void OnProfileChanged(object sender, ProfileChangedEventArgs e) {
            this.UpdateIsCreepProfile(e.NewProfile);
        }

        private void UpdateIsCreepProfile(Profile selectedProfile) {
            // With no selected profile, the flags are left unchanged.
            if (selectedProfile != null) {
                foreach (var profile in this.Profiles) {
                    profile.IsCreepProfile = profile.Id.Equals(selectedProfile.Id);
                }
            }
        }
    }
}
