namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    using System.Collections.Generic;
    using FenveZa.Devices;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

    /// <summary>
    /// The tool configuration: the user's choices, the drive's flags and, through the drive family's
    /// subclass (see <see cref="Create"/>), the family's tests, texts, control word values and parameters.
    /// </summary>
    internal abstract class ToolConfig
    {
        public ToolConfig()
        {
            this.AutotuneTest = AutotuneTestType.Unspecified;
            this.RotateDirection = RotateDirectionType.Unspecified;
            this.MotorParameterSet = MotorParameterSetType.Unspecified;
        }

        public AutotuneTestType AutotuneTest { get; set; }

        public RotateDirectionType RotateDirection { get; set; }

        public MotorParameterSetType MotorParameterSet { get; set; }

        public virtual bool HasRotateDirectionQuestion { get; private set; }

        public bool HasMotorParameterSetQuestion { get; private set; }

        public bool IsElevatorDrive { get; private set; }

        public bool IsPumpDrive { get; private set; }

        internal void Initialise(MainViewModel mainViewModel)
        {
            // Initialise must run before the Has...Question and Is...Drive flags are read; until
            // then they stay false.
            this.HasMotorParameterSetQuestion = GetHasMotor2Parameters(mainViewModel);
            this.IsElevatorDrive = GetIsElevatorDrive(mainViewModel);
            this.IsPumpDrive = GetIsPumpDrive(mainViewModel);

            // Elevator drives never get the rotation direction question; this is derived after
            // IsElevatorDrive is set, so the order of these assignments matters.
            this.HasRotateDirectionQuestion = !this.IsElevatorDrive;
        }

        private static bool GetHasMotor2Parameters(MainViewModel mainViewModel)
        {
            var parameter = mainViewModel.ViewDevice.Parameter("SelectMotor2Parameters");
            // A missing or hidden parameter means no second motor set is offered.
            if (parameter == null || !parameter.Visible)
            {
                return false;
            }

            // A maximum above zero means the parameter allows selecting motor 2 parameters.
            return parameter.Maximum.AsInt > 0;
        }

        private static bool GetIsElevatorDrive(MainViewModel mainViewModel)
        {
            // Only the presence of this parameter is tested; its value is never read.
            return mainViewModel.ViewDevice.Parameter("Ex00DirectionInput1Ccw") != null;
        }

        private static bool GetIsPumpDrive(MainViewModel mainViewModel)
        {
            return Products.IsOneOf(mainViewModel.ViewDevice.Classifier, 23); // Pump classifier.
        }
            protected ToolConfig(IDevice device) : this()
        {
            Device = device;
        }

        /// <summary>
        /// The drive the tool works on.
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// The drive's mode as the autotune questions name it.
        /// </summary>
        public DriveModeType DriveMode
        {
            get { return GetDriveModeType(Device.Mode); }
        }

        /// <summary>
        /// How long the run page waits for the test to end (chosen where the family gives none).
        /// </summary>
        public virtual int TimeoutSeconds { get; set; } = 120;

        public virtual string Subtitle
        {
            get { return Strings.ConfigPage.AutotuneTestSubtitleForNonElevatorDrives; }
        }

        /// <summary>
        /// The tests the family offers in the drive's mode, within the limits of the drive's AutoTune parameter.
        /// </summary>
        public abstract IEnumerable<AutotuneTestType> AutotuneTests { get; }

        /// <summary>
        /// The value written to the drive's control word for the given command; the GT8 values are the members' own.
        /// </summary>
        public virtual int ControlWordValue(ControlWord controlWord)
        {
            return (int)controlWord;
        }

        public virtual IToolParameter HardwareEnableParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("HardwareEnable");
        }

        public virtual IToolParameter ZeroSpeedParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("ZeroSpeed");
        }

        public virtual IToolParameter DriveHealthyParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("DriveHealthy");
        }

        public virtual IToolParameter DriveActiveParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("DriveActive");
        }

        public virtual IToolParameter TripErrorParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("Trip0");
        }

        public virtual IToolParameter UnderVoltageActiveParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateConfigParameter("UnderVoltageActive");
        }

        /// <summary>
        /// Only elevator drives control a brake and a motor contactor.
        /// </summary>
        public virtual IToolParameter BrakeControlParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public virtual IToolParameter MotorContactorParameter(MainViewModel mainViewModel)
        {
            return null;
        }

        public virtual IToolParameter SelectMotor2ParametersParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("SelectMotor2Parameters");
        }

        public virtual RevertibleParameter ReferenceSelectorParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("ReferenceSelector");
        }

        public virtual RevertibleParameter HandOffAutoOperatingModeParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("HandOffAutoOperatingMode");
        }

        public virtual RevertibleParameter ControlOverrideEnableParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("ControlOverrideEnable");
        }

        public virtual RevertibleParameter ControlWordOverrideParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("ControlWordOverride");
        }

        public virtual RevertibleParameter ControlWordEnableParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("ControlWordEnable");
        }

        public virtual RevertibleParameter ControlWordParameter(MainViewModel mainViewModel)
        {
            return mainViewModel.ParameterFactory.CreateRevertibleParameter("ControlWord");
        }

        /// <summary>
        /// The configuration of the drive's family: Helium, Olympian and Olympian refresh drives by family, and
        /// of the GT8 family the elevator, pump, air and flow drives by product; any other drive the GT8's.
        /// </summary>
        internal static ToolConfig Create(IDevice device)
        {
            var classifier = device.Classifier;
            if (Products.IsOneOf(classifier, Products.Helium))
            {
                return new ToolConfigHelium(device);
            }

            if (Products.IsOneOf(classifier, Products.OlympianRefresh))
            {
                return new ToolConfigOlympianRefresh(device);
            }

            if (Products.IsOneOf(classifier, Products.Olympian))
            {
                return new ToolConfigOlympian(device);
            }

            if (Products.IsOneOf(classifier, Products.ElevatorDrives))
            {
                return new ToolConfigElevator(device);
            }

            if (Products.IsOneOf(classifier, Products.PumpDriveF600))
            {
                return new ToolConfigPump(device);
            }

            if (Products.IsOneOf(classifier, Products.AirH300))
            {
                return new ToolConfigAir(device);
            }

            return Products.IsOneOf(classifier, Products.FlowF300) ? new ToolConfigFlow(device) : new ToolConfigGT8(device);
        }

        /// <summary>
        /// The drive mode of the drive's mode value (the modes are numbered as <see cref="DriveModeType"/>).
        /// </summary>
        protected static DriveModeType GetDriveModeType(FenveZa.Parameters.IEnum mode)
        {
            return mode == null ? DriveModeType.None : (DriveModeType)mode.Value;
        }

        /// <summary>
        /// True when the parameter's mask bars the value (its bit is set in the mask).
        /// </summary>
        internal static bool IsMasked(int value, int mask)
        {
            return value >= 0 && value < 32 && (mask & (1 << value)) != 0;
        }
    }
}
