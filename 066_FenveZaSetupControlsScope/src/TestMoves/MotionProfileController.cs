/*
 * Runs a test-move state machine on a connected drive by writing menu and parameter values over a
 * CommsDrive link from a 20 ms timer. Callers only set a target through TakeControl, SetNextState
 * and ReleaseControl; each timer tick compares that target with CurrentState and either enters a
 * new state through EnterState or polls the present one through InState. NoControl and DeadStop
 * targets are entered directly, a run or jog is entered only from Stopped, and any other state
 * leaves through Stopping, which reaches Stopped when the speed reference falls to zero. Taking
 * control first saves 27 drive parameters and switches on the control word override; entering
 * NoControl writes those values back, turns the override off and stops the timer. Profile setters
 * mark _configUpdated so that a running profile picks up new values at its next leg boundary.
 */
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Services.Communications.ECMP;
using FenveZa.Setup.Telemetry;
using System;
using System.Collections.Generic;
using System.Timers;
using Protocol = FenveZa.CommsServer.Protocol;
using ParameterID = FenveZa.Setup.Services.Communications.ECMP.ParameterID;

namespace FenveZa.Setup.Controls.Scope.TestMoves
{
    public class MotionProfileController
    {
        /// <summary>
        /// Raised by EnterState and by any direct set of CurrentState, with the state just applied;
        /// when the timer drives it, this runs on the timer's Elapsed thread, not on the caller's.
        /// </summary>
        public delegate void StateChangedHandler(T_STATE State);
        public event StateChangedHandler StateChanged;
        /// <summary>
        /// The declaration order is relied on: MotionPossible treats Stopped and every later member
        /// as able to move, and StateMeansMotion treats DeadStop and every later member as a motion
        /// request, so reordering or inserting members changes both checks.
        /// </summary>
        public enum T_STATE
        {
            NoControl, DriveTripped, DriveDisabled, DeadStop, Stopped, Stopping, RunForward, RunReverse,
            JogForward, JogReverse
        }
        /// <summary>
        /// Value written to the watchdog parameter (menu 97, parameter 35) each time it is pumped;
        /// ClearWatchdog writes 0 instead when control is released.
        /// </summary>
        const int WatchdogTimeoutMs = 7000;

        /// <summary>
        /// _currentState is the state whose parameters were last written; _nextState is the
        /// requested one, and the timer moves the first toward the second one step per tick.
        /// </summary>
        private T_STATE _currentState = T_STATE.NoControl;
        private T_STATE _nextState = T_STATE.NoControl;

        /// <summary>
        /// Created anew by each TakeControl and used for every read and write; ReleaseControl does
        /// not clear it, so the writes made on entering NoControl still reach the drive.
        /// </summary>
        CommsDrive _drive;

        /// <summary>
        /// Set by every profile setter and cleared by EnterState; a run in progress checks it at
        /// the end of each timed leg and rebuilds the profile with the new values.
        /// </summary>
        bool _configUpdated;

        public bool InControl
        {
            get { return (CurrentState != T_STATE.NoControl); }
        }
        public bool MotionPossible
        {
            get { return CurrentState >= T_STATE.Stopped; }
        }
        private bool StateMeansMotion(T_STATE state)
        {
            return (state >= T_STATE.DeadStop);
        }
        /// <summary>
        /// Non-motion targets (NoControl, DriveTripped, DriveDisabled) are always accepted, while
        /// DeadStop and later are accepted only while MotionPossible, so a motion request made from
        /// NoControl or a drive fault state is dropped without notice. Only _nextState changes
        /// here; the timer applies it.
        /// </summary>
        public void SetNextState(T_STATE state)
        {
            if (!StateMeansMotion(state) || MotionPossible)
                _nextState = state;
        }
        public T_STATE CurrentState
        {
            get
            {
                return _currentState;
            }
            // Setting this directly raises StateChanged but writes nothing to the drive and leaves
            // _nextState alone, so the next tick may move away from it again.
            set
            {
                _currentState = value;
                StateChanged?.Invoke(_currentState);
            }
        }

        /// <summary>
        /// Acceleration and deceleration times are sent as AccelRate1 and DecelRate1 in
        /// thousandths, so the default 0.2 becomes 200 with three decimal places.
        /// </summary>
        double _accelTime = 0.2;
        public double AccelTime
        {
            get { return _accelTime; }
            set
            {
                _accelTime = value;
                _configUpdated = true;
            }
        }
        double _decelTime = 0.2;
        public double DecelTime
        {
            get { return _decelTime; }
            set
            {
                _decelTime = value;
                _configUpdated = true;
            }
        }
        /// <summary>
        /// Sets the preset timer for each leg of a profile run: the full value, or half of it when
        /// BiPolar, with DecelTime taken off the first leg only (see PresetTimerValue).
        /// </summary>
        double _cycleTime = 4;
        public double CycleTime
        {
            get { return _cycleTime; }
            set
            {
                _cycleTime = value;
                _configUpdated = true;
            }
        }
        /// <summary>
        /// ProfileSpeedValue and JogSpeedValue are written as preset reference 1 and as the maximum
        /// reference clamp in tenths, so 450 becomes 4500; the larger of the two also sets the
        /// overspeed threshold.
        /// </summary>
        double _profileSpeed = 450;
        public double ProfileSpeedValue
        {
            get { return _profileSpeed; }
            set
            {
                _profileSpeed = value;
                _configUpdated = true;
            }
        }
        double _jogSpeed = 250;
        public double JogSpeedValue
        {
            get { return _jogSpeed; }
            set
            {
                _jogSpeed = value;
                _configUpdated = true;
            }
        }
        /// <summary>
        /// Below 0.1 the profile and jog use the linear ramp path; from 0.1 up, S-ramp is enabled
        /// and this value is sent in tenths as the S-ramp percentage.
        /// </summary>
        double _srampPercent = 0;
        public double SrampPercent
        {
            get { return _srampPercent; }
            set
            {
                _srampPercent = value;
                _configUpdated = true;
            }
        }
        /// <summary>
        /// When true, a run alternates direction each leg and each leg gets half the cycle time;
        /// when false, every leg keeps the direction of the Run state.
        /// </summary>
        bool _biPolar = false;
        public bool BiPolar
        {
            get { return _biPolar; }
            set
            {
                _biPolar = value;
                _configUpdated = true;
            }
        }

