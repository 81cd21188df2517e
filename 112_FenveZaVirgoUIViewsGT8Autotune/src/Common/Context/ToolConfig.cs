namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Context
{
    using ConfigPage.Options;
    using FenveZa.Parameters;
    using Main.ViewModels;

    /// <summary>
    /// Holds the tool configuration options, along with some tool-specific configuration data.
    /// </summary>
    internal class ToolConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConfig"/> class.
        /// </summary>
        public ToolConfig()
        {
            // All three options start as Unspecified rather than as a real choice.
            // HasMotor2Parameters stays false until Initialise runs.
            this.AutotuneTest = AutotuneTestType.Unspecified;
            this.RotateDirection = RotateDirectionType.Unspecified;
            this.MotorParameterSet = MotorParameterSetType.Unspecified;
        }

        /// <summary>
        /// Gets or sets the test type.
        /// </summary>
        /// <value>
        /// The test.
        /// </value>
        public AutotuneTestType AutotuneTest { get; set; }

        /// <summary>
        /// Gets or sets the motor rotate direction.
        /// </summary>
        /// <value>
        /// The motor rotate direction.
        /// </value>
        public RotateDirectionType RotateDirection { get; set; }

        /// <summary>
        /// Gets or sets the motor parameter set.
        /// </summary>
        /// <value>
        /// The motor parameter set.
        /// </value>
        public MotorParameterSetType MotorParameterSet { get; set; }

        /// <summary>
        /// Gets a value indicating whether the drive has motor 2 parameters.
        /// </summary>
        /// <value>
        /// <c>true</c> if the drive has motor 2 parameters; otherwise, <c>false</c>.
        /// </value>
        public bool HasMotor2Parameters { get; private set; }

        /// <summary>
        /// Initialises the drive-specific configuration data.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            // This is read once per call. If the drive's parameters change later, Initialise must
            // run again to refresh it.
            this.HasMotor2Parameters = GetHasMotor2Parameters(mainViewModel);
        }

        /// <summary>
        /// Returns true only when SelectMotor2Parameters exists, is visible and has a maximum above
        /// zero. If any check fails, the drive has a single motor parameter set.
        /// </summary>
        private static bool GetHasMotor2Parameters(MainViewModel mainViewModel)
        {
            // Check if the "SelectMotor2Parameters" parameter exists. If not, then the drive doesn't support dual motor parameter sets
            // Check if the "SelectMotor2Parameters" parameter is visible. If not, then the drive does not support dual motor parameter sets.
            // Check that the parameter Maximum value is greater than zero. If not, then the drive only has 1 set of motor parameters
            IParameter selectMotor2ParamParamter = mainViewModel.ViewData.Parameter("SelectMotor2Parameters");
            // The null test comes first, so the short-circuit || never reads Visible on a missing
            // parameter.
            if (selectMotor2ParamParamter == null || selectMotor2ParamParamter.Visible == false)
            {
                return false;
            }

            // A maximum of 1 gives true. A maximum of 0 gives false.
            return selectMotor2ParamParamter.Maximum.AsInt > 0;
        }
    }
}
