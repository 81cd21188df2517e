/*
 * Answers questions about encoder feedback ports on the drive and its three option slots. These
 * are: which port positions exist, what each is called, where its parameters are looked up, and
 * how a selected encoder value maps to an encoder type. Drive ports depend on the drive's port
 * count. Slot ports depend on whether the slot's device classifier matches a single- or
 * dual-interface feedback module id. Port names come from the captions of the motor-control
 * feedback parameter in the cached repository, with a generated label as fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Functions.EncoderSlot;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Factories.Repositories;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace RENLEZA.Aoi.Helpers
{
    public class EncoderSetupHelper : IEncoderSetupHelper
    {
        /// <summary>
        /// Classifier ids tested by HasEncoderModule and HasSecondInterface. Only the dual id
        /// enables a slot's P2 position.
        /// </summary>
        private const int SingleInterfaceFeedbackModuleId = 65641;
        private const int DualInterfaceFeedbackModuleId = 65642;

        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly ISlotParameterRepositoryFactory _slotParameterRepositoryFactory;
        private readonly IEncoderSetupHelperFunction _function;

        public EncoderSetupHelper(
                                    ICachedParameterRepository cachedParameterRepository,
                                    ISlotParameterRepositoryFactory slotParameterRepositoryFactory,
                                    IEncoderSetupHelperFunction function
                                )
        {
            _cachedParameterRepository = cachedParameterRepository;
            _slotParameterRepositoryFactory = slotParameterRepositoryFactory;
            _function = function;
        }

        /// <summary>
        /// Each read builds a fresh map from port position to a predicate over (drive port, slot 1,
        /// slot 2, slot 3). Drive positions need DrivePorts above 0 or 1, and a null drive port
        /// yields false because the lifted comparison with null is false. For example, DrivePorts =
        /// 1 makes DriveP1 true and DriveP2 false. Slot P2 relies on &amp;&amp; short-circuiting so
        /// that HasSecondInterface only runs once a module is known to be present.
        /// </summary>
        public Dictionary<EncoderDrivePortOrder, Func<DrivePort, ISlot, ISlot, ISlot, bool>>
        IsEncoderAvailable => new Dictionary
        <
            EncoderDrivePortOrder,
            Func<DrivePort, ISlot, ISlot, ISlot, bool>
        >
        {
            {
                EncoderDrivePortOrder.DriveP1,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) => d?.DrivePorts > 0
            },
            {
                EncoderDrivePortOrder.DriveP2,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) => d?.DrivePorts > 1
            },
            {
                EncoderDrivePortOrder.Slot1P1,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) => HasEncoderModule(s1)
            },
            {
                EncoderDrivePortOrder.Slot1P2,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) =>
                    HasEncoderModule(s1) && HasSecondInterface(s1)
            },
            {
                EncoderDrivePortOrder.Slot2P1,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) => HasEncoderModule(s2)
            },
            {
                EncoderDrivePortOrder.Slot2P2,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) =>
                    HasEncoderModule(s2) && HasSecondInterface(s2)
            },
            {
                EncoderDrivePortOrder.Slot3P1,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) => HasEncoderModule(s3)
            },
            {
                EncoderDrivePortOrder.Slot3P2,
                (DrivePort d, ISlot s1, ISlot s2, ISlot s3) =>
                    HasEncoderModule(s3) && HasSecondInterface(s3)
            }
        };

        /// <summary>
        /// Returns a name-to-parameter lookup for the given port. Slot 0, which DefaultEncoderName
        /// labels "Drive", uses the cached repository. Other slots use that slot/port's menu
        /// repository. If the factory returns no repository, the lookup returns null for every
        /// name, so callers get null parameters rather than a null function.
        /// </summary>
        public Func<string, IParameter>
        ParameterFinderFunction(EncoderDrivePortOrder encoderDrivePortOrder)
        {
            var slotNumber = encoderDrivePortOrder.GetSlotNumber();
            var portNumber = encoderDrivePortOrder.GetPortNumber();

            // Only invoked when slotNumber is nonzero, because the conditional below evaluates one
            // branch only.
            Func<string, IParameter> GetSlotMappingDriveMenuParameterFunction()
            {
                var repository = _slotParameterRepositoryFactory.MenuRepository(
                                                                        slotNumber, portNumber);
                if (repository != null)
                {
                    return repository.Parameter;
                }

                return s => null;
            }

            return slotNumber == 0
                ? _cachedParameterRepository.Parameter
                : GetSlotMappingDriveMenuParameterFunction();
        }

        /// <summary>
        /// A non-blank caption from PortNameMap wins. Otherwise a label is built from the slot and
        /// port numbers; for example, slot 2 and port 2 give "Slot 2 P2". A slot number above 3
        /// yields "Unknown Slot" with no port.
        /// </summary>
        public string DefaultEncoderName(EncoderDrivePortOrder encoderDrivePortOrder)
        {
            string DefaultEncoderName()
            {
                string slot;
                switch (encoderDrivePortOrder.GetSlotNumber())
                {
                    case 0:
                        slot = "Drive";
                        break;
                    case 1:
                        slot = "Slot 1";
                        break;
                    case 2:
                        slot = "Slot 2";
                        break;
                    case 3:
                        slot = "Slot 3";
                        break;
                    default:
                        return "Unknown Slot";
                }

                return $"{slot} P{encoderDrivePortOrder.GetPortNumber()}";
            }


            // customName stays null if the key is missing, and PortNameMap stores an empty string
            // for uncaptioned ports. IsNullOrWhiteSpace sends both to the default name.
            PortNameMap().TryGetValue(encoderDrivePortOrder, out string customName);
            return !String.IsNullOrWhiteSpace(customName) ? customName : DefaultEncoderName();
        }


        /// <summary>
        /// Forwarded unchanged from the injected function object.
        /// </summary>
        public Func<long, bool>
        IsRequiredEncoderType => _function.IsRequiredEncoderType;

        internal Dictionary<EncoderDrivePortOrder, string> PortNameMap()
        {
            // Caption entries are keyed by casting each caption's numeric Value to the enum. If
            // two captions share a value, ToDictionary throws ArgumentException. A missing
            // parameter or caption list leaves portNames null.
            var portNames =
                _cachedParameterRepository.Parameter(
                                                        MotorControlFeedbackField.MotorControlFbck)
                    ?.MnemonicCaptionList
                  ?.ToDictionary(
                                    x => (EncoderDrivePortOrder) x.Value,
                                    x =>
                                    {
                                        // Split() with no arguments splits on whitespace. Two-word
                                        // captions have their words swapped, so "A B" becomes "B
                                        // A", and any other word count is kept as is.
                                        var captionPair = x.Name.Split();
                                        return captionPair.Length == 2
                                                ? captionPair[1] + ' ' + captionPair[0]
                                                : x.Name;
                                    }
                        );

            // Every enum member gets an entry, with an empty string where no caption exists, so
            // lookups by any member succeed.
            return EnumHelper.GetEnumReferences<EncoderDrivePortOrder>()
               .ToDictionary(x => x,
                             x => portNames != null && portNames.ContainsKey(x)
                                        ? portNames[x]
                                        : string.Empty);
        }

        /// <summary>
        /// Port 1 casts the raw value straight to EncoderType, so it relies on the enum's own
        /// numbering. Port 2 uses an explicit 0–6 table; for example, value 4 gives EnDat. Any
        /// other port, or a port 2 value outside the table, gives None.
        /// </summary>
        public EncoderType
        EncoderTypeMap(int portNumber, long selectedEncoderValue)
        {
            if (portNumber == 1)
            {
                return (EncoderType) selectedEncoderValue;
            }

            if (portNumber == 2)
            {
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

            return EncoderType.None;
        }

        /// <summary>
        /// Returns false for a null slot or a slot with no device.
        /// </summary>
        private bool HasEncoderModule(ISlot slot)
        {
            return slot?.Device != null
                    && (slot.Device.Classifier.IsOneOf(DualInterfaceFeedbackModuleId)
                        || slot.Device.Classifier.IsOneOf(SingleInterfaceFeedbackModuleId));
        }

        /// <summary>
        /// Dereferences slot.Device without checks, so it may only be called after HasEncoderModule
        /// has returned true for the same slot.
        /// </summary>
        private bool HasSecondInterface(ISlot slot)
        {
            return slot.Device.Classifier.IsOneOf(DualInterfaceFeedbackModuleId);
        }
    }
}
