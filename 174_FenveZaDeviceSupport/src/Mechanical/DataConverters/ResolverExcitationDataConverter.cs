/*
 * Translates resolver excitation settings between their enum-name text and the index a device
 * stores. FromBaseStringToDeviceIndex parses the name and looks it up in the single table only for
 * recognised device combinations, returning null otherwise. FromDeviceToBaseString goes the other
 * way: it starts from the cast enum name and replaces it with a reverse lookup for the same
 * combinations. Device type, family and position interface come from the DataConverterBase
 * helpers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Extensions;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal class ResolverExcitationDataConverter : DataConverterBase
    {
        /// <summary>
        /// These values are used when a stored index is cast straight to a name; None at -1 marks a
        /// setting with no value.
        /// </summary>
        private enum ResolverExcitation
        {

            [Description("None")]
            None = -1,

            [Description("6kHz 3V")]
            KHz63V = 0,

            [Description("8kHz 3V")]
            KHz83V = 1,

            [Description("6kHz 2V")]
            KHz62V = 2,

            [Description("8kHz 2V")]
            KHz82V = 3,

            [Description("6kHz 3V Fast")]
            KHz63VFast = 4,

            [Description("8kHz 3V Fast")]
            KHz83VFast = 5,

            [Description("6kHz 2V Fast")]
            KHz62VFast = 6,

            [Description("8kHz 2V Fast")]
            KHz82VFast = 7
        }

        /// <summary>
        /// Maps each excitation except None to its device index, which here equals the enum value;
        /// None never reaches a lookup because it returns early.
        /// </summary>
        private static readonly IDictionary<ResolverExcitation, int> HighPerformanceP1ResolverExcitations =
            new Dictionary<ResolverExcitation, int>
            {
                {ResolverExcitation.KHz63V, 0},
                {ResolverExcitation.KHz83V, 1},
                {ResolverExcitation.KHz62V, 2},
                {ResolverExcitation.KHz82V, 3},
                {ResolverExcitation.KHz63VFast, 4},
                {ResolverExcitation.KHz83VFast, 5},
                {ResolverExcitation.KHz62VFast, 6},
                {ResolverExcitation.KHz82VFast, 7}
            };

        private static ResolverExcitation ResolverExcitationFromString(string value)
        {
            // None is passed as the fallback, and callers treat None as no value.
            return GetEnumFromString(value, ResolverExcitation.None);
        }

        private static string StringFromResolverExcitation(ResolverExcitation value)
        {
            return value.ToString();
        }

        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            int? resolverExcitation = null;
            var excitationValue = ResolverExcitationFromString(value);

            // A None result gives null before any device check.
            if (excitationValue == ResolverExcitation.None)
            {
                return null;
            }

            // Only drives of family 0 with position interface 1 or 2, and family 100 PLCs that are
            // one of the two listed products, get an index; every other combination falls through
            // and returns null. Example: "KHz83V" on a family 0 drive with interface 1 gives 1.
            switch (CurrentDeviceType(device))
            {
                case DeviceType.Drive:
                    var currentDeviceFamily = CurrentDeviceFamily(device);
                    switch (currentDeviceFamily)
                    {
                        case 1:
                            break;
                        case 0:
                            switch (CurrentPositionInterface(positionInterface))
                            {
                                case 1:
                                    resolverExcitation = HighPerformanceP1ResolverExcitations[excitationValue];
                                    break;
                                case 2:
                                    resolverExcitation = HighPerformanceP1ResolverExcitations[excitationValue];
                                    break;
                            }
                            break;
                    }
                    break;
                case DeviceType.Plc:
                    if (device.Family.Value == 100)
                    {
                        if (Products.IsOneOf(device, 65641))
                        {
                            resolverExcitation = HighPerformanceP1ResolverExcitations[excitationValue];
                        }
                        else if (Products.IsOneOf(device, 65642))
                        {
                            resolverExcitation = HighPerformanceP1ResolverExcitations[excitationValue];
                        }
                    }
                    break;
            }

            return resolverExcitation;
        }

        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            // The default text is the enum name for the stored number, or empty for null; an
            // undefined number such as 9 casts to an enum that prints as "9".
            var result = value.HasValue ? ((ResolverExcitation) value.Value).ToString() : string.Empty;

            if (value.HasValue)
            {
                // The same combinations as in the other direction swap in a reverse lookup by
                // value; other devices keep the cast name.
                switch (CurrentDeviceType(device))
                {
                    case DeviceType.Drive:
                        var currentDeviceFamily = CurrentDeviceFamily(device);
                        switch (currentDeviceFamily)
                        {
                            case 1:
                                break;
                            case 0:
                                switch (CurrentPositionInterface(positionInterface))
                                {
                                    case 1:
                                        // Reverse lookup: index 5 gives KHz83VFast. An index
                                        // absent from the table yields the default pair, whose key
                                        // is KHz63V, so 9 becomes "KHz63V" here.
                                        result =
                                            StringFromResolverExcitation(
                                                HighPerformanceP1ResolverExcitations.FirstOrDefault(
                                                    vp => vp.Value == value).Key);
                                        break;
                                    case 2:
                                        result =
                                            StringFromResolverExcitation(
                                                HighPerformanceP1ResolverExcitations.FirstOrDefault(
                                                    vp => vp.Value == value).Key);
                                        break;
                                }
                                break;
                        }
                        break;
                    case DeviceType.Plc:
                        // These product checks mirror the other direction, so both directions
                        // cover the same PLCs.
                        if (device.Family.Value == 100)
                        {
                            if (Products.IsOneOf(device, 65641))
                            {
                                result =
                                    StringFromResolverExcitation(
                                        HighPerformanceP1ResolverExcitations.FirstOrDefault(
                                            vp => vp.Value == value).Key);
                            }
                            else if (Products.IsOneOf(device, 65642))
                            {
                                result =
                                    StringFromResolverExcitation(
                                        HighPerformanceP1ResolverExcitations.FirstOrDefault(
                                            vp => vp.Value == value).Key);
                            }
                        }
                        break;
                }
            }

            // A null input always ends as an empty string, since the device checks run only when
            // value is set.
            return result;
        }
    }
}
