/*
 * Provides the shared parameter access for drive proxies. Drive-specific operations are abstract,
 * and each subclass maps them onto menu and parameter numbers, then calls the WriteParameter and
 * ReadParameter helpers here. Every helper first checks DeviceMatchesExpectation, so a proxy built
 * for the wrong device gets false, an error status or null and never reaches it. Slot-aware reads
 * go through Parameter, which resolves either the base device or the device fitted in a numbered
 * slot. SetBit lets subclasses pack control words.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Parameters;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;
using System.Collections.Generic;

namespace FenveZa.Setup.Services.Devices.Proxies
{
    public abstract class DriveProxyBase : IDriveProxy, IProxy
    {
        /// <summary>
        /// Gate checked by WriteParameter, both ReadParameter overloads and Parameter; when it is
        /// false they return false, an error status or null without reaching the device.
        /// </summary>
        public abstract bool DeviceMatchesExpectation
        {
            get;
        }

        /// <summary>
        /// Device that every helper reads and writes; set by the device constructor, or by a
        /// derived class through the protected setter.
        /// </summary>
        public IDevice BaseDevice
        {
            get;
            protected set;
        }

        /// <summary>
        /// The derived StopUserPrograms methods store the onboard user program enable value here
        /// just before writing zero to it; the setter is public.
        /// </summary>
        public int OnBoardUserProgramState
        {
            get;
            set;
        }

        public abstract bool StopUserPrograms(ref bool ok);

        public abstract bool WriteControlWordOverrideEnable(bool enable, bool disableUserProgramOnEnable);

        public abstract bool WriteUserEnable(bool value);

        public abstract bool WriteRun(bool value);

        public abstract bool WriteReverse(bool value);

        public abstract bool WriteControlWordOverride(bool driveEnable, bool runForward, bool jog, bool runReverse
            , bool forwardReverse, bool run, bool notStop, bool autoManual, bool analoguePresetReference
            , bool jogReverse, bool reset = false, bool watchdog = false);

        public abstract bool WriteControlWord(int value);

        public abstract bool WriteAutotune(int value);

        public abstract bool WriteControlWordEnable(bool enable);

        public abstract PValue ReadDriveHealthy();

        public abstract PValue ReadEnableConditions();

        public abstract PValue ReadStatusWord();

        public abstract PValue ReadDriveStatus();

        public abstract PValue ReadFeedbackMode();

        public abstract PValue ReadDriveEnable();

        public abstract PValue ReadRampMode();

        public abstract PValue ReadOnboardUserProgramEnable();

        public abstract PValue ReadOnboardUserProgramStatus();

        public abstract bool WriteDriveEnable(bool value);

        public abstract bool WriteOnboardUserProgramEnable(int value);

        public abstract bool WriteParameter0(int value);

        public abstract bool Reset();

        public abstract bool WriteMinimalMovementPhasingTestMode(int value);

        public abstract bool ReadSTOStatus();

        public abstract bool STOExists();

        public abstract bool WriteRampMode(int value);

        public abstract bool WriteTestLoad(int value);

        public abstract PValue ReadActive();

        public abstract PValue ReadAtZeroSpeed();

        public abstract PValue ReadTrip0();

        public abstract PValue ReadTrip0Subtrip();

        public abstract PValue ReadAutotuneActive();

        public abstract PValue ReadControlWord();

        public abstract PValue ReadControlWordEnable();

        public abstract PValue ReadControlWordOverrideEnable();

        public abstract PValue ReadRun();

        public abstract PValue ReadSoftwareEnable();

        public abstract IParameter GetDriveState();

        public abstract IParameter GetActiveAlarm();

        public abstract PValue ReadTestLoad();

        /// <summary>
        /// Leaves BaseDevice null, and the helpers below dereference it, so a derived class must
        /// assign it before use.
        /// </summary>
        protected DriveProxyBase()
        {
        }

        protected DriveProxyBase(IDevice device)
        {
            BaseDevice = device;
        }

        /// <summary>
        /// Returns true only when the device matches, the base device has the parameter and
        /// SetValue reports ValueStatus.Ok. Slot devices are reachable only through Parameter.
        /// </summary>
        public virtual bool WriteParameter(int menuNumber, int parameterNumber, PValue value)
        {
            if (DeviceMatchesExpectation)
            {
                var parameter = BaseDevice.Parameter(menuNumber, parameterNumber);

                if (parameter != null)
                {
                    return parameter.SetValue(value) == ValueStatus.Ok;
                }
            }

            return false;
        }

        public virtual PValue ReadParameter(int menuNumber, int parameterNumber)
        {
            // Tells the two failures apart: InvalidParameterId for a mismatched device,
            // ParameterNotFound when the base device lacks the parameter.
            PValue value = new PValue(ValueStatus.InvalidParameterId);

            if (DeviceMatchesExpectation)
            {
                value = BaseDevice.Parameter(menuNumber, parameterNumber)?.GetValue()
                            ?? new PValue(ValueStatus.ParameterNotFound);
            }

            return value;
        }

        /// <summary>
        /// Unlike the two-argument overload, a mismatched device and a missing parameter both give
        /// InvalidParameterId, because Parameter returns null in either case.
        /// </summary>
        public virtual PValue ReadParameter(int slotNumber, int menuNumber, int parameterNumber)
        {
            var value = new PValue(ValueStatus.InvalidParameterId);
            var parameter = Parameter(slotNumber, menuNumber, parameterNumber);

            if (parameter != null)
            {
                value = parameter.GetValue();
            }

            return value;
        }

        /// <summary>
        /// Slot 0 means the base device and any other number means the device in that slot; a
        /// mismatch, an absent slot or an empty slot gives null.
        /// </summary>
        public IParameter Parameter(int slotNumber, int menuNumber, int parameterNumber)
        {
            if (DeviceMatchesExpectation)
            {
                if (slotNumber == 0)
                {
                    return BaseDevice.Parameter(menuNumber, parameterNumber);
                }
                else
                {
                    var slot = BaseDevice.Slot(slotNumber);

                    if (slot?.Device != null)
                    {
                        return slot.Device.Parameter(menuNumber, parameterNumber);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps input order and keeps failed reads as entries with an error status rather than
        /// dropping them, so AllOk can test the result.
        /// </summary>
        public virtual IEnumerable<ParameterNumberAndValue> ReadParameterList(IEnumerable<ParameterNumber> parameters)
        {
            var values = new List<ParameterNumberAndValue>();

            foreach (var parameter in parameters)
            {
                var value = ReadParameter(parameter.Slot, parameter.Menu, parameter.Parameter);
                values.Add(new ParameterNumberAndValue(parameter, value));
            }

            return values;
        }

        /// <summary>
        /// Stops at the first entry whose status is not Ok; an empty sequence yields true.
        /// </summary>
        public virtual bool AllOk(IEnumerable<ParameterNumberAndValue> parameters)
        {
            bool result = true;

            foreach (var parameter in parameters)
            {
                if (!parameter.Value.StatusOk)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        public virtual PValue ReadParameter0()
        {
            return ReadParameter(0, 0);
        }

        /// <summary>
        /// Only the first fitted slot device matching either product code is used, and the menu is
        /// derived from the slot: slot 2 gives menu 16, parameter 33. The write result goes into ok
        /// and is returned; with no match, ok is untouched and false is returned.
        /// </summary>
        public virtual bool SetEtherCATDriveControl(ref bool ok, bool value)
        {
            foreach (var slot in BaseDevice.Slots)
            {
                if (slot.Device != null)
                {
                    if (Products.IsOneOf(slot.Device.Classifier, 65971))
                    {
                        ok = WriteParameter(14 + slot.Number, 33, value);
                        return ok;
                    }
                    else if (Products.IsOneOf(slot.Device.Classifier, 65967))
                    {
                        ok = WriteParameter(14 + slot.Number, 33, value);
                        return ok;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same slot search and menu rule as SetEtherCATDriveControl, but it reads parameter 33 and
        /// returns the inverse, so a false value means true. No match gives false.
        /// </summary>
        public virtual bool ModuleHasDriveControl()
        {
            foreach (var slot in BaseDevice.Slots)
            {
                if (slot.Device != null)
                {
                    if (Products.IsOneOf(slot.Device.Classifier, 65971))
                    {
                        PValue result = ReadParameter(14 + slot.Number, 33);
                        return !result.AsBool;
                    }
                    else if (Products.IsOneOf(slot.Device.Classifier, 65967))
                    {
                        PValue result = ReadParameter(14 + slot.Number, 33);
                        return !result.AsBool;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Skips the DeviceMatchesExpectation check that the parameter helpers apply.
        /// </summary>
        public virtual IMode ReadDriveMode()
        {
            return this.BaseDevice.Mode;
        }

        /// <summary>
        /// Forces one bit on or off and leaves the others as they are. For example, 5 (binary 101)
        /// with bit 1 on gives 7, and with bit 2 off gives 1. C# masks an int shift count to five
        /// bits.
        /// </summary>
        protected static int SetBit(int inValue, int bitNumber, bool on)
        {
            var bitToSet = 1 << bitNumber;
            var outValue = inValue;

            if (on)
            {
                outValue = inValue | bitToSet;
            }
            else
            {
                outValue = inValue & ~bitToSet;
            }

            return outValue;
        }
    }
}
