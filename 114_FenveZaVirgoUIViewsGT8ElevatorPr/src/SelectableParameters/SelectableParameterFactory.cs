/*
 * Builds and caches the selectable parameters of the profile view: one per SpeedMovementType and
 * one per RampType. Each is created on first request, and later requests return the same instance.
 * Every speed parameter gets its own profile manager over the shared profile array: operating
 * speed uses a manager that starts on the profile with Id 1, and creep speed uses one bound to a
 * drive parameter. Distance parameters are built on the profile manager of the matching speed
 * parameter, so each pair follows the same selected profile.
 */
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Drive;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters {
    using System.Collections.Generic;

    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Strings;

    /// <summary>
    /// A factory to create <see cref="ProfileSelectableParameter"/>s.
    /// </summary>
    internal class SelectableParameterFactory {
        private readonly Profile[] _profiles;

        private readonly ParameterFactory _parameterFactory;

        private readonly OnlineStateManager _onlineStateManager;

        private readonly Dictionary<SpeedMovementType, ProfileSelectableParameter> _speedSelectableParameters;

        private readonly Dictionary<RampType, ProfileSelectableParameter> _distanceSelectableParameters;

        /// <summary>
        /// Creates a <see cref="SelectableParameterFactory"/>.
        /// </summary>
        /// <param name="profiles">The profiles to use.</param>
        /// <param name="parameterFactory">The parameter factory to use.</param>
        /// <param name="onlineStateManager">The online state manager to use.</param>
        public SelectableParameterFactory(Profile[] profiles, ParameterFactory parameterFactory, OnlineStateManager onlineStateManager) {
            this._profiles = profiles;
            this._parameterFactory = parameterFactory;
            this._onlineStateManager = onlineStateManager;

            this._speedSelectableParameters = new Dictionary<SpeedMovementType, ProfileSelectableParameter>();
            this._distanceSelectableParameters = new Dictionary<RampType, ProfileSelectableParameter>();
        }

        /// <summary>
        /// Creates a speed <see cref="ProfileSelectableParameter"/>.
        /// </summary>
        /// <param name="movementType">The movement type that the selectable parameter represents.</param>
        /// <returns>A <see cref="SpeedSelectableParameter"/>.</returns>
        public ProfileSelectableParameter CreateSelectableParameter(SpeedMovementType movementType) {
            ProfileSelectableParameter selectableParameter;
            // On a miss, TryGetValue leaves selectableParameter null, so a movement type not
            // handled by the switch stays null.
            if (!this._speedSelectableParameters.TryGetValue(movementType, out selectableParameter)) {
                switch (movementType) {
                    case SpeedMovementType.OperatingSpeed:
                        // This manager has no bound parameter, so its SelectProfile picks Id 1
                        // when it is constructed.
                        var operatingSpeedProfileManager = new OperatingSpeedProfileManager(this._profiles);
                        selectableParameter = new SpeedSelectableParameter(movementType, SR.OperatingSpeed, operatingSpeedProfileManager);
                        break;
                    case SpeedMovementType.CreepSpeed:
                        // The creep manager binds itself to a drive parameter, so its initial
                        // selection comes from that parameter's value.
                        var creepSpeedProfileManager = new CreepSpeedProfileManager(this._profiles, this._parameterFactory);
                        selectableParameter = new SpeedSelectableParameter(movementType, SR.CreepSpeed, creepSpeedProfileManager);
                        break;
                }

                // Null results are not cached, so an unhandled type returns null and is tried
                // again on the next call.
                if (selectableParameter != null) {
                    this._speedSelectableParameters.Add(movementType, selectableParameter);
                }
            }
            return selectableParameter;
        }

        /// <summary>
        /// Creates a deceleration distance <see cref="ProfileSelectableParameter"/>.
        /// </summary>
        /// <param name="rampType">The ramp type that the selectable parameter represents.</param>
        /// <returns>A <see cref="CalculatedDecelDistanceSelectableParameter"/>.</returns>
        public ProfileSelectableParameter CreateSelectableParameter(RampType rampType) {
            ProfileSelectableParameter selectableParameter;
            if (!this._distanceSelectableParameters.TryGetValue(rampType, out selectableParameter)) {
                // This is nullable so that ramp types outside the switch skip creation and return
                // null.
                SpeedMovementType? movementType = null;
                string caption = null;
                switch (rampType) {
                    case RampType.MainDecel:
                        movementType = SpeedMovementType.OperatingSpeed;
                        caption = SR.CalculatedDecelerationDistance;
                        break;
                    case RampType.CreepDecel:
                        movementType = SpeedMovementType.CreepSpeed;
                        caption = SR.CalculatedCreepDecelerationDistance;
                        break;
                }

                if (movementType.HasValue) {
                    // This goes through the speed cache. Asking for CreepDecel first creates and
                    // caches the CreepSpeed parameter, and a later CreepSpeed request returns that
                    // same instance. The distance and speed parameters therefore share one
                    // CreepSpeedProfileManager, so picking V4 as the creep profile moves both to
                    // V4.
                    var speedSelectableParameter = this.CreateSelectableParameter(movementType.Value);
                    selectableParameter = new CalculatedDecelDistanceSelectableParameter(rampType, caption, speedSelectableParameter.ProfileManager);
                }

                if (selectableParameter != null) {
                    this._distanceSelectableParameters.Add(rampType, selectableParameter);
                }
            }
            return selectableParameter;
        }
    }
}
