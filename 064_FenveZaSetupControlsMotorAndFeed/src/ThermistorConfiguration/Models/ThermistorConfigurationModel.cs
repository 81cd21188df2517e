/*
 * Builds the list of thermistor inputs that a device actually exposes and picks a default among
 * them. The constructor stores the device and then adds candidates in a fixed order: one P1 input
 * per slot, analogue inputs 1 to 3, then digital input 5. Each candidate passes through
 * ValidateAndAddInterface, which silently drops it unless all four core parameters exist and are
 * visible. The shared Interfaces list keeps that insertion order, so the selection methods, which
 * take the first match, depend on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.Extensions;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.Models.Parameters;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models
{
    public class ThermistorConfigurationModel
    {
        public IDevice Device { get; set; }
        public IList<ThermistorInterfaceModel> Interfaces { get; } = new List<ThermistorInterfaceModel>();

        /// <summary>
        /// Each constant is the fault-detection value meaning "off" for its input kind; it becomes
        /// the interface's disabledValue, and IsEnabled compares against it.
        /// </summary>
        private const int P1FaultDetectionNone = 0;
        private const int AnalogInputModeNone  = 6;
        private const int DigitalInputModeNone = 0;

        public ThermistorConfigurationModel(IDevice device)
        {
            Device = device;

            // The order of these three calls fixes the list order, so a P1 input, when present, is
            // what FirstOrDefault returns in the default branch.
            AddP1Interfaces();
            AddAnalogInterfaces();
            AddDigitalInterface5();
        }

        /// <summary>
        /// For closed- and open-loop modes the first analogue input wins, with the first input of
        /// any kind as fallback. Other modes take the first input outright, and an empty list gives
        /// null.
        /// </summary>
        public ThermistorInterfaceModel SelectDefaultInterface(DriveModes mode)
        {
            switch (mode)
            {
                case DriveModes.ClosedLoop:
                case DriveModes.OpenLoop:
                    return Interfaces.FirstOrDefault(p => p.Type == ThermistorInterfaceType.Analog) ?? Interfaces.FirstOrDefault();

                default:
                    return Interfaces.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the first interface of the type, or null; with several P1 slots or analogue
        /// inputs, only the earliest added is reachable here.
        /// </summary>
        public ThermistorInterfaceModel SelectInterfaceFromType(ThermistorInterfaceType type)
        {
            return Interfaces?.FirstOrDefault(t => t.Type == type);
        }

        /// <summary>
        /// The projection is lazy and repeats a type once per interface of that type, e.g. three
        /// Analog entries when all analogue inputs are valid.
        /// </summary>
        public IEnumerable<ThermistorInterfaceType> AvailableInterfaceTypes => Interfaces?.Select(intf => intf.Type);

        /// <summary>
        /// Gives the inclusive range of fault-detection values left selectable: 0 to 3 for a
        /// Commander drive, otherwise 6 to 9.
        /// </summary>
        private Tuple<int, int> GetInputsMnemonicLimits(IClassifier classifier)
        {
            if (classifier == null)
            {
                return null;
            }

            if (DriveProductGroupAdvice.IsCommanderDrive(classifier))
            {
                return new Tuple<int, int>(0, 3);
            }

            return new Tuple<int, int>(6, 9);
        }

        private void AddP1Interfaces()
        {
            // Parameters are fetched by slot index. Slot 0 is the drive's own P1 and gets the
            // drive feedback name, while later slots use the slot format with the slot number and
            // 1.
            for (var slot = 0; slot < Device.Slots.Count(); slot++)
            {
                var name = slot == 0 ? Properties.Resources.DriveFeedbackDeviceText + " P1" : string.Format(Properties.Resources.SlotFeedbackDeviceFormat, slot, 1);
                
                var faultDetection    = Device.Parameter("P1ThermistorFaultDetect", slot);
                var thermistorType    = Device.Parameter("P1ThermistorType",        slot);
                var tripThreshold     = Device.Parameter("P1ThermistorTripThreshold", slot);
                var resetThreshold    = Device.Parameter("P1ThermistorResetThreshold", slot);
                var tripTemperature   = Device.Parameter("P1ThermistorTripTemperature", slot);
                var resetTemperature  = Device.Parameter("P1ThermistorResetTemperature", slot);

                // Only P1 inputs receive temperature parameters, so only they can switch to
                // temperature thresholds.
                ValidateAndAddInterface(name, ThermistorInterfaceType.P1, P1FaultDetectionNone, faultDetection, 
                    thermistorType, tripThreshold, resetThreshold, tripTemperature, resetTemperature);
            }
        }

        private void AddAnalogInterfaces()
        {
            // This runs before the loop so that the parameters it touches are loaded before the
            // analogue lookups below.
            IncompleteParameterMapWorkaround();

            const int MnemonicUpperBound = 3;
            // Loops over analogue inputs 1, 2 and 3 inclusive; the input mode parameter serves as
            // the fault-detection parameter.
            for (var AnalogNum = 1; AnalogNum <= MnemonicUpperBound; AnalogNum++)
            {
                var name = $"{Properties.Resources.Analog} {AnalogNum}";
                var faultDetection     = Device.Parameter($"AnalogueInput{AnalogNum}Mode");
                var thermistorType     = Device.Parameter($"AnalogueInput{AnalogNum}ThermistorType");
                var tripThreshold      = Device.Parameter($"An{AnalogNum}ThermistorTripThreshold");
                var resetThreshold     = Device.Parameter($"An{AnalogNum}ThermistorResetThreshold");
                // A null classifier yields null limits, in which case no values are restricted.
                var mnemonicLimits     = GetInputsMnemonicLimits(Device.Classifier);

                // Values outside the limits are the restricted ones. For a non-Commander drive
                // with limits (6, 9), the values 0 to 5 and anything above 9 are restricted,
                // leaving 6 to 9. The query stays lazy until the cached view model enumerates it.
                var restrictedFaultDetectionValues = mnemonicLimits == null ? null : faultDetection?.MnemonicCaptionList
                                                                    .Select(mnemonic => mnemonic.Value)
                                                                    .Where(value => value < mnemonicLimits.Item1 ||
                                                                                   value > mnemonicLimits.Item2);

                // The two temperature arguments are null, so an analogue input never reports
                // IsTemperature.
                ValidateAndAddInterface(name, ThermistorInterfaceType.Analog, AnalogInputModeNone, faultDetection, 
                    thermistorType, tripThreshold, resetThreshold, null, null, restrictedFaultDetectionValues);
            }
        }

        /// <summary>
        /// A single digital input. Its threshold and type parameters are looked up by unindexed
        /// names, unlike the per-input analogue ones.
        /// </summary>
        private void AddDigitalInterface5()
        {
            var name = $"{Properties.Resources.Digital} 5";
            var faultDetection  = Device.Parameter("Di05Mode");
            var thermistorType  = Device.Parameter("ThermistorType");
            var tripThreshold   = Device.Parameter("ThermistorTripThreshold");
            var resetThreshold  = Device.Parameter("ThermistorResetThreshold");
            var mnemonicLimits  = GetInputsMnemonicLimits(Device.Classifier);

            // The same range rule as the analogue inputs restricts this mode parameter's values.
            var restrictedFaultDetectionValues = mnemonicLimits == null ? null : faultDetection?.MnemonicCaptionList
                                                                .Select(mnemonic => mnemonic.Value)
                                                                .Where(value => value < mnemonicLimits.Item1 ||
                                                                               value > mnemonicLimits.Item2);

            ValidateAndAddInterface(name, ThermistorInterfaceType.Digital, DigitalInputModeNone, faultDetection, 
                thermistorType, tripThreshold, resetThreshold, null, null, restrictedFaultDetectionValues);
        }

        private void IncompleteParameterMapWorkaround()
        {
            //Developers Note
            //Interestingly enough during design, we cannot load parameters that don't exist in the parameter map.
            //Thus this ensures they will exist, inject this at a higher point in the stack than is desirable.
            Device.Parameter(7, 53);  
            Device.Parameter(7, 55);  
            Device.Parameter(7, 56);
            Device.Parameter(7, 58);  
            Device.Parameter(7, 60);  
            Device.Parameter(7, 61);

        }

        /// <summary>
        /// A candidate is skipped when the name is empty or when any of fault detection, type, trip
        /// or reset threshold is null or not visible. The temperature parameters may be null. Only
        /// fault detection is wrapped, in a CachedParameterViewModel carrying the restricted
        /// values.
        /// </summary>
        private void ValidateAndAddInterface(string name, ThermistorInterfaceType type, int disabledValue, IParameter faultDetection,
            IParameter thermistorType, IParameter tripThreshold, IParameter resetThreshold, IParameter tripTemperature, IParameter resetTemperature, 
            IEnumerable<long> restrictedFaultDetectionValues = null)
        {
            if (string.IsNullOrEmpty(name) || (new List<IParameter> { faultDetection, thermistorType, tripThreshold, resetThreshold }).Any(p => p == null || !p.Visible))
            {
                return;
            }

            var interfaceModel = new ThermistorInterfaceModel(name,
                                                              type,
                                                              disabledValue,
                                                              new CachedParameterViewModel(faultDetection, null, restrictedFaultDetectionValues),
                                                              thermistorType,
                                                              tripThreshold,
                                                              resetThreshold,
                                                              tripTemperature,
                                                              resetTemperature);

            // Appending keeps insertion order, which the default selection relies on.
            Interfaces.Add(interfaceModel);
        } 
    }
}
