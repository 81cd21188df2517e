/*
 * Implements the GT8 device-method extensions. Each class is tagged with a metadata attribute
 * naming its method and exposes a Method that takes loosely typed object arguments and returns a
 * boxed result. Classes that implement both the device and classifier interfaces send both entry
 * points into one private helper, so a device caller and a classifier caller get the same answer.
 * CanClearTrip is the only class holding a field; the rest keep no state. GetHelpIdentifier calls
 * GetHardwareVersion directly, and Default writes a load code before resetting the device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Method
{
    /// <summary>
    /// Answers whether a trip and sub-trip pair can be cleared, by exact match against a fixed
    /// list; the device argument is not consulted.
    /// </summary>
    [DeviceMethodMetadataAttributes("CanClearTrip")]
    public class CanClearTrip : IDeviceMethodExtension
    {
        /// <summary>
        /// Pairs of trip number and optional sub-trip number. A null second item matches only when
        /// no sub-trip is supplied.
        /// </summary>
        private List<Tuple<int, int?>> _clearableTrips = new List<Tuple<int, int?>>
                                                           {
                                                               new Tuple<int, int?>(1, null),
                                                               new Tuple<int, int?>(190, 11)
                                                           };

        public object Method(IDevice device, object arg1, object arg2)
        {
            // A non-int first argument, including a boxed long or null, yields false without
            // consulting the list.
            if (arg1 is int) 
            {
                int tripNo = (int)arg1;
           
                // The as-cast gives null when arg2 is null or not an int. So (1, null) matches the
                // first entry and returns true, (1, 5) and (190, null) return false, and (190, 11)
                // returns true.
                int? subTripNo = arg2 as int?;

                // Comparing int? values is lifted: null equals null, and null never equals a
                // number.
                return _clearableTrips.Any(t => (t.Item1 == tripNo && t.Item2 == subTripNo));
            }

            return false;
        }
    }

    /// <summary>
    /// Clears a trip by resetting the device, but only for trip number 1. Any other number or
    /// non-int input leaves the device untouched and returns false; the second argument is ignored.
    /// </summary>
    [DeviceMethodMetadataAttributes("ClearTrip")]
    public class ClearTrip : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;

            if (arg1 is int)
            {
                int tripNo = (int) arg1;
                if (tripNo == 1)
                {
                    device.Reset();
                    result = true;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Restores defaults on a live connection by writing a load code into ParameterMm00 of menu 11
    /// and then resetting the device.
    /// </summary>
    [DeviceMethodMetadataAttributes("Default")]
    public class Default : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            
            if (arg1 is IEnum)
            {
                IEnum model = arg1 as IEnum;
                // Whenever arg1 is an IEnum, arg2 must be a boxed DefaultScope; the unboxing cast
                // throws on null or on another type.
                DefaultScope scope = (DefaultScope) arg2;

                // Only comms-backed devices are defaulted. A file-backed device or one with no
                // provider returns false, with nothing written.
                if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
                {
                    long loadStandard;
                    // Two choices pick one of four load codes: the model value selects the US or
                    // standard set, and AllMenus selects the ExceptOptions variant. For example,
                    // LoadUs with AllMenus gives LoadUsExceptOptions.
                    if (model.Value == GT8Control.LoadUs)
                    {
                        if (scope == DefaultScope.AllMenus)
                        {
                            loadStandard = GT8Control.LoadUsExceptOptions;
                        }
                        else
                        {
                            loadStandard = GT8Control.LoadUs;
                        }
                    }
                    else
                    {
                        if (scope == DefaultScope.AllMenus)
                        {
                            loadStandard = GT8Control.LoadStandardExceptOptions;
                        }
                        else
                        {
                            loadStandard = GT8Control.LoadStandard;
                        }
                    }

                    IParameter parameterMm00 = device.Menu(11).Parameter("ParameterMm00");
                    // The reset runs only after the write reports Ok, so a rejected load code
                    // leaves the drive unreset and the result false. Otherwise the result is
                    // whatever Reset returns.
                    if (parameterMm00.SetValue(loadStandard) == ValueStatus.Ok)
                    {
                        result = device.Reset();
                    }
                }
            }

            return result;
        }
    }

    // Both attributes carry the same leading 0 and the same classifier list, so the device and
    // classifier registrations cover the same products; keep the two arrays identical when editing
    // either.
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 0, 
        new int[] { (int) SupportedClassifiers.Digitax_ST_Prod,  // Digitax ST
                    (int) SupportedClassifiers.Digitax_ST_Std,   // Digitax ST
                    (int) SupportedClassifiers.Digitax_HD,       // Unidrive HD
                    (int) SupportedClassifiers.Digitax_HD_Prod,  // Unidrive HD
                    (int) SupportedClassifiers.Digitax_M,        // Unidrive M
                    (int) SupportedClassifiers.Digitax_M_Prod,   // Unidrive M
                    (int) SupportedClassifiers.Digitax_HD_M,     // Unidrive M (as HD)
                    (int) SupportedClassifiers.Digitax_HD_M_Prod // Unidrive M (as HD)
                    })]
    [ClassifierMethodMetadataAttributes("GetDiagnosticsIdentifier", 0,
        new int[] { (int) SupportedClassifiers.Digitax_ST_Prod,  // Digitax ST
                    (int) SupportedClassifiers.Digitax_ST_Std,   // Digitax ST
                    (int) SupportedClassifiers.Digitax_HD,       // Unidrive HD
                    (int) SupportedClassifiers.Digitax_HD_Prod,  // Unidrive HD
                    (int) SupportedClassifiers.Digitax_M,        // Unidrive M
                    (int) SupportedClassifiers.Digitax_M_Prod,   // Unidrive M
                    (int) SupportedClassifiers.Digitax_HD_M,     // Unidrive M (as HD)
                    (int) SupportedClassifiers.Digitax_HD_M_Prod // Unidrive M (as HD)
                    })]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension, IClassifierMethodExtension
    {
        // The device and classifier entry points ignore both extra arguments and share the private
        // helper, so the two routes return the same string.
        public object Method(IDevice device, object arg1, object arg2)
        {
            IClassifier classifier = device.Classifier;
            return Method(classifier);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(classifier);
        }

        private object Method(IClassifier classifier)
        {
            // The diagnostic dictionary uses Digitax instead of Unidrive
            return classifier.Product.Name.Replace("Unidrive", "Digitax");
        }
    }

    /// <summary>
    /// Reports hardware version 1 or 2 from the classifier's version number alone; the extra
    /// arguments are ignored.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetHardwareVersion")]
    [ClassifierMethodMetadataAttributes("GetHardwareVersion")]
    public class GetHardwareVersion : IDeviceMethodExtension, IClassifierMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            IClassifier classifier = device.Classifier;

            /* Determine whether Hardware version is 1 or 2 */
            return Method(classifier);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(classifier);
        }

        private object Method(IClassifier classifier)
        {
            /* Determine whether Hardware version is 1 or 2 */
            if (classifier.Version.Value <= 3701_9900)
            {
                // The threshold is inclusive: a version value of exactly 37019900 returns 1 and
                // 37019901 returns 2. The result is a boxed int, which GetHelpIdentifier unboxes.
                return 1;
            }
            return 2;
        }
    }

    /// <summary>
    /// Builds the help-topic name for a classifier from its product family and appends " HW1" for
    /// hardware version 1 outside a fixed exempt set.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetHelpIdentifier")]
    [ClassifierMethodMetadataAttributes("GetHelpIdentifier")]
    public class GetHelpIdentifier : IDeviceMethodExtension, IClassifierMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            IClassifier classifier = device.Classifier;
            return Method(classifier);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(classifier);
        }

        private object Method(IClassifier classifier)
        {
            // Product 7 is dropped from the Lanterix list. It therefore gets neither the EVC name
            // nor an exemption from the HW1 suffix, unless ElevatorDrives also holds it.
            int[] lanterix = Products.LanterixDrives.Where(p => p != 7).ToArray();

            // Barrel GT8 products with these Classifiers to allow for EVC hw1 checking
            List<int> barrel = new List<int>();
            barrel.AddRange(lanterix);
            barrel.AddRange(Products.ElevatorDrives);
            // Product 29 joins the exempt set by its number alone.
            barrel.Add(29);

            string friendlyName;
            // The checks run in order and the first match wins. A classifier in both the HD list
            // and the Lanterix list keeps its product name with the prefix swapped, rather than
            // EVC.
            if (Products.IsOneOf(classifier, Products.DigitaxHDDrives))
            {
                friendlyName = classifier.Product.Name.Replace("Unidrive", "Digitax");
            }
            else if (Products.IsOneOf(classifier, lanterix))
            {
                friendlyName = "EVC";
            }
            else
            {
                friendlyName = classifier.Product.Name;
            }

            // Because && short-circuits, the hardware check runs only for classifiers outside the
            // exempt set. For example, a non-exempt product whose version is at or below the
            // threshold ends with " HW1"; an EVC product never does.
            if (!Products.IsOneOf(classifier, barrel.ToArray()) && (int)new GetHardwareVersion().Method(classifier, null, null) == 1)
            {
                friendlyName += " HW1";
            }
            return friendlyName;
        }
    }

    /// <summary>
    /// Computes the same string as GetDiagnosticsIdentifier with the same registration lists, but
    /// is registered under its own method name, so the two can change independently.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 0,
        new int[] { (int) SupportedClassifiers.Digitax_ST_Prod,  // Digitax ST
                    (int) SupportedClassifiers.Digitax_ST_Std,   // Digitax ST
                    (int) SupportedClassifiers.Digitax_HD,       // Unidrive HD
                    (int) SupportedClassifiers.Digitax_HD_Prod,  // Unidrive HD
                    (int) SupportedClassifiers.Digitax_M,        // Unidrive M
                    (int) SupportedClassifiers.Digitax_M_Prod,   // Unidrive M
                    (int) SupportedClassifiers.Digitax_HD_M,     // Unidrive M (as HD)
                    (int) SupportedClassifiers.Digitax_HD_M_Prod // Unidrive M (as HD)
                    })]
    [ClassifierMethodMetadataAttributes("GetImageIdentifier", 0,
        new int[] { (int) SupportedClassifiers.Digitax_ST_Prod,  // Digitax ST
                    (int) SupportedClassifiers.Digitax_ST_Std,   // Digitax ST
                    (int) SupportedClassifiers.Digitax_HD,       // Unidrive HD
                    (int) SupportedClassifiers.Digitax_HD_Prod,  // Unidrive HD
                    (int) SupportedClassifiers.Digitax_M,        // Unidrive M
                    (int) SupportedClassifiers.Digitax_M_Prod,   // Unidrive M
                    (int) SupportedClassifiers.Digitax_HD_M,     // Unidrive M (as HD)
                    (int) SupportedClassifiers.Digitax_HD_M_Prod // Unidrive M (as HD)
                    })]
    public class GetImageIdentifier : IDeviceMethodExtension, IClassifierMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            IClassifier classifier = device.Classifier;
            return Method(classifier);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(classifier);
        }

        private object Method(IClassifier classifier)
        {
            // The loader uses Digitax instead of Unidrive
            return classifier.Product.Name.Replace("Unidrive", "Digitax");
        }
    }

    /// <summary>
    /// Classifies a raw drive-state number as active; the device and classifier are not consulted.
    /// </summary>
    [DeviceMethodMetadataAttributes("IsDriveActive")]
    [ClassifierMethodMetadataAttributes("IsDriveActive")]
    public class IsDriveActive : IDeviceMethodExtension, IClassifierMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method(arg1);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(arg1);
        }

        private object Method(object arg1)
        {
            bool result = false;

            // Only a boxed int counts. A boxed long, or a boxed GT8DriveState value itself,
            // returns false, so callers must pass the state as int.
            if (arg1 is int)
            {
                int driveState = (int) arg1;
                // Six states count as active, including ExtBrake and SelfTest; every other state
                // is inactive.
                result = (driveState == (int) GT8DriveState.Active ||
                          driveState == (int) GT8DriveState.ActiveHalt ||
                          driveState == (int) GT8DriveState.ActiveLimit ||
                          driveState == (int) GT8DriveState.ActiveShort ||
                          driveState == (int) GT8DriveState.ExtBrake ||
                          driveState == (int) GT8DriveState.SelfTest);
            }

            return result;
        }
    }

    /// <summary>
    /// Tells whether a units code is one of the eight general or closed-loop unit codes.
    /// </summary>
    [DeviceMethodMetadataAttributes("IsGeneralPurposeUnit")]
    [ClassifierMethodMetadataAttributes("IsGeneralPurposeUnit")]
    public class IsGeneralPurposeUnit : IDeviceMethodExtension, IClassifierMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method(arg1);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(arg1);
        }

        private object Method(object arg1)
        {
            bool result = false;

            // Requires a boxed Int64. An int holding the same number returns false, because 'is'
            // does not widen.
            if (arg1 is Int64)
            {
                long units = (Int64)arg1;
                result = (units == GT8Units.GeneralAccelerationUnit ||
                          units == GT8Units.GeneralJerkUnit ||
                          units == GT8Units.GeneralPositionUnit ||
                          units == GT8Units.GeneralSpeedUnit ||
                          units == GT8Units.GeneralPidUnit ||
                          units == GT8Units.ClosedLoopAccelerationUnit ||
                          units == GT8Units.ClosedLoopJerkUnit ||
                          units == GT8Units.ClosedLoopSpeedUnit);
            }

            return result;
        }
    }

    /// <summary>
    /// Returns false for parameters 21, 22 and 23 of menu 8 when a paired parameter in the same
    /// menu is visible and set above zero, and true for everything else.
    /// </summary>
    [DeviceMethodMetadataAttributes("Destination")]
    [ClassifierMethodMetadataAttributes("Destination")]
    public class Destination : IDeviceMethodExtension, IClassifierMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method(arg1);
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(arg1);
        }

        private object Method(object arg1)
        {
            bool result = true;
            try
            {
                // A null or non-IParameter argument, an invisible parameter, or any menu other
                // than 8 leaves the result true.
                var p = arg1 as IParameter;

                if (p != null && p.Visible && p.MenuNumber == 8)
                {
                    // Each of the three parameters is paired with the one ten numbers higher: 21
                    // with 31, 22 with 32, 23 with 33. So 8.21 with 8.31 visible and holding 2
                    // returns false, while 8.31 at 0 or hidden returns true.
                    if (p.ParamNumber == 21)
                    {
                        var j5 = p.ParentMenu.Parameter(31);
                        if (j5 != null && j5.Visible)
                        {
                            if ((j5.Value.AsInt > 0))
                            {
                                result = false;
                            }
                        }
                    }

                    else if (p.ParamNumber == 22)
                    {
                        var j6 = p.ParentMenu.Parameter(32);
                        if (j6 != null && j6.Visible)
                        {
                            if ((j6.Value.AsInt > 0))
                            {
                                result = false;
                            }
                        }
                    }

                    else if (p.ParamNumber == 23)
                    {
                        var j7 = p.ParentMenu.Parameter(33);
                        if (j7 != null && j7.Visible)
                        {
                            if ((j7.Value.AsInt > 0))
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception while reading the menu or values is traced, and the result falls
                // back to true, the same as the default.
                Trace.TraceError("Destination.Method threw an exception: " + e?.ToString());
                result = true;
            }
            return result;
        }
    }
}
