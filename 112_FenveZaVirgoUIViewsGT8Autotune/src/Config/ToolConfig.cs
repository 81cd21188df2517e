namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Config
{
    using FenveZa.Devices;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
    using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;

    internal class ToolConfig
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

        public bool HasRotateDirectionQuestion { get; private set; }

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
    }
}
