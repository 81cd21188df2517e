/*
 * Builds the fixed set of ten elevator profiles, numbered 1 through 10. Each profile holds three
 * cached parameters, fetched from a ParameterFactory by names that ParameterNames derives from the
 * profile number. CreateProfiles loops over the numbers, and CreateProfile gathers the speed,
 * deceleration distance setpoint and calculated deceleration distance parameters for each one.
 */
namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Profiles {
    using System.Collections.Generic;

    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;

    using NLog;

    /// <summary>
    /// Creates <see cref="Profile"/>s for the elevator.
    /// </summary>
    internal class ProfileFactory {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates the <see cref="Profile"/>s.
        /// </summary>
        /// <param name="parameterFactory">A <see cref="ParameterFactory"/> to use.</param>
        /// <returns>A collection of <see cref="Profile"/>s.</returns>
        internal IEnumerable<Profile> CreateProfiles(ParameterFactory parameterFactory) {
            Logger.Info("Creating the profiles");
            var profiles = new List<Profile>();

            const int firstProfileNumber = 1;
            const int lastProfileNumber = 10;
            // The bounds are inclusive, so the loop runs for 1, 2, ... 10. Each number becomes the
            // profile's Id, and the Profile constructor names the profiles V1 to V10.
            for (int profileNumber = firstProfileNumber; profileNumber <= lastProfileNumber; ++profileNumber) {
                var profile = CreateProfile(parameterFactory, profileNumber);
                profiles.Add(profile);
            }

            // This logs 10 whenever the loop completes, since it adds one profile per number.
            Logger.Info("Created {0} profiles", profiles.Count);
            return profiles;
        }

        private static Profile CreateProfile(ParameterFactory parameterFactory, int profileNumber) {
            var speedParameter = CreateSpeedParameter(parameterFactory, profileNumber);
            var decelDistanceSetpointParameter = CreateDecelDistanceSetpointParameter(parameterFactory, profileNumber);
            var calculatedDecelDistanceSetpointParameter = CreateCalculatedDecelDistanceParameter(parameterFactory, profileNumber);

            // The arguments must follow the Profile constructor's order: speed, then setpoint,
            // then calculated distance.
            return new Profile(profileNumber, speedParameter, decelDistanceSetpointParameter, calculatedDecelDistanceSetpointParameter);
        }

        private static ICachedToolParameter CreateSpeedParameter(ParameterFactory parameterFactory, int profileNumber) {
            var parameterName = ParameterNames.GetSpeedParameterName(profileNumber);
            var speedParameter = parameterFactory.CreateParameter(parameterName);
            // A missing speed parameter is only logged. The profile is still built with null, and
            // Profile.ToString shows that parameter as (None). The two distance parameters get no
            // such check.
            if (speedParameter == null) {
                Logger.Warn("Created null speed parameter for profile number {0}", profileNumber);
            }

            return speedParameter;
        }

        private static ICachedToolParameter CreateDecelDistanceSetpointParameter(ParameterFactory parameterFactory, int profileNumber) {
            var parameterName = ParameterNames.GetDecelDistanceSetpointName(profileNumber);
            return parameterFactory.CreateParameter(parameterName);
        }

        private static ICachedToolParameter CreateCalculatedDecelDistanceParameter(ParameterFactory parameterFactory, int profileNumber) {
            var parameterName = ParameterNames.GetCalculatedDecelDistanceParameter(profileNumber);
            return parameterFactory.CreateParameter(parameterName);
        }
    }
}
