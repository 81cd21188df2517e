namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.SelectableParameters {
    using System;

    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Ramps;

    /// <summary>
    /// A specialized <see cref="ProfileSelectableParameter"/> that allows a <see cref="Profile"/>'s
    /// calculated deceleration distance to be selected.
    /// </summary>
    public class CalculatedDecelDistanceSelectableParameter : ProfileSelectableParameter {
        /// <summary>
        /// Combined with the ramp type name, for example "DistanceArea.MainDecel".
        /// </summary>
        internal const String NamePrefix = "DistanceArea.";

        /// <summary>
        /// Creates a <see cref="CalculatedDecelDistanceSelectableParameter"/>
        /// </summary>
        /// <param name="rampType">The type of ramp that this will represent.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="profileManager">The profile manager to use.</param>
        public CalculatedDecelDistanceSelectableParameter(RampType rampType, String caption, ProfileManager profileManager) : base(NamePrefix + rampType, caption, profileManager, p => p.CalculatedDecelDistanceParameter) {
        }
    }
}