        /// <summary>
        /// Example: SrampPercent 0.05 gives true and the linear ramp; 0.1 gives false and the
        /// S-ramp setup.
        /// </summary>
        private bool Linear { get { if (SrampPercent < 0.1) { return true; } return false; } }

        /// <summary>
        /// Set by TakeControl and cleared by ReleaseControl; it is only used to look up the limits
        /// of the overspeed parameter.
        /// </summary>
        IDevice _device = null;

        /// <summary>
        /// Reads the device's description of menu 3 parameter 8, the same id written as
        /// OverSpeedThreshold, and returns its maximum truncated to an int along with its
        /// precision. With no device or no such parameter, both come back as 0, and
        /// GetOverSpeedLimit then caps any positive threshold at 0.
        /// </summary>
        private int MaximumOverSpeedValueAllowed(out int precision)
        {
            int value = 0;
            precision = 0;
            if (_device != null)
            {
                IParameter p = _device.Parameter(3, 8);
                if (p != null) 
                { 
                    value = (int)p.Maximum.AsDouble;
                    precision = p.Precision;
                }
            }
            return value;
        }

        /// <summary>
        /// Ignored unless the controller is in NoControl. CurrentState is still NoControl when this
        /// returns; the first tick sees the Stopped target, saves the drive's settings, enables the
        /// override and only then enters Stopped.
        /// </summary>
        public void TakeControl(IDevice device, Protocol p, CommsAddress address)
        {
            if (CurrentState == T_STATE.NoControl)
            {
                StartAction();

                _device = device;
                _drive = new CommsDrive(p, address);

                StartTimer();

                _nextState = T_STATE.Stopped;
            }
        }
        /// <summary>
        /// The second check prevents a repeated release while one is already pending. The telemetry
        /// action ends here at once, but the drive is handed back on the next tick, when
        /// EnterState(NoControl) restores the saved parameters and stops the timer.
        /// </summary>
        public void ReleaseControl()
        {
            if (CurrentState != T_STATE.NoControl && _nextState != T_STATE.NoControl)
            {
                _nextState = T_STATE.NoControl;
                _device = null;
                EndAction();
            }
        }
        /// <summary>
        /// Only one telemetry action is held in _handle; if one is still open, it is tagged with an
        /// error note and closed before the new one starts.
        /// </summary>
        private void StartAction()
        {
            if (_handle != null)
            {
                _handle.AddInfo("Error", "Start called on active action");
                EndAction();
            }
            _handle = TelemetryProvider.StartChildAction("MotionProfileController", "device-tuning-performance-profile");
        }
        private void EndAction()
        {
            if (_handle != null)
            {
                _handle.Dispose();
                _handle = null;
            }
        }
        /// <summary>
        /// Prevents overlapping ticks: System.Timers.Timer raises Elapsed on the thread pool and
        /// fires again after 20 ms even while the previous handler, which makes blocking drive
        /// reads and writes, is still running. A tick that finds the flag set does nothing.
        /// </summary>
        bool _timerInProgress = false;
        Timer _timer;
        /// <summary>
        /// The timer is created once and reused across TakeControl calls; removing the handler
        /// before adding it keeps a single subscription. Elapsed repeats every 20 ms until
        /// StopTimer.
        /// </summary>
        private void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(20);
                _timer.Elapsed -= _timer_Elapsed;
                _timer.Elapsed += _timer_Elapsed;
            }
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }
        /// <summary>
        /// Stops ticking but keeps the Timer, so a later StartTimer can restart it.
        /// </summary>
        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }
        /// <summary>
        /// Writes 0 to both control word override parameters (menu 6, parameters 85 and 86),
        /// undoing EnableControlWordOverride.
        /// </summary>
        private void DisableControlWordOverride()
        {
            _drive.WriteParameters(new List<ParameterIDAndValue>() { ControlWordOverride(0), ControlWordOverrideEnable(0) });
        }

        ITelemetryTraceAction _handle = null;

        public MotionProfileController()
        {
        }

        /// <summary>
        /// Each of these helpers returns a new menu and parameter pair for one drive parameter; the
        /// overloads of the same name further down pair that id with a value to write.
        /// </summary>
        static ParameterID DriveHealthy()
        {
            return new ParameterID() { Menu = 10, Parameter =  1 };
        }
        static ParameterID DriveEnabled()
        {
            return new ParameterID() { Menu = 6, Parameter = 29 };
        }

        static ParameterID FinalSpeedReference()
        {
            return new ParameterID() { Menu = 3, Parameter = 1 };
        }
        static ParameterID OverSpeedThreshold()
        {
            return new ParameterID() { Menu = 3, Parameter = 8 };
        }
        static ParameterID PresetSelectedIndicator()
        {
            return new ParameterID() { Menu = 1, Parameter = 50 };
        }        
        static ParameterID NegativeReferenceClampEnable()
        {
            return new ParameterID() { Menu = 1, Parameter = 8 };
        }
        static ParameterID BiPolarReferenceEnable()
        {
            return new ParameterID() { Menu = 1, Parameter = 10 };
        }
        static ParameterID EnableSequencerLatching()
        {
            return new ParameterID() { Menu = 6, Parameter = 40 };
        }
        static ParameterID ControlWordOverride()
        {
            return new ParameterID() { Menu = 6, Parameter = 85 };
        }
        static ParameterID ControlWordOverrideEnable()
        {
            return new ParameterID() { Menu = 6, Parameter = 86 };
        }
        /// <summary>
        /// Uses the same menu 1 parameter 48 as PresetSelectorTimerReset; the two names address one
        /// parameter.
        /// </summary>
        static ParameterID PresetSelectedTimerReset()
        {
            return new ParameterID() { Menu = 1, Parameter = 48 };
        }
        static ParameterID AMCEnable()
        {
            return new ParameterID() { Menu = 31, Parameter = 1 };
        }
        static ParameterID SMCEnable()
        {
            return new ParameterID() { Menu = 13, Parameter = 10 };
        }
        static ParameterID PresetSelector()
        {
            return new ParameterID() { Menu = 1, Parameter = 15 };
        }
        static ParameterID MaximumReferenceClamp()
        {
            return new ParameterID() { Menu = 1, Parameter = 6 };
        }
        static ParameterID MinimumReferenceClamp()
        {
            return new ParameterID() { Menu = 1, Parameter = 7 };
        }
        static ParameterID ReferenceSelector()
        {
            return new ParameterID() { Menu = 1, Parameter = 14 };
        }
        static ParameterID PresetSelectorTimerReset()
        {
            return new ParameterID() { Menu = 1, Parameter = 48 };
        }
        static ParameterID PresetSelectorTime()
        {
            return new ParameterID() { Menu = 1, Parameter = 16 };
        }
        static ParameterID PreciosionReferenceCoarse()
        {
            return new ParameterID() { Menu = 1, Parameter = 18 };
        }
        static ParameterID PreciosionReferenceFine()
        {
            return new ParameterID() { Menu = 1, Parameter = 19 };
        }
        static ParameterID PresetReference1()
        {
            return new ParameterID() { Menu = 1, Parameter = 21 };
        }
        static ParameterID PresetReference2()
        {
            return new ParameterID() { Menu = 1, Parameter = 22 };
        }
        static ParameterID PresetReference3()
        {
            return new ParameterID() { Menu = 1, Parameter = 23 };
        }
        static ParameterID SRampEnable()
        {
            return new ParameterID() { Menu = 2, Parameter = 6 };
        }
        static ParameterID RampMode()
        {
            return new ParameterID() { Menu = 2, Parameter = 4 };
        }
        static ParameterID RampRateUnits()
        {
            return new ParameterID() { Menu = 2, Parameter = 39 };
        }
        static ParameterID SRampModePercentage()
        {
            return new ParameterID() { Menu = 2, Parameter = 40 };
        }
        static ParameterID SRampMode()
        {
            return new ParameterID() { Menu = 2, Parameter = 41 };
        }
        static ParameterID AccelerationRateSelector()
        {
            return new ParameterID() { Menu = 2, Parameter = 10 };
        }
        static ParameterID AccelRate1()
        {
            return new ParameterID() { Menu = 2, Parameter = 11 };
        }
        static ParameterID DecelerationRateSelector()
        {
            return new ParameterID() { Menu = 2, Parameter = 20 };
        }
        static ParameterID DecelRate1()
        {
            return new ParameterID() { Menu = 2, Parameter = 21 };
        }
        static ParameterID Watchdog()
        {
            return new ParameterID() { Menu = 97, Parameter = 35 };
        }

        /// <summary>
        /// Overloads that take a value build the write entry. Integer overloads pass the value
        /// through unchanged, and ControlWordOverride, ControlWordOverrideEnable and SRampEnable
        /// fill Menu and Parameter directly with the same numbers as their id helpers.
        /// </summary>
        static ParameterIDAndValue Watchdog(int value)
        {
            return new ParameterIDAndValue() { ParameterID = Watchdog(), Value = value };
        }
        static ParameterIDAndValue OverSpeedThreshold(int value)
        {
            return new ParameterIDAndValue() { ParameterID = OverSpeedThreshold(), Value = value };
        }
        static ParameterIDAndValue AMCEnable(int value)
        {
            return new ParameterIDAndValue() { ParameterID = AMCEnable(), Value = value };
        }
        static ParameterIDAndValue SMCEnable(int value)
        {
            return new ParameterIDAndValue() { ParameterID = SMCEnable(), Value = value };
        }
        static ParameterIDAndValue NegativeReferenceClampEnable(int value)
        {
            return new ParameterIDAndValue() { ParameterID = NegativeReferenceClampEnable(), Value = value };
        }
        static ParameterIDAndValue BiPolarReferenceEnable(int value)
        {
            return new ParameterIDAndValue() { ParameterID = BiPolarReferenceEnable(), Value = value };
        }
        static ParameterIDAndValue EnableSequencerLatching(int value)
        {
            return new ParameterIDAndValue() { ParameterID = EnableSequencerLatching(), Value = value };
        }
        static ParameterIDAndValue ControlWordOverride(int value)
        {
            return new ParameterIDAndValue() { Menu = 6, Parameter = 85, Value = value };
        }
        static ParameterIDAndValue ControlWordOverrideEnable(int value)
        {
            return new ParameterIDAndValue() { Menu = 6, Parameter = 86, Value = value };
        }

        static ParameterIDAndValue PresetSelector(int value)
        {
            return new ParameterIDAndValue() { ParameterID = PresetSelector(), Value = value };
        }
        static ParameterIDAndValue ReferenceSelector(int value)
        {
            return new ParameterIDAndValue() { ParameterID = ReferenceSelector(), Value = value };
        }
        static ParameterIDAndValue PresetSelectorTimerReset(int value)
        {
            return new ParameterIDAndValue() { ParameterID = PresetSelectorTimerReset(), Value = value };
        }
        /// <summary>
        /// Times and references are scaled to tenths with DPos 1, and the int cast truncates toward
        /// zero, so 3.8 becomes 38 and -450 becomes -4500.
        /// </summary>
        static ParameterIDAndValue PresetSelectorTime(double value)
        {
            return new ParameterIDAndValue() { ParameterID = PresetSelectorTime(), Value = (int)(value * 10), DPos = 1 };
        }
        static ParameterIDAndValue PresetReference1(double value)
        {
            return new ParameterIDAndValue() { ParameterID = PresetReference1(), Value = (int)(value * 10), DPos = 1 };
        }
        static ParameterIDAndValue PresetReference2(double value)
        {
            return new ParameterIDAndValue() { ParameterID = PresetReference2(), Value = (int)(value * 10), DPos = 1 };
        }
        static ParameterIDAndValue PresetReference3(double value)
        {
            return new ParameterIDAndValue() { ParameterID = PresetReference3(), Value = (int)(value * 10), DPos = 1 };
        }
        static ParameterIDAndValue SRampEnable(int value)
        {
            return new ParameterIDAndValue() { Menu = 2, Parameter = 6, Value = value };
        }
        static ParameterIDAndValue RampMode(int value)
        {
            return new ParameterIDAndValue() { ParameterID = RampMode(), Value = value };
        }
        static ParameterIDAndValue RampRateUnits(int value)
        {
            return new ParameterIDAndValue() { ParameterID = RampRateUnits(), Value = value };
        }
        static ParameterIDAndValue SRampModePercentage(double value)
        {
            return new ParameterIDAndValue() { ParameterID = SRampModePercentage(), Value = (int)(value * 10), DPos = 1 };
        }
        static ParameterIDAndValue SRampMode(int value)
        {
            return new ParameterIDAndValue() { ParameterID = SRampMode(), Value = value };
        }
        static ParameterIDAndValue AccelerationRateSelector(int value)
        {
            return new ParameterIDAndValue() { ParameterID = AccelerationRateSelector(), Value = value };
        }
        /// <summary>
        /// Ramp times go out in thousandths with DPos 3, so the default 0.2 becomes 200.
        /// </summary>
        static ParameterIDAndValue AccelRate1(double value)
        {
            return new ParameterIDAndValue() { ParameterID = AccelRate1(), Value = (int)(value * 1000), DPos = 3 };
        }
        static ParameterIDAndValue DecelerationRateSelector(int value)
        {
            return new ParameterIDAndValue() { ParameterID = DecelerationRateSelector(), Value = value };
        }
        static ParameterIDAndValue DecelRate1(double value)
        {
            return new ParameterIDAndValue() { ParameterID = DecelRate1(), Value = (int)(value * 1000), DPos = 3 };
        }
        /// <summary>
        /// The 27 entries that Cache reads when control is taken and UnCache writes back on
        /// release, with menu 1 parameter 48 listed twice under two names. The entry order is the
        /// only link to _cachedParameterValues, so the two lists must stay aligned index by index.
        /// </summary>
        static List<ParameterID> _cacheParameters = new List<ParameterID>(){
            MaximumReferenceClamp(),
            MinimumReferenceClamp(),
            PresetSelectedTimerReset(),
            AMCEnable(),
            SMCEnable(),
            NegativeReferenceClampEnable(),
            BiPolarReferenceEnable(),
            EnableSequencerLatching(),
            PresetSelector(),
            ReferenceSelector(),
            PresetSelectorTimerReset(),
            PresetSelectorTime(),
            PreciosionReferenceCoarse(),
            PreciosionReferenceFine(),
            PresetReference1(),
            PresetReference2(),
            PresetReference3(),
            SRampEnable(),
            RampMode(),
            RampRateUnits(),
            SRampModePercentage(),
            SRampMode(),
            AccelerationRateSelector(),
            AccelRate1(),
            DecelerationRateSelector(),
            DecelRate1(),
            OverSpeedThreshold()
        };

        List<int> _cachedParameterValues = new List<int>();
        /// <summary>
        /// Reads the list in chunks of at most ten ids: with 27 entries, i and j go 0 and 10, then
        /// 10 and 10, then 20 and 7. A chunk whose read returns null adds nothing, leaving the
        /// saved list shorter than the id list, and UnCache then skips the restore entirely.
        /// </summary>
        private void Cache()
        {
            int i = 0, j = 10;
            _cachedParameterValues.Clear();
            while (i < _cacheParameters.Count)
            {
                if ((i + j) > _cacheParameters.Count) { j = _cacheParameters.Count - i; }
                List<int> values = _drive.ParameterValues(_cacheParameters.GetRange(i, j));
                if (values != null) { _cachedParameterValues.AddRange(values); }
                i += j;
            }

        }
        /// <summary>
        /// Restores only when every id has a saved value, writing them back in the same chunks of
        /// up to ten, with each value paired by index to its id. Values go back as the raw integers
        /// read, without a DPos.
        /// </summary>
        private void UnCache()
        {
            if (_cachedParameterValues.Count == _cacheParameters.Count)
            {
                int i = 0, j = 10;
                while (i < _cacheParameters.Count)
                {
                    if ((i + j) > _cacheParameters.Count) { j = _cacheParameters.Count - i; }
                    List<ParameterIDAndValue> cache = new List<ParameterIDAndValue>();
                    for (int k = 0; k < j; k++)
                    {
                        cache.Add(new ParameterIDAndValue()
                        { 
                            ParameterID = _cacheParameters[i + k], 
                            Value = _cachedParameterValues[i + k] 
                        });
                    }
                    _drive.WriteParameters(cache);
                    i += j;
                }
            }
        }

        /// <summary>
        /// Writes control word 128 with override enable 2, AMC and SMC enables 0 and bipolar
        /// reference enable 1. It is sent once when control is taken, after Cache, so the earlier
        /// values are already saved.
        /// </summary>
        private void EnableControlWordOverride()
        {
            _drive.WriteParameters(
                new List<ParameterIDAndValue>() { ControlWordOverride(128), ControlWordOverrideEnable(2),
                AMCEnable(0), SMCEnable(0), BiPolarReferenceEnable(1) });
        }

        /// <summary>
        /// Writes control word 0x81, used for every stopped, faulted and released state; runs and
        /// jogs use 0x83 through RunForwardControl.
        /// </summary>
        private void StoppedControl()
        {
            _drive.WriteParameters(
                new List<ParameterIDAndValue>() { ControlWordOverride(0x81) });
        }
        /// <summary>
        /// Writes control word 0x83 together with preset timer reset 0. Jogs use it for both
        /// directions, since the direction comes from the sign of preset reference 1.
        /// </summary>
        private void RunForwardControl() { _drive.WriteParameters(new List<ParameterIDAndValue>() { ControlWordOverride(0x83), PresetSelectorTimerReset(0) }); }
        /// <summary>
        /// Sets the preset timer reset to 1 before a profile run; InState later sees it still set
        /// and calls RunForwardControl, which clears it and starts the run.
        /// </summary>
        private void PresetSelectedTimerResetOn()
        {
            _drive.WriteParameters(
                new List<ParameterIDAndValue>() { PresetSelectorTimerReset(1) });
        }

        /// <summary>
        /// Writes the parameters for one state, then records it in CurrentState, which raises
        /// StateChanged, so listeners only hear of a state after its values have been sent. It
        /// clears _configUpdated first because run and jog entries write the present settings.
        /// </summary>
        private void EnterState(T_STATE state)
        {
            _configUpdated = false;
            switch (state)
            {
                // DeadStop is never kept: it writes the same stop values as Stopped, then records
                // Stopped and makes it the target, so the next tick does not enter DeadStop again.
                case T_STATE.DeadStop:
                    {
                        StoppedControl();
                        _drive.WriteParameters(new List<ParameterIDAndValue>(){ReferenceSelector(3), PresetReference1(0), PresetSelector(1), });
                        state = T_STATE.Stopped;
                        _nextState = T_STATE.Stopped;
                    }
                    break;
                case T_STATE.Stopped:
                    {
                        StoppedControl();
                        _drive.WriteParameters(new List<ParameterIDAndValue>(){ReferenceSelector(3), PresetReference1(0), PresetSelector(1), });
                    }
                    break;
                case T_STATE.DriveTripped:
                case T_STATE.DriveDisabled:
                    {
                        StoppedControl();
                        _drive.WriteParameters(new List<ParameterIDAndValue>(){ReferenceSelector(3), PresetReference1(0), PresetSelector(1), });
                    }
                    break;
                // Zeroes preset reference 1 but leaves the control word unchanged; InState then
                // polls the final speed reference until it reads 0.
                case T_STATE.Stopping:
                    {
                        _drive.WriteParameters(new List<ParameterIDAndValue>() { ReferenceSelector(3), PresetReference1(0), PresetSelector(1) });
                    }
                    break;
                // Runs arm the preset timer reset and then write the full profile; InState writes
                // the control word later, once it sees the reset.
                case T_STATE.RunForward:
                    {
                        PresetSelectedTimerResetOn();
                        PrepareProfile(true);
                    }
                    break;
                case T_STATE.RunReverse:
                    {
                        PresetSelectedTimerResetOn();
                        PrepareProfile(false);
                    }
                    break;
                // Jogs write the profile and then the run control word in the same step, with no
                // preset timer involved.
                case T_STATE.JogForward:
                    {
                        PrepareJog(true);
                        RunForwardControl();
                    }
                    break;
                case T_STATE.JogReverse:
                    {
                        PrepareJog(false);
                        RunForwardControl();
                    }
                    break;

                // Release runs in this order: stop control word, watchdog refresh, restore of the
                // saved parameters, override off, watchdog cleared to 0, and finally the timer
                // stopped.
                case T_STATE.NoControl:
                    {
                        StoppedControl();
                        PumpWatchdog();
                        UnCache();
                        DisableControlWordOverride();
                        ClearWatchdog();
                        StopTimer();
                    }
                    break;
            }
            CurrentState = state;
        }

        /// <summary>
        /// Time of the last successful health read. It starts at construction time, so a controller
        /// that takes control long after it was built checks health on its first InState.
        /// </summary>
        DateTime _lastHealthCheck = DateTime.Now;

        /// <summary>
        /// Direction of the leg just finished, taken from the sign of preset reference 1 at each
        /// leg end; used when a settings change rebuilds the profile.
        /// </summary>
        bool _forwardMotion = true;

        private void PumpWatchdog()
        {
           _drive.WriteParameter(Watchdog(WatchdogTimeoutMs));
        }

        private void ClearWatchdog()
        {
            _drive.WriteParameter(Watchdog(0));
        }

        /// <summary>
        /// Acts only on a fresh reading. A trip outranks a disable: driveHealthy 0 and driveEnabled
        /// 0 give DriveTripped. It sets only _nextState; the state itself changes on a later tick.
        /// </summary>
        private bool HealthCheckRequiresStateChange(bool healthChecked, int driveHealthy, int driveEnabled)
        {
            bool requiresChange = false;
            if (healthChecked)
            {
                if (driveHealthy == 0)
                {
                    _nextState = T_STATE.DriveTripped;
                    requiresChange = true;
                }
                else if (driveEnabled == 0)
                {
                    _nextState = T_STATE.DriveDisabled;
                    requiresChange = true;
                }
            }
            return requiresChange;
        }

        /// <summary>
        /// Polls the drive for the current state. It is called on each tick while CurrentState
        /// equals _nextState, and while Stopping. It starts transitions by setting _nextState or,
        /// for Stopping, by calling EnterState directly.
        /// </summary>
        private void InState()
        {
            List<int> values;
            int finalSpeedReference;
            int driveHealthy = 1, driveEnabled = 1;
            bool healthChecked = false;

            // Health is read at most every two seconds. A failed read leaves _lastHealthCheck
            // unchanged, so the read and the watchdog pump repeat on each following call until one
            // succeeds; the watchdog is pumped whether or not the read worked.
            if (CurrentState != T_STATE.NoControl && (_lastHealthCheck.Add(new TimeSpan(0, 0, 2)) < DateTime.Now))
            {
                values = _drive.ParameterValues(new List<ParameterID>(){ DriveHealthy(), DriveEnabled()});
                if (values != null && values.Count == 2)
                {
                    driveHealthy = values[0];
                    driveEnabled = values[1];
                    _lastHealthCheck = DateTime.Now;
                    healthChecked = true;
                }
                PumpWatchdog();
            }

            switch (CurrentState)
            {
                // Faulted states wait for a fresh reading showing the condition has cleared, then
                // ask for Stopped; the tick then routes them through Stopping.
                case T_STATE.DriveTripped:
                    {
                        if (healthChecked && driveHealthy == 1) { _nextState = T_STATE.Stopped; }
                    }
                    break;
                case T_STATE.DriveDisabled:
                    {
                        if (healthChecked && driveEnabled == 1) { _nextState = T_STATE.Stopped; }
                    }
                    break;
                // A fault found here takes priority and ends the call; otherwise Stopped becomes
                // the target.
                case T_STATE.DeadStop:
                    {
                        if (HealthCheckRequiresStateChange(healthChecked, driveHealthy, driveEnabled))
                            return;
                        _nextState = T_STATE.Stopped;
                    }
                    break;
                // While stopped, only faults are checked; the return value is ignored because the
                // call has already set _nextState.
                case T_STATE.Stopped:
                    {
                        HealthCheckRequiresStateChange(healthChecked, driveHealthy, driveEnabled);
                    }
                    break;
                // A fault during Stopping goes straight to Stopped, and the next tick moves from
                // Stopped to the fault state held in _nextState. Without a fault, Stopped is
                // entered once the final speed reference (menu 3, parameter 1) reads exactly 0; a
                // failed read keeps polling.
                case T_STATE.Stopping:
                    {
                        if (HealthCheckRequiresStateChange(healthChecked, driveHealthy, driveEnabled))
                        {
                            EnterState(T_STATE.Stopped);
                            return;
                        }

                        values = _drive.ParameterValues(new List<ParameterID>(){FinalSpeedReference()});
                        if (values != null && values.Count == 1 && values[0] == 0)
                        {
                            EnterState(T_STATE.Stopped);
                        }
                    }
                    break;
                // A fault only sets _nextState; the next tick sees the mismatch and enters
                // Stopping. Otherwise four values are read: timer reset, selected preset, final
                // speed reference and preset reference 1, in that order.
                case T_STATE.RunForward:
                case T_STATE.RunReverse:
                    {
                        if (HealthCheckRequiresStateChange(healthChecked, driveHealthy, driveEnabled))
                        {
                            return;
                        }

                        values = _drive.ParameterValues(new List<ParameterID>(){
                            PresetSelectedTimerReset(), PresetSelectedIndicator(), FinalSpeedReference(), PresetReference1()});
                        // A failed or short read skips this tick.
                        if (values != null && values.Count > 3)
                        {
                            int currentPreset = values[1];
                            finalSpeedReference = values[2];
                            int timerReset = values[0];
                            int ref1 = values[3];

                            // Right after EnterState armed the reset, it is still 1; once preset 1
                            // is selected, RunForwardControl writes the run control word and
                            // clears the reset, and the direction is taken from the state.
                            if (timerReset != 0)
                            {
                                // incomplete timer reset, write again
                                if (currentPreset == 1)
                                {
                                    RunForwardControl();
                                    _forwardMotion = (CurrentState == T_STATE.RunForward);
                                }
                                return;
                            }
                            // A leg has ended when a preset beyond 1 is selected and the final
                            // speed reference has reached 0.
                            if (currentPreset > 1 && finalSpeedReference == 0)
                            {
                                // Timer has finished
                                if (_configUpdated)
                                {
                                    // Changed settings replace the next leg: the profile is
                                    // rewritten with the new values, reversed when BiPolar, and
                                    // the normal leg restart is skipped for this tick.
                                    _configUpdated = false;
                                    bool forward = _forwardMotion;
                                    if (BiPolar) forward = !forward;
                                    PrepareProfile(forward);
                                    return;
                                }
                                // The direction is read back from the sign of reference 1 rather
                                // than from CurrentState, so in BiPolar mode it follows the
                                // alternation.
                                if (ref1 >= 0)
                                {
                                    _forwardMotion = true;
                                }
                                else
                                {
                                    _forwardMotion = false;
                                }
                                // BiPolar flips the sign each leg: a reference 1 reading of 4500
                                // is followed by -450 (sent as -4500), then by 450 again.
                                // Otherwise the sign follows RunForward or RunReverse.
                                if (BiPolar)
                                {
                                    if (ref1 >= 0)
                                        _drive.WriteParameter(PresetReference1(-ProfileSpeedValue));
                                    else
                                        _drive.WriteParameter(PresetReference1(ProfileSpeedValue));
                                }
                                else
                                {
                                    if (CurrentState == T_STATE.RunForward)
                                        _drive.WriteParameter(PresetReference1(ProfileSpeedValue));
                                    else
                                        _drive.WriteParameter(PresetReference1(-ProfileSpeedValue));
                                }
                                // The preset selector drops to 1 and then returns to 9, with the
                                // full leg time from PresetTimerValue rather than the shortened
                                // first-leg time; the watchdog is refreshed in the same write.
                                _drive.WriteParameter(PresetSelector(1));
                                _drive.WriteParameters(new List<ParameterIDAndValue>() { PresetSelectorTime(PresetTimerValue), PresetSelector(9), Watchdog(WatchdogTimeoutMs) });
                                return;
                            }
                        }
                    }
                    break;
                // Jogs run until another state is requested; only faults are checked.
                case T_STATE.JogForward:
                case T_STATE.JogReverse:
                    {
                        if (HealthCheckRequiresStateChange(healthChecked, driveHealthy, driveEnabled))
                        {
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes one step per tick: a NoControl or DeadStop target is entered at once; from
        /// NoControl, the drive is prepared and Stopped is entered; from Stopped, the target is
        /// entered directly; Stopping keeps polling; any other state is first sent to Stopping.
        /// When current and target match, the state is polled instead.
        /// </summary>
        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!_timerInProgress)
            {
                _timerInProgress = true;
                if (_nextState != CurrentState)
                {
                    if (_nextState == T_STATE.NoControl)
                    {
                        EnterState(T_STATE.NoControl);
                    }
                    else if (_nextState == T_STATE.DeadStop)
                    {
                        EnterState(T_STATE.DeadStop);
                    }
                    else if (CurrentState == T_STATE.NoControl)
                    {
                        // Cache runs before any write below, so the saved values predate this
                        // controller's changes; sequencer latching and negative reference clamp
                        // are then set to 0 before the override is switched on.
                        Cache();

                        _drive.WriteParameter(EnableSequencerLatching(0));
                        _drive.WriteParameter(NegativeReferenceClampEnable(0));
                        EnableControlWordOverride();
                        EnterState(T_STATE.Stopped);
                    }
                    else
                    {
                        // Example: a change from RunForward to JogReverse enters Stopping on one
                        // tick, polls until the speed reads 0 and enters Stopped, then enters
                        // JogReverse on the next tick.
                        switch (CurrentState)
                        {
                            case T_STATE.Stopped:
                                EnterState(_nextState);
                                break;
                            case T_STATE.Stopping:
                                InState();
                                break;
                            default:
                                EnterState(T_STATE.Stopping);
                                break;
                        }
                    }
                }
                else
                {
                    InState();
                }
                _timerInProgress = false;
            }
        }
        /// <summary>
        /// Length of each leg: CycleTime, halved when BiPolar, so the default 4 gives 4, or 2 when
        /// BiPolar.
        /// </summary>
        double PresetTimerValue
        {
            get
            {
                double value = CycleTime;
                if (BiPolar)
                    value /= 2;
                return value;
            }
        }
        /// <summary>
        /// The first leg is shortened by DecelTime: with the defaults, 4 - 0.2 = 3.8, sent as 38;
        /// when BiPolar, it is 1.8.
        /// </summary>
        double FirstPresetTimerValue
        {
            get { return PresetTimerValue - DecelTime; }
        }
        private void PrepareProfile(bool forward)
        {
            if (Linear)
                PrepareLinearProfile(forward);
            else
                PrepareSrampProfile(forward);
        }


        /// <summary>
        /// Multiplies by ten once per precision step: 900 with precision 1 gives 9000, and with
        /// precision 2 gives 90000; a precision of zero or less leaves the value unchanged.
        /// </summary>
        private int AdjustForPrecision(int value, int precision)
        {
            while (precision > 0)
            {
                precision--;
                value *= 10;
            }
            return value;
        }

        /// <summary>
        /// Computes twice the larger of the profile and jog speeds, scaled for the parameter's
        /// precision and capped at its maximum.
        /// </summary>
        private int GetOverSpeedLimit()
        {
            int maximumAllowed = MaximumOverSpeedValueAllowed(out int precision);
            double speed = ProfileSpeedValue;
            if (JogSpeedValue > speed) { speed = JogSpeedValue; }
            // The int cast applies before the doubling, so 450.7 gives 900; the defaults 450 and
            // 250 also give 900.
            int value = (int)speed * 2;

            // adjust for precision
            value = AdjustForPrecision(value, precision);
            // Capped at the maximum reported for the device parameter; with no device, the cap is
            // 0.
            if (value > maximumAllowed) { value = maximumAllowed; }

            return value;
        }

        /// <summary>
        /// Writes the clamp, presets and timer first, then the ramp, with S-ramp off and both rates
        /// on rate selector 1. Preset 9 with the first-leg time starts the timed sequence, and
        /// references 2 and 3 are zeroed.
        /// </summary>
        private void PrepareLinearProfile(bool forward)
        {
            // Sets menu 1 parameter 6, the maximum reference clamp, to the speed in tenths (450
            // becomes 4500); it is among the saved parameters, so release restores it.
            _drive.WriteParameter(1, 6, (int)(ProfileSpeedValue * 10), 1);
            _drive.WriteParameters(new List<ParameterIDAndValue>(){
            OverSpeedThreshold(GetOverSpeedLimit()),
            ReferenceSelector(3), 
            PresetSelector(9), 
            PresetSelectorTime(FirstPresetTimerValue), 
            PresetReference1(forward? ProfileSpeedValue : -ProfileSpeedValue),
            PresetReference2(0), 
            PresetReference3(0), 
            Watchdog(WatchdogTimeoutMs)});

            _drive.WriteParameters(new List<ParameterIDAndValue>(){
            SRampEnable(0), 
            RampRateUnits(1), 
            AccelerationRateSelector(1),
            AccelRate1(AccelTime), 
            DecelerationRateSelector(1),
            DecelRate1(DecelTime)});

        }
        /// <summary>
        /// Makes the same first write as the linear profile; the second write enables S-ramp with
        /// ramp mode 0, S-ramp mode 1 and the S-ramp percentage in tenths, so 5 becomes 50.
        /// </summary>
        private void PrepareSrampProfile(bool forward)
        {
            _drive.WriteParameter(1, 6, (int)(ProfileSpeedValue * 10), 1);
            // Controls basics
            _drive.WriteParameters(new List<ParameterIDAndValue>(){
                OverSpeedThreshold(GetOverSpeedLimit()),
                ReferenceSelector(3), 
                PresetSelector(9), 
                PresetSelectorTime(FirstPresetTimerValue), 
                PresetReference1(forward? ProfileSpeedValue : -ProfileSpeedValue),
                PresetReference2(0), 
                PresetReference3(0), 
                Watchdog(WatchdogTimeoutMs)});
            // S ramp controls
            _drive.WriteParameters(new List<ParameterIDAndValue>(){
                SRampEnable(1), 
                RampMode(0), 
                RampRateUnits(1),
                SRampModePercentage(SrampPercent),
                SRampMode(1), 
                AccelerationRateSelector(1), 
                AccelRate1(AccelTime), 
                DecelerationRateSelector(1),
                DecelRate1(DecelTime)});
        }

        /// <summary>
        /// Makes the same linear or S-ramp choice as PrepareProfile, but uses JogSpeedValue and
        /// preset 1, with no timer.
        /// </summary>
        private void PrepareJog(bool forward)
        {
            if (Linear)
                PrepareLinearJog(forward);
            else
                PrepareSrampJog(forward);
        }

        /// <summary>
        /// Sets the clamp and reference from the jog speed; S-ramp is switched off in the first
        /// write, and the ramp rates follow in the second.
        /// </summary>
        private void PrepareLinearJog(bool forward)
        {
            _drive.WriteParameter(1, 6, (int)(JogSpeedValue * 10), 1);
            _drive.WriteParameters(new List<ParameterIDAndValue>(){
                    OverSpeedThreshold(GetOverSpeedLimit()),
                    ReferenceSelector(3), 
                    PresetSelector(1), 
                    PresetReference1(forward? JogSpeedValue : -JogSpeedValue),
                    SRampEnable(0), 
                    Watchdog(WatchdogTimeoutMs)});

            _drive.WriteParameters(new List<ParameterIDAndValue>(){
                AccelerationRateSelector(1), 
                AccelRate1(AccelTime),
                DecelerationRateSelector(1),
                DecelRate1(DecelTime)});
        }

        /// <summary>
        /// Writes SRampMode as 0 in the first batch and as 1 in the second, together with the
        /// S-ramp percentage and the rates.
        /// </summary>
        private void PrepareSrampJog(bool forward)
        {
            _drive.WriteParameter(1, 6, (int)(JogSpeedValue * 10), 1);
            // Controls basics
            _drive.WriteParameters(new List<ParameterIDAndValue>(){
                    OverSpeedThreshold(GetOverSpeedLimit()),
                    ReferenceSelector(3), 
                    PresetSelector(1), 
                    PresetReference1(forward? JogSpeedValue : -JogSpeedValue),
                    SRampEnable(1), 
                    SRampMode(0),
                    Watchdog(WatchdogTimeoutMs)});
            // S ramp controls
            _drive.WriteParameters(new List<ParameterIDAndValue>(){
                RampRateUnits(1),
                SRampModePercentage(SrampPercent),
                SRampMode(1), 
                AccelerationRateSelector(1), 
                AccelRate1(AccelTime),
                DecelerationRateSelector(1),
                DecelRate1(DecelTime)});
        }
    }
}
