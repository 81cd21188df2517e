/*
 * Translates a resolver excitation in both directions between its enum-name string and the drive's
 * index. Device type, family, product and position interface decide whether the device holds this
 * setting at all. Both methods follow the same branch structure. A control module of family 0 with
 * position interface 1 or 2 uses the shared index table. So does a power module of family
 * ErfFamily that matches one of the two listed products. Every other combination gives null when
 * converting to an index, and the plain enum name of the raw value when converting to a string.
 */
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class ResolverExcitationConverter : BaseDataConverter
    {
        /// <summary>
        /// These values are compared against device.Family.Value and passed to Products.IsOneOf to
        /// pick the power modules that use the index table.
        /// </summary>
        private const int ErfFamily = 100;
        private const int Erf30Product = 65641;
        private const int Erf60Product = 65642;

        /// <summary>
        /// This is used to match a resolver excitation to its equivalent nv index in the UI and drives.
        /// </summary>
        private static readonly IDictionary<ResolverExcitation, int> HighPerformanceP1ResolverExcitations = new Dictionary<ResolverExcitation, int>
        {
            {ResolverExcitation.KHz63V, 0}, {ResolverExcitation.KHz83V, 1}, {ResolverExcitation.KHz62V, 2},
            {ResolverExcitation.KHz82V, 3}, {ResolverExcitation.KHz63VFast, 4}, {ResolverExcitation.KHz83VFast, 5},
            {ResolverExcitation.KHz62VFast, 6}, {ResolverExcitation.KHz82VFast, 7}
        };

        /// <summary>
        /// Each member's value equals its index in the table above, and None (-1) has no table
        /// entry.
        /// </summary>
        private enum ResolverExcitation
        {
            [Description("None")] None = -1,
            [Description("6kHz 3V")] KHz63V = 0,
            [Description("8kHz 3V")] KHz83V = 1,
            [Description("6kHz 2V")] KHz62V = 2,
            [Description("8kHz 2V")] KHz82V = 3,
            [Description("6kHz 3V Fast")] KHz63VFast = 4,
            [Description("8kHz 3V Fast")] KHz83VFast = 5,
            [Description("6kHz 2V Fast")] KHz62VFast = 6,
            [Description("8kHz 2V Fast")] KHz82VFast = 7
        }

        private static ResolverExcitation ResolverExcitationFromString(string value)
        {
            // None is passed as the fallback, and the caller treats None as no setting and returns
            // null before any table lookup.
            return GetEnumFromString(value, ResolverExcitation.None);
        }

        private static string StringFromResolverExcitation(ResolverExcitation value)
        {
            return value.ToString();
        }

        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            // Stays null for every device combination that no branch below assigns.
            int? result = null;
            var resolverExcitation = ResolverExcitationFromString(value);
            // None must be checked first because the dictionary indexer below throws
            // KeyNotFoundException for a key that is absent from the table.
            if (resolverExcitation == ResolverExcitation.None)
            {
                return null;
            }

            switch (CurrentDeviceType(device))
            {
                case DeviceType.ControlModule:
                    var deviceFamily = CurrentDeviceFamily(device);
                    switch (deviceFamily)
                    {
                        case 1:
                            //for Universal Encoder, there's no information about resolver excitation
                            break;
                        case 0:
                            // Interfaces 1 and 2 read the same table; any other interface leaves
                            // the result null.
                            switch (CurrentPositionInterface(positionInterface))
                            {
                                case 1:
                                    //for p1 there's a single resolver excitation value in the drive
                                    result = HighPerformanceP1ResolverExcitations[resolverExcitation];
                                    break;
                                case 2:
                                    //for p2 there's a single resolver excitation value in the drive, the same as for p1
                                    result = HighPerformanceP1ResolverExcitations[resolverExcitation];
                                    break;
                            }
                            break;
                    }
                    break;
                case DeviceType.PowerModule:
                    // Only products matching Erf30Product or Erf60Product get an index, and both
                    // branches use the same table.
                    if (device.Family.Value == ErfFamily)
                    {
                        if (Products.IsOneOf(device, Erf30Product))
                        {
                            result = HighPerformanceP1ResolverExcitations[resolverExcitation];

                        }
                        else if (Products.IsOneOf(device, Erf60Product))
                        {
                            result = HighPerformanceP1ResolverExcitations[resolverExcitation];
                        }
                    }
                    break;
            }
            return result;
        }

        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            // The initial value is the enum name of the raw cast, which for an int with no named
            // member is just its digits (9 gives "9"). Unsupported devices get this value, and a
            // null value gives an empty string.
            var result = value.HasValue ? ((ResolverExcitation)value).ToString() : string.Empty;
            if (value.HasValue)
            {
                switch (CurrentDeviceType(device))
                {
                    case DeviceType.ControlModule:
                        var deviceFamily = CurrentDeviceFamily(device);
                        switch (deviceFamily)
                        {
                            case 1:
                                //for Universal Encoder, there's no information about resolver excitation
                                break;
                            case 0:
                                // For family 0, interfaces 1 and 2 replace the initial string with
                                // a reverse search of the table for the entry whose index equals
                                // value, so 3 gives "KHz82V". The output is the member name, not
                                // its Description text.
                                switch (CurrentPositionInterface(positionInterface))
                                {
                                    case 1:
                                        //for p1 there's a single resolver excitation value in the drive
                                        // ReSharper disable once StyleCop.SA1008
                                        result = StringFromResolverExcitation(HighPerformanceP1ResolverExcitations.FirstOrDefault(vp => vp.Value == value).Key);
                                        break;
                                    case 2:
                                        //for p2 there's a single resolver excitation value in the drive, the same as for p1
                                        // ReSharper disable once StyleCop.SA1008
                                        result = StringFromResolverExcitation(HighPerformanceP1ResolverExcitations.FirstOrDefault(vp => vp.Value == value).Key);
                                        break;
                                }
                                break;
                        }
                        break;
                    case DeviceType.PowerModule:
                        if (device.Family.Value == ErfFamily)
                        {
                            // Power modules of the listed products use the same reverse search.
                            if (Products.IsOneOf(device, Erf30Product))
                            {
                                result = StringFromResolverExcitation(HighPerformanceP1ResolverExcitations.FirstOrDefault(vp => vp.Value == value).Key);

                            }
                            else if (Products.IsOneOf(device, Erf60Product))
                            {
                                result = StringFromResolverExcitation(HighPerformanceP1ResolverExcitations.FirstOrDefault(vp => vp.Value == value).Key);
                            }
                        }

                        break;
                }
            }

            return result;
        }
    }
}
