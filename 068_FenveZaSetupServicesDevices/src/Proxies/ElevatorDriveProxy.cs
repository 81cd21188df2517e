/*
 * Maps the drive proxy operations onto fixed menu and parameter numbers for elevator drives.
 * Everything goes through the base helpers, so nothing reaches a device whose family or product
 * does not match. The control word at 6.51 is shared: WriteControlWord replaces it,
 * WriteControlWordEnable rewrites bit 13 from a fresh read, and ReadRun and ReadSoftwareEnable
 * decode bits from it. Operations with no mapped parameter return fixed results: some writes
 * report false, others report true without writing, and some reads return constants.
 */
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;
using System.Linq;

namespace FenveZa.Setup.Services.Devices.Proxies
{
    public class ElevatorDriveProxy : DriveProxyBase
    {
        /// <summary>
        /// device must be non-null because its Classifier is read here; a null classifier just
        /// marks the device as not matching.
        /// </summary>
        public ElevatorDriveProxy(IDevice device)
            : base(device)
        {
            if (device.Classifier != null)
            {
                DeviceMatchesExpectation = device.Classifier.Family.Value == DeviceFamily.Drives
                                    && Products.ElevatorDrives.Contains(device.Classifier.Product.Value);
            }
            else
            {
                DeviceMatchesExpectation = false;
            }
        }

        public override bool DeviceMatchesExpectation
        {
            get;
        }

        /// <summary>
        /// Acts only when ok enters true and the program enable (29.1) is nonzero. It saves the
        /// enable value, writes zero and resets the drive. It returns true once the zero write
        /// succeeds. Separately, ok ends false if the reset fails or the program status (29.2) is
        /// then not 3. For example, with the disable and reset succeeding and a status of 2, it
        /// returns true and ok ends false.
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
        /// Reports failure without writing; WriteReverse, WriteControlWordOverride and
        /// WriteDriveEnable do the same.
        /// </summary>
        public override bool WriteControlWordOverrideEnable(bool enable, bool disableUserProgramOnEnable)
        {
            return false;
        }

        public override bool WriteReverse(bool value)
        {
            return false;
        }

        public override bool WriteControlWordOverride(bool driveEnable, bool runForward, bool jog, bool runReverse
            , bool forwardReverse, bool run, bool notStop, bool autoManual, bool analoguePresetReference
            , bool jogReverse, bool reset = false, bool watchdog = false)
        {
            return false;
        }

        public override bool WriteControlWord(int value)
        {
            return WriteParameter(6, 51, value);
        }

        public override bool WriteAutotune(int value)
        {
            return WriteParameter(1, 11, value);
        }

        /// <summary>
        /// Reads the control word and rewrites only bit 13 (8192), so the other bits survive. For
        /// example, 1024 enabled becomes 9216, and 9216 disabled returns to 1024.
        /// </summary>
        public override bool WriteControlWordEnable(bool enable)
        {
            const int BitMask = 8192;
            var parameterValue = ReadControlWord();

            if (enable)
            {
                parameterValue = parameterValue.AsInt | BitMask;
            }
            else
            {
                parameterValue = parameterValue.AsInt & ~BitMask;
            }

            return WriteParameter(6, 51, parameterValue);
        }

        public override PValue ReadControlWord()
        {
            return ReadParameter(6, 51);
        }

        /// <summary>
        /// No parameter is mapped, so this returns a PValue built from null;
        /// ReadControlWordOverrideEnable does the same.
        /// </summary>
        public override PValue ReadControlWordEnable()
        {
            return new PValue(null);
        }

        public override PValue ReadControlWordOverrideEnable()
        {
            return new PValue(null);
        }

        /// <summary>
        /// True when exactly one of bit 1024 and bit 2048 is set: 1024 gives true, while 3072 or 0
        /// gives false.
        /// </summary>
        public override PValue ReadRun()
        {
            PValue controlWord = ReadParameter(6, 51);
            int runForward = (int)controlWord.Value & 1024;
            int runReverse = (int)controlWord.Value & 2048;

            return new PValue((runForward != 0) ^ (runReverse != 0));
        }

