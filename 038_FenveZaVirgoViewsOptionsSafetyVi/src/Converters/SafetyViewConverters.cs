/*
 * One-way WPF converters for the safety option views. They decode an SNN value into a date or
 * label, test a comparison state, map system state codes to localized descriptions, turn enum
 * equality into visibility, and reduce a migration context to a CSV report or a list of warnings.
 * Each works only from the bound value and its own settable properties. Most ConvertBack methods
 * throw, and the state converter returns Binding.DoNothing, so bindings that use these converters
 * must be one-way.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FenveZa.Common.Devices;
using FenveZa.UICommon.WPFCustomControls.Converters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using System.Globalization;
using System.Text;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters
{
    [ValueConversion(typeof(PValue), typeof(string))]
    public class SnnToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a PValue; null or any other type makes this cast throw. Only its
            // low 48 bits are used: the upper 16 of those hold a day count and the low 32 a
            // millisecond count.
            ulong snnMixedInt = ((PValue)value).AsULong & 0xFFFFFFFFFFFF;
            ulong timeDays = snnMixedInt >> 32;
            ulong timeMilliseconds = snnMixedInt & 0xFFFFFFFF;
            if (timeDays < 11687)         // SNN values before 31st December 2003 are not time based
            {
                // Below the threshold, days 1 and 4 select localized labels with the millisecond
                // field inserted. Any other day count is shown as "days/milliseconds", so 7 and
                // 300 give "7/300".
                switch (timeDays)
                {
                    case 1:
                        return string.Format(SR.NetworkSnnBackplane, timeMilliseconds);

                    case 4:
                        return string.Format(SR.NetworkSnnEthernet, timeMilliseconds);

                    default:
                        return $"{timeDays}/{timeMilliseconds}";
                }
            }
            // Time-based values count from that day zero. For example, 12000 days and 500 ms give
            // the date 12000 days later at 00:00:00.500, formatted to the millisecond.
            DateTime snn = new DateTime(1972, 1, 1);     // day zero in UTC time per EN 61784-3
            snn = snn.AddDays(timeDays);
            snn = snn.AddMilliseconds(timeMilliseconds);
            return snn.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(CompareState), typeof(bool))]
    public class CompareStateToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Selects which CompareState makes the result true; Invert is applied after that test.
        /// </summary>
        public ComparisonType Comparison { get; set; }

        public bool Invert { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            try
            {
                // A value that is not a CompareState leaves the result false before inversion, so
                // with Invert set it yields true. Comparison Bad, state Bad and Invert true give
                // false.
                if (value is CompareState)
                {
                    CompareState state = (CompareState)value;
                    switch (Comparison)
                    {
                        case ComparisonType.Equal:
                            result = (state == CompareState.Equal);
                            break;

                        case ComparisonType.Bad:
                            result = (state == CompareState.Bad);
                            break;

                        case ComparisonType.Duplicate:
                            result = (state == CompareState.Duplicate);
                            break;

                        case ComparisonType.Different:
                            result = (state == CompareState.Different);
                            break;

                        case ComparisonType.Unknown:
                            result = (state == CompareState.Unknown);
                            break;
                    }
                }
            }
            catch { }

            // "Invert" is evaluated by an "exclusive or" (XOR) operation
            return result ^ Invert;
        }

        /// <summary>
        /// Returning Binding.DoNothing leaves the source untouched when a two-way binding pushes a
        /// value back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public enum ComparisonType
        {
            Equal,
            Different,
            Bad,
            Duplicate,
            Unknown,
        }
    }

    [ValueConversion(typeof(PValue), typeof(string))]
    internal class SystemStateParameterToStringConverter : IValueConverter
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a PValue returns null.
            string returnString = null;

            if (value is PValue syncStateValue)
            {
                // Codes are matched against the integer value of the PValue; only the listed codes
                // have their own description.
                int systemState = syncStateValue.AsInt;

                switch (systemState)
                {
                    case 0x0000:
                        returnString = SR.SystemStateDescription0000;
                        break;

                    case 0x8000:
                        returnString = SR.SystemStateDescription8000;
                        break;

                    case 0x8001:
                        returnString = SR.SystemStateDescription8001;
                        break;

                    case 0x8002:
                        returnString = SR.SystemStateDescription8002;
                        break;

                    case 0x8003:
                        returnString = SR.SystemStateDescription8003;
                        break;

                    case 0x8004:
                        returnString = SR.SystemStateDescription8004;
                        break;

                    case 0xC001:
                        returnString = SR.SystemStateDescriptionC001;
                        break;

                    case 0xC002:
                        returnString = SR.SystemStateDescriptionC002;
                        break;

                    case 0xD000:
                        returnString = SR.SystemStateDescriptionD000;
                        break;

                    default:
                        // An unlisted code is written in uppercase hex into the unknown-state
                        // text, and that same text is logged as a warning.
                        returnString = string.Format(SR.SystemStateDescriptionUnknown, syncStateValue.AsInt.ToString("X"));
                        Logger.Warn(returnString);
                        break;
                }
            }

            return returnString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    [ValueConversion(typeof(PValue), typeof(Visibility))]
    public class ParameterValueEnumToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Performs the actual enum equality test; this class only maps its result to a Visibility.
        /// </summary>
        private readonly IValueConverter _parameterValueEnumToBoolConverter;

        /// <summary>
        /// The constructor sets the defaults, Visible when equal and Collapsed otherwise; both can
        /// be changed from XAML.
        /// </summary>
        public Visibility EqualsVisibility { get; set; }

        public Visibility NotEqualsVisibility { get; set; }

        public ParameterValueEnumToVisibilityConverter()
        {
            _parameterValueEnumToBoolConverter = new ParameterValueEnumToBoolConverter();
            EqualsVisibility = Visibility.Visible;
            NotEqualsVisibility = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isEqualTo = false;

            object convertedValue = _parameterValueEnumToBoolConverter.Convert(value, targetType, parameter, culture);
            // A null result from the inner converter counts as not equal.
            if (convertedValue != null)
            {
                isEqualTo = (bool)convertedValue;
            }

            return isEqualTo ? EqualsVisibility : NotEqualsVisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class MigrationContextToDetailsStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MigrationContextReport(value as MigrationContext);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a CSV report of how each parameter fared in a migration: a header line, then one
        /// row per parameter that appears in any outcome list. A null context gives an empty
        /// string.
        /// </summary>
        private string MigrationContextReport(MigrationContext snapshot)
        {
            if (snapshot == null)
            {
                return string.Empty;
            }

            string newLine = Environment.NewLine;

            ParameterNameComparison nameComparison = new ParameterNameComparison();
            // The candidates are the writeable parameters of the source module followed by all
            // parameters of the target module. Union by name keeps the first occurrence, so a
            // source parameter is kept in place of a target parameter with the same name.
            var parameters = snapshot.SourceModule.Parameters.Where(parameter => parameter.Writeable).ToList();
            var sourceParameters = snapshot.TargetModule.Parameters.ToList();
            var union = parameters.Union(sourceParameters, nameComparison);

            ConcurrentDictionary <string, string> values= new ConcurrentDictionary<string, string>();
            foreach (var parameter in union)
            {
                // Each flag tells whether the parameter appears, matched by name, in one of the
                // migration's outcome lists. Parameters that are in none of the lists are left out
                // of the report.
                var status1 = snapshot.ParametersNotCopied_NoSource.Contains(parameter, nameComparison);
                var status2 = snapshot.ParametersNotCopied_NoTarget.Contains(parameter, nameComparison);
                var status3 = snapshot.ParametersNotCopied_TargetNotWritable.Contains(parameter, nameComparison);
                var status4 = snapshot.ParametersNotCopied_IsDefault.Contains(parameter, nameComparison);
                var status5 = snapshot.ParametersCopied.Contains(parameter, nameComparison);
                var status6 = snapshot.ParametersCopied_Adjusted.Contains(parameter, nameComparison);
                if (status1 || status2 || status3 || status4 || status5 || status6)
                {
                    // Rows are keyed by name, so a later parameter with the same name replaces the
                    // earlier row. A row holds the caption and the six flags written as True or
                    // False.
                    values[parameter.Name] = $"{parameter.Caption},{status1},{status2},{status3},{status4},{status5},{status6}";
                }
            }

            // Rows are sorted by name and prefixed with it. For example, a parameter only in the
            // copied list gives "Speed,Max speed,False,False,False,False,True,False".
            return Strings.SR.VersionMigration_CSVHeaders + newLine +
                   string.Join(newLine,values.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Key + ","+ kvp.Value));
        }

        /// <summary>
        /// Parameters are equal when their names are equal, and the hash is based on the name to
        /// match. A null name hashes to 0, and two null names count as equal.
        /// </summary>
        private class ParameterNameComparison : IEqualityComparer<IParameter>
        {
            public bool Equals(IParameter x, IParameter y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (x == null) return false;
                if (y == null) return false;
                return x.Name == y.Name;
            }

            public int GetHashCode(IParameter obj)
            {
                if (obj.Name == null)
                {
                    return 0;
                }

                return obj.Name.GetHashCode();
            }
        }
    }

    public class MigrationContextToWarningsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GenerateWarnings(value as MigrationContext);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Produces user-facing warnings about the migration. A null context gives an empty list.
        /// Otherwise the network check runs before the function check, which fixes the order in
        /// which the warnings appear.
        /// </summary>
        private IEnumerable<string> GenerateWarnings(MigrationContext migrationContext)
        {
            var warnings = new List<string>();

            if (migrationContext == null)
            {
                return warnings;
            }

            CheckNetworkUse(migrationContext, warnings);
            CheckFunctionUse(migrationContext, warnings);

            return warnings;
        }

        private void CheckNetworkUse(MigrationContext migrationContext, List<string> warnings)
        {
            string safetyNetworkParameterName = "SafetyNetwork";

            //Check to see if the safety network parameter exists, and if its set to multipoint
            PValue? safetyNetworkValue = migrationContext.SourceModule.Parameters.FirstOrDefault(p => p.Name == safetyNetworkParameterName)?.Value;
            // The nullable comparison means a missing SafetyNetwork parameter yields null and no
            // warning; only a value equal to 2 goes on to the target check.
            if ((safetyNetworkValue != null) && safetyNetworkValue == 2)
            {
                //Its multipoint so check for FSoE parameter in the target
                string fsoeModuleIdParameterName = "FsoeModuleId";
                // The warning is added only when FsoeModuleId is among the parameters not copied
                // because the target lacks them.
                if (migrationContext.ParametersNotCopied_NoTarget.Any(parameter => parameter.Name == fsoeModuleIdParameterName))
                {
                    //Warn that FSoE is not present on the target
                    warnings.Add(Strings.SR.VersionMigration_Analysis_FSoENotAvailable);
                }
            }
        }

        private void CheckFunctionUse(MigrationContext migrationContext, List<string> warnings)
        {
            string functionActiveParameterName = "Activate";
            string functionGroupPrefix = "FUNCTION_";
            // Takes the non-copied parameters whose name contains "Activate" and whose value
            // differs from their default. It then collects the captions of their parent menu's
            // groups whose names start with "FUNCTION_". Distinct means two such parameters in one
            // group list that group once.
            IEnumerable<string> unsupportedFunctions = migrationContext?.ParametersNotCopied_NoTarget
                ?.Where(parameter => parameter.Name.Contains(functionActiveParameterName) && parameter.Value != parameter.Default)
                .SelectMany(parameter => parameter.ParentMenu.Groups)
                .Where(group => group.Name.StartsWith(functionGroupPrefix))
                .Select(group => group.Caption)
                .Distinct();

            // The query is deferred, so it is evaluated twice: once by Any and again by Join.
            if (unsupportedFunctions.Any())
            {
                string functions = string.Join(", ", unsupportedFunctions);
                // The target's firmware version is turned into text by
                // VersionNumberToStringConverter. It is then inserted into the warning together
                // with the comma-separated function captions.
                object firmwareVersion = new VersionNumberToStringConverter().Convert(migrationContext.TargetClassifier.FirmwareVersion, null, null, null);
                warnings.Add(string.Format(Strings.SR.VersionMigration_Analysis_FunctionsNotAvailable, functions, firmwareVersion));
            }
        }
    }
}
