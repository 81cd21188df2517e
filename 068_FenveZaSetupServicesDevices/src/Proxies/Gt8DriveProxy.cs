/*
 * Maps the drive proxy operations onto menu and parameter numbers, and accepts any device
 * classified in the drives family. Most members are single reads or writes through the base
 * helpers. The control word (6.42) has its own enable (6.43). The override word (6.85) is built
 * bit by bit with SetBit and has its own enable (6.86). StopUserPrograms and the STO checks
 * combine several parameters in a fixed order. Parameter 6.15 backs ReadDriveEnable,
 * ReadSoftwareEnable and WriteDriveEnable, and 2.4 backs both ramp mode methods.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Common.Devices;
using FenveZa.Devices;

namespace FenveZa.Setup.Services.Devices.Proxies
{
    public class Gt8DriveProxy : DriveProxyBase
    {
        public override bool DeviceMatchesExpectation
        {
            get;
        }

        public Gt8DriveProxy(IDevice device) : base(device)
        {
            // A null device or classifier makes the comparison false instead of throwing. Only the
            // family is checked, not the product.
            DeviceMatchesExpectation = device?.Classifier?.Family.Value == DeviceFamily.Drives;
        }

        public override PValue ReadDriveHealthy()
        {
            return ReadParameter(10, 1);
        }

        public override PValue ReadDriveStatus()
        {
            return ReadParameter(10, 101);
        }

        public override PValue ReadEnableConditions()
        {
            return ReadParameter(6, 10);
        }

        public override PValue ReadFeedbackMode()
        {
            return ReadParameter(3, 24);
        }

        public override PValue ReadStatusWord()
        {
            return ReadParameter(10, 40);
        }

        public override bool WriteRun(bool value)
        {
            return WriteParameter(6, 34, value);
        }

        public override bool WriteReverse(bool value)
        {
            return WriteParameter(6, 33, value);
        }

        /// <summary>
        /// The word starts at zero and each flag sets one bit. Bits 0 to 9 follow the parameter
        /// order, reset is bit 13 and watchdog is bit 14, so bits 10 to 12 and 15 upward stay
        /// clear. For example, driveEnable and run alone give 1 + 32 = 33, and adding reset gives
        /// 8225.
        /// </summary>
        public override bool WriteControlWordOverride(bool driveEnable, bool runForward, bool jog, bool runReverse
            , bool forwardReverse, bool run, bool notStop, bool autoManual, bool analoguePresetReference
            , bool jogReverse, bool reset = false, bool watchdog = false)
        {
            var val = 0;
            val = SetBit(val, 0, driveEnable);
            val = SetBit(val, 1, runForward);
            val = SetBit(val, 2, jog);
            val = SetBit(val, 3, runReverse);
            val = SetBit(val, 4, forwardReverse);
            val = SetBit(val, 5, run);
            val = SetBit(val, 6, notStop);
            val = SetBit(val, 7, autoManual);
            val = SetBit(val, 8, analoguePresetReference);
            val = SetBit(val, 9, jogReverse);
            val = SetBit(val, 13, reset);
            val = SetBit(val, 14, watchdog);

            return WriteParameter(6, 85, val);
        }

        /// <summary>
        /// Same sequence as the elevator proxy, using 11.47 for the enable, 11.48 for the status
        /// and 10.33 for reset. It acts only when ok enters true and the enable is nonzero, and
        /// returns true once zero is written. ok ends false if the reset fails or the status is not
        /// 3 afterwards.
        /// </summary>
        public override bool StopUserPrograms(ref bool ok)
        {
            bool result = false;

            if (ok && ReadOnboardUserProgramEnable() != (PValue)decimal.Zero)
            {
                OnBoardUserProgramState = ReadOnboardUserProgramEnable().AsInt;
                ok = WriteOnboardUserProgramEnable(0);
                if (ok)
                {
                    result = true;
                    ok = Reset();
                    if (ok && ReadOnboardUserProgramStatus() != (PValue)3m
                        || !ok)
                    {
                        ok = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes 2 to 6.86 when enabling with disableUserProgramOnEnable set, 1 when enabling
        /// without it, and 0 when disabling.
        /// </summary>
        public override bool WriteControlWordOverrideEnable(bool enable, bool disableUserProgramOnEnable)
        {
            bool result;

            if (enable)
            {
                result = WriteParameter(6, 86, disableUserProgramOnEnable ? 2 : 1);
            }
            else
            {
                result = WriteParameter(6, 86, decimal.Zero);
            }

            return result;
        }

        public override bool WriteControlWord(int value)
        {
            return WriteParameter(6, 42, value);
        }

        /// <summary>
        /// Reports failure without writing anything.
        /// </summary>
        public override bool WriteUserEnable(bool value)
        {
            return false;
        }

        public override bool WriteControlWordEnable(bool enable)
        {
            return WriteParameter(6, 43, enable);
        }

        public override bool WriteAutotune(int value)
        {
            return WriteParameter(5, 12, value);
        }

        public override bool Reset()
        {
            return WriteParameter(10, 33, true);
        }

        public override bool WriteMinimalMovementPhasingTestMode(int value)
        {
            return WriteParameter(5, 13, value);
        }

        /// <summary>
        /// Reads 8.40 only when 8.9 reads true; otherwise reports false.
        /// </summary>
        public override bool ReadSTOStatus()
        {
            if (ReadParameter(8, 9).AsBool)
            {
                return ReadParameter(8, 40).AsBool;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Both 8.9 and 8.40 must read with an Ok status, and 8.40 is not read when 8.9 fails.
        /// </summary>
        public override bool STOExists()
        {
            if (ReadParameter(8, 9).StatusOk)
            {
                return ReadParameter(8, 40).StatusOk;
            }
            else
            {
                return false;
            }
        }

        public override bool WriteRampMode(int value)
        {
            return WriteParameter(2, 4, value);
        }

        public override bool WriteTestLoad(int value)
        {
            return WriteParameter(5, 21, value);
        }

        public override PValue ReadDriveEnable()
        {
            return ReadParameter(6, 15);
        }

        public override PValue ReadOnboardUserProgramEnable()
        {
            return ReadParameter(11, 47);
        }

        public override PValue ReadOnboardUserProgramStatus()
        {
            return ReadParameter(11, 48);
        }

        /// <summary>
        /// Writes decimal 1 or 0 to 6.15, the parameter that ReadDriveEnable and ReadSoftwareEnable
        /// read back.
        /// </summary>
        public override bool WriteDriveEnable(bool value)
        {
            if (value)
            {
                return WriteParameter(6, 15, decimal.One);
            }
            else
            {
                return WriteParameter(6, 15, decimal.Zero);
            }
        }

        public override bool WriteOnboardUserProgramEnable(int value)
        {
            return WriteParameter(11, 47, value);
        }

        public override bool WriteParameter0(int value)
        {
            return WriteParameter(0, 0, value);
        }

        public override PValue ReadActive()
        {
            return ReadParameter(10, 2);
        }

        public override PValue ReadAtZeroSpeed()
        {
            return ReadParameter(10, 3);
        }

        public override PValue ReadTrip0()
        {
            return ReadParameter(10, 20);
        }

        public override PValue ReadRampMode()
        {
            return ReadParameter(2, 4);
        }

        public override PValue ReadTrip0Subtrip()
        {
            return ReadParameter(10, 70);
        }

        public override PValue ReadAutotuneActive()
        {
            return ReadParameter(10, 65);
        }

        public override PValue ReadControlWord()
        {
            return ReadParameter(6, 42);
        }

        public override PValue ReadControlWordEnable()
        {
            return ReadParameter(6, 43);
        }

        public override PValue ReadControlWordOverrideEnable()
        {
            return ReadParameter(6, 86);
        }

        public override PValue ReadRun()
        {
            return ReadParameter(6, 30);
        }

        public override PValue ReadSoftwareEnable()
        {
            return ReadParameter(6, 15);
        }

        /// <summary>
        /// Reads through BaseDevice directly and skips the DeviceMatchesExpectation check.
        /// ReadDriveStatus reads the same 10.101 through that check.
        /// </summary>
        public override IParameter GetDriveState()
        {
            return BaseDevice.Parameter(10, 101);
        }

        /// <summary>
        /// Also bypasses the DeviceMatchesExpectation check by going straight to BaseDevice.
        /// </summary>
        public override IParameter GetActiveAlarm()
        {
            return BaseDevice.Parameter(10, 104);
        }

        public override PValue ReadTestLoad()
        {
            return ReadParameter(5, 21);
        }
    }
}
