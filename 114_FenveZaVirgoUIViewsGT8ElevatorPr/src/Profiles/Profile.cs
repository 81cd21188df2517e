namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles {
    using System;
    using System.Linq.Expressions;

    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

    /// <summary>
    /// Represents a profile as it is managed on the drive.
    /// </summary>
    public class Profile : ViewModelBase {
        private readonly int _id;

        private readonly string _name;

        private readonly ICachedToolParameter _speedParameter;

        private readonly ICachedToolParameter _decelDistanceSetpointParameter;

        private readonly ICachedToolParameter _calculatedDecelDistanceParameter;

        private bool _isCreepProfile;

        /// <summary>
        /// Creates a <see cref="Profile"/>.
        /// </summary>
        /// <param name="id">The identification for the profile.</param>
        /// <param name="speedParameter">The parameter for the profile's speed.</param>
        /// <param name="decelDistanceSetpointParameter">The parameter for the setpoint of the deceleration distance for the profile.</param>
        /// <param name="calculatedDecelDistanceParameter">The parameter for the calculated deceleration distance for the profile.</param>
        internal Profile(int id, ICachedToolParameter speedParameter, ICachedToolParameter decelDistanceSetpointParameter, ICachedToolParameter calculatedDecelDistanceParameter) {
            this._id = id;
            // ID 3 gives the name "V3".
            this._name = String.Format("V{0}", id);
            this._speedParameter = speedParameter;
            this._decelDistanceSetpointParameter = decelDistanceSetpointParameter;
            this._calculatedDecelDistanceParameter = calculatedDecelDistanceParameter;
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public int Id {
            get { return this._id; }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name {
            get { return this._name; }
        }

        /// <summary>
        /// Gets the speed parameter.
        /// </summary>
        public ICachedToolParameter SpeedParameter {
            get { return this._speedParameter; }
        }

        /// <summary>
        /// Gets the deceleration distance setpoint parameter.
        /// </summary>
        public ICachedToolParameter DecelDistanceSetpointParameter {
            get { return this._decelDistanceSetpointParameter; }
        }

        /// <summary>
        /// Gets the calculated deceleration distance parameter.
        /// </summary>
        public ICachedToolParameter CalculatedDecelDistanceParameter {
            get { return this._calculatedDecelDistanceParameter; }
        }

        /// <summary>
        /// Gets or sets whether this profile is the creep profile.
        /// </summary>
        public bool IsCreepProfile {
            get { return this._isCreepProfile; }
            // Raises PropertyChanged even when the value is unchanged; CreepSpeedProfileManager
            // relies on every set to true being seen.
            set { this._isCreepProfile = value;
                  this.RaisePropertyChanged(() => this.IsCreepProfile);
            }
        }

        /// <inheritdoc />
        public override string ToString() {
            return String.Format(
                                 "Profile {0}: {1}, {2}, {3}",
                                 this.Name,
                                 GetIdentifier(this.SpeedParameter),
                                 GetIdentifier(this.DecelDistanceSetpointParameter),
                                 GetIdentifier(this.CalculatedDecelDistanceParameter));
        }

        /// <summary>
        /// Any of the three parameters may be null, because ProfileFactory passes on whatever the
        /// parameter factory returns.
        /// </summary>
        private static string GetIdentifier(IParameter parameter) {
            if (parameter == null)
                return "(None)";
            else
                return parameter.Identifier;
        }
    }
}
