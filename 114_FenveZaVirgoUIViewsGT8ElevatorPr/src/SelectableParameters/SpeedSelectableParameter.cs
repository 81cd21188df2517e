namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters {
    using System;

    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;

    /// <summary>
    /// A specialized <see cref="ProfileSelectableParameter"/> that allows a <see cref="Profile"/>'s
    /// speed to be selected.
    /// </summary>
    public class SpeedSelectableParameter : ProfileSelectableParameter {
        /// <summary>
        /// Combined with the movement type name, for example "SpeedSegment.CreepSpeed".
        /// </summary>
        internal const String NamePrefix = "SpeedSegment.";

        /// <summary>
        /// Creates a <see cref="SpeedSelectableParameter"/>
        /// </summary>
        /// <param name="movementType">The type of movement that this parameter selects for.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="profileManager">The profile manager to use.</param>
        public SpeedSelectableParameter(SpeedMovementType movementType, String caption, ProfileManager profileManager) : base(NamePrefix + movementType, caption, profileManager, p => p.SpeedParameter) {
        }
    }
}
