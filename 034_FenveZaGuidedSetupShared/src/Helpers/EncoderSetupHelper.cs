/*
 * Answers encoder questions for each drive or option-slot port in guided setup. Port order values
 * are split into slot and port numbers; slot 0 is the drive, read from the cached repository, and
 * other slots are read through per-slot menu repositories. Display names come from the caption
 * list of the motor-control feedback parameter, with a built slot and port label as the fallback.
 * Availability depends on the drive's port count and on the module classifier fitted in each slot,
 * and port 2 selector values are mapped to encoder types through a fixed table.
 */
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Fields;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Functions.EncoderSlot;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public class EncoderSetupHelper : IEncoderSetupHelper
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;

        private readonly ISlotParameterRepositoryFactory _slotParameterRepositoryFactory;

        private readonly IEncoderSetupHelperFunction _function;

        public EncoderSetupHelper(
            ICachedParameterRepository cachedParameterRepository,
            ISlotParameterRepositoryFactory slotParameterRepositoryFactory,
            IEncoderSetupHelperFunction function)
        {
            _cachedParameterRepository = cachedParameterRepository;
            _slotParameterRepositoryFactory = slotParameterRepositoryFactory;
            _function = function;
        }

        /// <summary>
        /// A new dictionary is built on every read. The drive entries use lifted comparison, so a
        /// null drive port gives false. HasSecondInterface is reached only after HasEncoderModule
        /// is true, so the slot's device is never null there.
        /// </summary>
        public Dictionary<EncoderDrivePortOrder, Func<DrivePort?, ISlot?, ISlot?, ISlot?, bool>> IsEncoderAvailable =>
            new()
            {
                { EncoderDrivePortOrder.DriveP1, (d, _, _, _) => d?.DrivePorts > 0 },
                { EncoderDrivePortOrder.DriveP2, (d, _, _, _) => d?.DrivePorts > 1 },
                { EncoderDrivePortOrder.Slot1P1, (_, s1, _, _) => HasEncoderModule(s1) },
                { EncoderDrivePortOrder.Slot1P2, (_, s1, _, _) => HasEncoderModule(s1) && HasSecondInterface(s1) },
                { EncoderDrivePortOrder.Slot2P1, (_, _, s2, _) => HasEncoderModule(s2) },
                { EncoderDrivePortOrder.Slot2P2, (_, _, s2, _) => HasEncoderModule(s2) && HasSecondInterface(s2) },
                { EncoderDrivePortOrder.Slot3P1, (_, _, _, s3) => HasEncoderModule(s3) },
                { EncoderDrivePortOrder.Slot3P2, (_, _, _, s3) => HasEncoderModule(s3) && HasSecondInterface(s3) },
            };

        public Func<string, FenveZa.Parameters.IParameter> ParameterFinderFunction(EncoderDrivePortOrder encoderDrivePortOrder)
        {
            var slotNumber = encoderDrivePortOrder.GetSlotNumber();
            var portNumber = encoderDrivePortOrder.GetPortNumber();

            // Slot number zero is the drive itself, whose parameters come from the cache; a slot
            // port reads through that slot's menu repository, and without one finds nothing.
            if (slotNumber == 0)
            {
                return _cachedParameterRepository.Parameter;
            }

            var repository = _slotParameterRepositoryFactory.MenuRepository(slotNumber, portNumber);
            // A missing repository gives a finder that returns null for every name, so callers
            // always receive a callable function.
            return repository != null ? repository.Parameter : (s => null);
        }

        public string DefaultEncoderName(EncoderDrivePortOrder encoderDrivePortOrder)
        {
            // Builds a label from the slot and port numbers, for example order 4 gives slot 2,
            // port 1 and so "Slot 2 P1".
            string DefaultEncoderName()
            {
                string slotLabel;
                switch (encoderDrivePortOrder.GetSlotNumber())
                {
                    case 0:
                        slotLabel = "Drive";
                        break;
                    case 1:
                        slotLabel = "Slot 1";
                        break;
                    case 2:
                        slotLabel = "Slot 2";
                        break;
                    case 3:
                        slotLabel = "Slot 3";
                        break;
                    default:
                        // Slot numbers above 3 return this text alone, with no port suffix.
                        return "Unknown Slot";
                }

                return $"{slotLabel} P{encoderDrivePortOrder.GetPortNumber()}";
            }

            // Entries that are missing or blank, including the empty strings PortNameMap fills in,
            // fall back to the built label.
            PortNameMap().TryGetValue(encoderDrivePortOrder, out var name);
            return !string.IsNullOrWhiteSpace(name) ? name : DefaultEncoderName();
        }

        public Func<long, bool> IsRequiredEncoderType => _function.IsRequiredEncoderType;

        internal Dictionary<EncoderDrivePortOrder, string?> PortNameMap()
        {
            // Caption values are cast to port orders to become keys, so two captions with the same
            // value make ToDictionary throw.
            var portNames = _cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck)?.MnemonicCaptionList?.ToDictionary(
                x => (EncoderDrivePortOrder)(int)x.Value,
                x =>
                {
                    // Split() breaks on whitespace and a two-word caption has its words swapped,
                    // so "P1 Drive" becomes "Drive P1". Double spaces leave empty entries, so such
                    // a caption keeps its original text.
                    var values = x.Name.Split();
                    return values.Length != 2
                        ? x.Name
                        : $"{values[1]} {values[0]}";
                });

            // Covers every value that GetEnumReferences returns, giving an empty string when the
            // parameter, its caption list or the key is absent.
            return EnumHelper.GetEnumReferences<EncoderDrivePortOrder>().ToDictionary(
                x => x,
                x => portNames != null && portNames.ContainsKey(x) ? portNames[x] : string.Empty);
        }

        public EncoderType EncoderTypeMap(int portNumber, long selectedEncoderValue)
        {
            if (portNumber == 1)
            {
                // Port 1 selector values are cast straight to EncoderType.
                return (EncoderType)(int)selectedEncoderValue;
            }

            if (portNumber == 2)
            {
                // Port 2 uses its own numbering, so values 0 to 6 go through this table.
                switch (selectedEncoderValue)
                {
                    case 0:
                        return EncoderType.None;
                    case 1:
                        return EncoderType.Ab;
                    case 2:
                        return EncoderType.Fd;
                    case 3:
                        return EncoderType.Fr;
                    case 4:
                        return EncoderType.EnDat;
                    case 5:
                        return EncoderType.Ssi;
                    case 6:
                        return EncoderType.BiSs;
                }
            }

            // Any other port number, or a port 2 value outside 0 to 6, gives None.
            return EncoderType.None;
        }

        private bool HasEncoderModule(ISlot? slot)
        {
            if (slot?.Device is null)
            {
                return false;
            }

            // Either of the two classifier ids counts as an encoder module; only the first also
            // has a second interface.
            return slot.Device.Classifier.IsOneOf(65642) ||
                   slot.Device.Classifier.IsOneOf(65641);
        }

        private bool HasSecondInterface(ISlot slot)
        {
            return slot.Device.Classifier.IsOneOf(65642);
        }
    }
}
