/*
 * Builds the autotune test definitions for a drive mode. The public method resets a shared list
 * and proposes candidate tests for that mode. It passes each candidate through a private add
 * helper, which keeps only the tests the firmware check accepts. The list field is shared state,
 * so it must exist before any add call. The result is an array in the order the candidates are
 * proposed.
 */
using System.Collections.Generic;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Definitions
{
    /// <summary>
    /// Handles the creation of autotune test definitions
    /// </summary>
    internal class AutotuneTestDefinitionFactory
    {
        /// <summary>
        /// Working list that each create call refills; only AddDefinition adds to it.
        /// </summary>
        private List<AutotuneTestDefinition> _relevantDefinitions;

        /// <summary>
        /// Creates the list of autotune test definitions that are relevant to the specified drive mode.  The relevant autotune tests
        /// are the only ones implemented in firmware
        /// </summary>
        /// <param name="driveMode">the drive mode</param>
        /// <returns>the list of relevant autotune test definitions ordered by the specified order</returns>
        internal IEnumerable<AutotuneTestDefinition> CreateRelevantAutotuneTestDefinitions(DriveModeType driveMode)
        {
            // Replaced on every call so definitions from an earlier drive mode never carry over.
            _relevantDefinitions = new List<AutotuneTestDefinition>();

            // A drive mode without a case here yields an empty array.
            switch (driveMode)
            {
                case DriveModeType.OpenLoop:
                    AddDefinition(AutotuneTestType.Stationary, AutotuneTestDescriptions.OpenLoopStationary);
                    AddDefinition(AutotuneTestType.Rotating, AutotuneTestDescriptions.OpenLoopRotating);
                    break;
                // Mechanical is proposed here but filtered out, so RfcA yields Stationary then
                // Rotating.
                case DriveModeType.RfcA:
                    AddDefinition(AutotuneTestType.Stationary, AutotuneTestDescriptions.RfcaStationary);
                    AddDefinition(AutotuneTestType.Rotating, AutotuneTestDescriptions.RfcaRotating);
                    AddDefinition(AutotuneTestType.Mechanical, AutotuneTestDescriptions.RfcaMechanical);
                    break;
                // Of the four RfcS candidates, only Stationary and Rotating pass the filter.
                case DriveModeType.RfcS:
                    AddDefinition(AutotuneTestType.Stationary, AutotuneTestDescriptions.RfcsStationary);
                    AddDefinition(AutotuneTestType.Rotating, AutotuneTestDescriptions.RfcsRotating);
                    AddDefinition(AutotuneTestType.Mechanical, AutotuneTestDescriptions.RfcsMechanical);
                    AddDefinition(AutotuneTestType.Locked, AutotuneTestDescriptions.RfcsLocked);
                    break;
                case DriveModeType.Regen:
                    AddDefinition(AutotuneTestType.Stationary, AutotuneTestDescriptions.RegenStationary);
                    break;
            }

            // Copying to an array keeps the returned result unchanged when a later call replaces
            // the list.
            return _relevantDefinitions.ToArray();
        }

        /// <summary>
        /// Only Stationary and Rotating return true; Mechanical, Locked and any other value return
        /// false.
        /// </summary>
        private static bool IsImplementedInFirmware(AutotuneTestType autotuneTest)
        {
            switch (autotuneTest)
            {
                case AutotuneTestType.Stationary:
                case AutotuneTestType.Rotating:
                    return true;
                case AutotuneTestType.Mechanical:
                case AutotuneTestType.Locked:
                default:
                    return false;
            }
        }

        private void AddDefinition(AutotuneTestType autotuneTest, string description)
        {
            // Rejected tests are dropped without notice, and the kept ones stay in candidate
            // order.
            if (IsImplementedInFirmware(autotuneTest))
            {
                _relevantDefinitions.Add(new AutotuneTestDefinition(autotuneTest, description));
            }
        }
    }
}
