using FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Context;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Questions;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.ViewModels
{
    /// <summary>
    /// The wizard's first page: the test (offered by the drive's mode), the direction the motor turns in and the
    /// motor parameter set; the answers go into the tool configuration.
    /// </summary>
    internal class ConfigPageViewModel : ToolPageViewModel
    {
        private MainViewModel _mainViewModel;
        private ToolConfig _config;
        private bool _isDriveModeChanged;

        public ConfigPageViewModel()
        {
            AutotuneTest = new AutotuneTestQuestion();
            RotateDirection = new RotateDirectionQuestion();
            MotorParameterSet = new MotorParameterSetQuestion();
            MotorSetup = new MotorSetupViewModel();
            DriveModeChanged = new DriveModeChangedViewModel();
            DriveModeContext = new DriveModeContext();
        }

        public AutotuneTestQuestion AutotuneTest { get; private set; }

        public RotateDirectionQuestion RotateDirection { get; private set; }

        public MotorParameterSetQuestion MotorParameterSet { get; private set; }

        public MotorSetupViewModel MotorSetup { get; private set; }

        public DriveModeChangedViewModel DriveModeChanged { get; private set; }

        /// <summary>
        /// The drive's mode and the descriptions of the tests it offers.
        /// </summary>
        public DriveModeContext DriveModeContext { get; private set; }

        /// <summary>
        /// Whether the drive's mode changed while the tool was open (the answers were asked again).
        /// </summary>
        public bool IsDriveModeChanged
        {
            get { return _isDriveModeChanged; }
            private set
            {
                if (_isDriveModeChanged != value)
                {
                    _isDriveModeChanged = value;
                    RaisePropertyChanged(() => IsDriveModeChanged);
                }
            }
        }

        internal override bool CanGoForward
        {
            get { return AutotuneTest.IsAnswerValid && RotateDirection.IsAnswerValid && MotorParameterSet.IsAnswerValid; }
        }

        internal override void Initialise(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            _config = mainViewModel.Config;

            AutotuneTest.SelectedAnswerChanged += (sender, e) => _config.AutotuneTest = e.NewSelectedAnswer;
            RotateDirection.SelectedAnswerChanged += (sender, e) => _config.RotateDirection = e.NewSelectedAnswer;
            MotorParameterSet.SelectedAnswerChanged += (sender, e) => _config.MotorParameterSet = e.NewSelectedAnswer;

            AutotuneTest.Initialise(_config);
            RotateDirection.IsVisible = _config.HasRotateDirectionQuestion;
            MotorParameterSet.IsVisible = _config.HasMotorParameterSetQuestion;
            MotorSetup.Initialise(mainViewModel);
            ChangeMode();
        }

        /// <summary>
        /// The drive's mode has changed: the tests are offered again for the new mode.
        /// </summary>
        internal void ChangeDriveMode()
        {
            ChangeMode();
            IsDriveModeChanged = true;
        }

        private void ChangeMode()
        {
            DriveModeContext.ChangeMode(_config.DriveMode);
            RaisePropertyChanged(() => DriveModeContext);
            AutotuneTest.ChangeMode(_config.DriveMode, name => _mainViewModel.ParameterFactory.CreateConfigParameter(name));
        }
    }
}
