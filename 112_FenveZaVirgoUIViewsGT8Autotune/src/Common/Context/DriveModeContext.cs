using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Definitions;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Context
{
    /// <summary>
   /// Object containing values describing the selected drive mode
   /// </summary>
   internal class DriveModeContext
   {
        /// <summary>
        /// The drive mode currently selected
        /// </summary>
        internal DriveModeType DriveMode { get; private set; }

        /// <summary>
        /// The display name of the drive mode
        /// </summary>
        internal string DisplayName { get; private set; }

        /// <summary>
        /// Autotune test definitions available for the selected drive mode
        /// </summary>
        internal AutotuneTestDefinitionCollection AutotuneTestDefinitions { get; set; }

        #region "Internal Methods"

        /// <summary>
        /// The display name and test list are both rebuilt from the new mode, so they never lag
        /// behind DriveMode after this call.
        /// </summary>
        internal void ChangeMode(DriveModeType driveMode)
        {
            DriveMode = driveMode;
            DisplayName = EnumTypeManager.GetEnumMemberDisplayName(driveMode);

            // Select the tests that are available for this drive mode
            BuildAutotuneTests();
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Replaces the whole collection instance rather than editing it, so a view bound to the
        /// old instance keeps showing the old tests until it rebinds.
        /// </summary>
        private void BuildAutotuneTests()
        {
            var factory = new AutotuneTestDefinitionFactory();
            AutotuneTestDefinitions = new AutotuneTestDefinitionCollection(factory.CreateRelevantAutotuneTestDefinitions(DriveMode));
        }

        #endregion
    }
}
