/*
 * Builds the motor noise tuning tab: a general motor noise group of device parameters and a
 * current-loop noise model, both created from the device at construction. Whether the motor runs
 * closed loop decides how much of the group is filled: every listed parameter when closed loop,
 * only the first otherwise. Each model property disposes its previous value when replaced, so
 * Dispose releases them by assigning null before the base class detaches from the device.
 */
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;
using FenveZa.Setup.Controls.Scope.Properties;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
    using Devices = FenveZa.Devices;

    /// <summary>
    /// Interaction logic for MotorNoiseTab.xaml
    /// </summary>
    public partial class MotorNoiseTab : TuningTabBase
    {
        /// <summary>
        /// Added in this order; without closed loop only the first pair is used.
        /// </summary>
        private static readonly (int block, int parameter)[] GeneralMotorNoisePars =
        {
            ( 5, 18),
            ( 4, 12),
            ( 3, 42),
        };

        private GroupModel _generalMotorGroup;
        public GroupModel GeneralMotorGroup
        {
            get
            {
                return _generalMotorGroup;
            }
            private set
            {
                if (Equals(value, _generalMotorGroup))
                {
                    return;
                }
                // Disposing the replaced group here is what lets Dispose release it just by
                // assigning null.
                _generalMotorGroup?.Dispose();
                _generalMotorGroup = value;
                OnPropertyChanged();
            }
        }

        private CurrentLoopMotorNoiseModel _currentLoopMotorNoise;
        public CurrentLoopMotorNoiseModel CurrentLoopMotorNoise
        {
            get
            {
                return _currentLoopMotorNoise;
            }
            private set
            {
                if (Equals(value, _currentLoopMotorNoise))
                {
                    return;
                }
                _currentLoopMotorNoise?.Dispose();
                _currentLoopMotorNoise = value;
                OnPropertyChanged();
            }
        }

        private ApplyQuietEnvironmentModel _applyQuietEnvironment;
        public ApplyQuietEnvironmentModel ApplyQuietEnvironment
        {
            get
            {
                return _applyQuietEnvironment;
            }
            private set
            {
                if (Equals(value, _applyQuietEnvironment))
                {
                    return;
                }
                _applyQuietEnvironment?.Dispose();
                _applyQuietEnvironment = value;
                OnPropertyChanged();
            }
        }
 
        private bool _isClosedLoop;

        public bool IsClosedLoop
        {
            get
            {
                return _isClosedLoop;
            }
            set
            {
                if (value == _isClosedLoop)
                {
                    return;
                }
                _isClosedLoop = value;
                OnPropertyChanged();
            }
        }

        public  MotorNoiseTab(Devices.IDevice device) : base(device)
        {
            Header = SR.MotorNoiseTab_Caption;
            InitializeComponent();
            Build();
        }

        private void Build()
        {
            var closedLoop = PerformanceTabCollection.CheckIsClosedLoop(Device);

            // A null result from the closed-loop check is treated as open loop.
            IsClosedLoop  = closedLoop != null && (bool) closedLoop;

            GeneralMotorGroup = new GroupModel(SR.MotorNoiseTab_GeneralMotorNoise);
            foreach (var (block, parameter) in GeneralMotorNoisePars)
            {
                ParameterCaptionOverrides.AddParameter(GeneralMotorGroup, Device, block, parameter);
                // The break comes after the add, so in open loop exactly the first parameter is
                // added.
                if (!IsClosedLoop)  { break;  }
            }

            CurrentLoopMotorNoise = new CurrentLoopMotorNoiseModel(Device);
        }

        public override void Dispose()
        {
            // Each null assignment disposes the current value through its setter; a property that
            // is already null is skipped by the equality check.
            GeneralMotorGroup = null;
            CurrentLoopMotorNoise = null;
            ApplyQuietEnvironment = null;
            base.Dispose();
        }
    }
}