        /// <summary>
        /// Decodes the same bit 13 that WriteControlWordEnable sets.
        /// </summary>
        public override PValue ReadSoftwareEnable()
        {
            return new PValue(((int)ReadParameter(6, 51).Value & 8192) != 0);
        }

        public override bool ReadSTOStatus()
        {
            return ReadParameter(5, 10).AsBool;
        }

        /// <summary>
        /// Treats 5.10 as present when reading it returns an Ok status; ReadSTOStatus uses that
        /// parameter's value.
        /// </summary>
        public override bool STOExists()
        {
            return ReadParameter(5, 10).StatusOk;
        }

        /// <summary>
        /// Reports success without writing; WriteMinimalMovementPhasingTestMode, WriteUserEnable
        /// and WriteRun do the same.
        /// </summary>
        public override bool WriteRampMode(int value)
        {
            return true;
        }

        public override bool WriteTestLoad(int value)
        {
            return WriteParameter(1, 49, value);
        }

        public override PValue ReadActive()
        {
            return ReadParameter(11, 6);
        }

        public override PValue ReadAtZeroSpeed()
        {
            return ReadParameter(11, 8);
        }

        public override PValue ReadTrip0()
        {
            return ReadParameter(11, 29);
        }

        public override PValue ReadTrip0Subtrip()
        {
            return ReadParameter(11, 61);
        }

        public override PValue ReadAutotuneActive()
        {
            return ReadParameter(11, 25);
        }

        /// <summary>
        /// Goes straight to BaseDevice and skips the DeviceMatchesExpectation check.
        /// ReadDriveStatus reads the same 11.1 through that check.
        /// </summary>
        public override IParameter GetDriveState()
        {
            return BaseDevice.Parameter(11, 1);
        }

        public override IParameter GetActiveAlarm()
        {
            return BaseDevice.Parameter(11, 24);
        }

        public override PValue ReadTestLoad()
        {
            return ReadParameter(1, 49);
        }

        public override PValue ReadOnboardUserProgramEnable()
        {
            return ReadParameter(29, 1);
        }

        public override PValue ReadDriveHealthy()
        {
            return ReadParameter(11, 5);
        }

        public override PValue ReadEnableConditions()
        {
            return ReadParameter(9, 69);
        }

        public override PValue ReadStatusWord()
        {
            return ReadParameter(11, 74);
        }

        public override PValue ReadDriveStatus()
        {
            return ReadParameter(11, 1);
        }

        /// <summary>
        /// Returns a constant false converted to PValue instead of a device value; ReadDriveEnable
        /// and ReadRampMode do the same.
        /// </summary>
        public override PValue ReadFeedbackMode()
        {
            return false;
        }

        public override PValue ReadDriveEnable()
        {
            return false;
        }

        public override PValue ReadRampMode()
        {
            return false;
        }

        public override PValue ReadOnboardUserProgramStatus()
        {
            return ReadParameter(29, 2);
        }

        public override bool WriteDriveEnable(bool value)
        {
            return false;
        }

        public override bool WriteOnboardUserProgramEnable(int value)
        {
            return WriteParameter(29, 1, value);
        }

        public override bool WriteParameter0(int value)
        {
            return WriteParameter(0, 0, value);
        }

        /// <summary>
        /// Writes true to 11.40; StopUserPrograms calls this before checking the program status.
        /// </summary>
        public override bool Reset()
        {
            return WriteParameter(11, 40, true);
        }

        public override bool WriteMinimalMovementPhasingTestMode(int value)
        {
            return true;
        }

        public override bool WriteUserEnable(bool value)
        {
            return true;
        }

        public override bool WriteRun(bool value)
        {
            return true;
        }
    }
}
