/*
 * Builds a parameter comparison for a drive view. Initialise picks two sources from the view's
 * arguments in LoadSources, then Compare hands them to the compare manager, stores the differences
 * and a status text, and re-announces the properties the view binds to. Source1 and Source2 share
 * one CompareSettings, so the defaults flag that LoadSources sets is the one Compare reads. The
 * view lists the differences as DiffItems, rebuilt lazily after each comparison, and the export
 * command writes the value differences to a CSV file the user picks. Value 1 always shows a
 * difference's TargetValue (Source1), and value 2 its SourceValue (Source2).
 */
namespace FenveZa.Virgo.UI.Views.ParameterCompare.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;

    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Services.Devices;
    using FenveZa.Services.Files;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Dialogs;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Models;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;

    using Microsoft.Win32;

    using NLog;

    /// <summary>
    /// The compare view: takes its two sources from the arguments the compare commands put in the
    /// <see cref="ViewInfo.ParameterCompareViewInfo"/> (two files, a drive and a file, or a drive or
    /// file and its defaults), compares them and lists the differences; they can be saved as CSV.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.Common.ParameterCompare")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParameterCompareViewModel : DriveViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Left null when no manager is exported; Compare then reports the sources as not
        /// comparable.
        /// </summary>
        [Import(AllowDefault = true)]
        private IDeviceCompareManager _compareManager;

        /// <summary>
        /// Left null when no device manager is exported; CreateDefaults then yields no defaults
        /// source.
        /// </summary>
        [Import(AllowDefault = true)]
        private IDeviceManager _deviceManager;

        /// <summary>
        /// The same instance is passed to both CompareItems in the constructor.
        /// </summary>
        private readonly CompareSettings _compareSettings = new CompareSettings();
        private ObservableCollection<DiffItem> _diffItems;
        private ICommand _exportCsvCommand;
        private string _statusText;

        public ParameterCompareViewModel()
        {
            // Differences starts empty, so DiffItems and the export command work before any
            // comparison has run.
            Source1 = new CompareItem(1, _compareSettings);
            Source2 = new CompareItem(2, _compareSettings);
            Differences = new List<CompareDifference>();
        }

        /// <summary>Gets the first source (the drive, or the first file).</summary>
        internal CompareItem Source1 { get; }

        /// <summary>Gets the second source (the file, the second file, or the defaults).</summary>
        internal CompareItem Source2 { get; }

        public string Source1Name => Source1.GetSourceName();

        public string Source2Name => Source2.GetSourceName();

        public string Value1Heading => Source1.GetSourceColumnHeader();

        public string Value2Heading => Source2.GetSourceColumnHeader();

        /// <summary>Gets the result of the last comparison.</summary>
        public CompareResults Result { get; private set; } = CompareResults.Failed;

        /// <summary>Gets the differences the last comparison found.</summary>
        public List<CompareDifference> Differences { get; private set; }

        public string StatusText
        {
            get => _statusText;
            private set
            {
                _statusText = value;
                RaisePropertyChanged(nameof(StatusText));
            }
        }

        /// <summary>Gets the differences as the rows the view lists.</summary>
        public ObservableCollection<DiffItem> DiffItems => _diffItems ?? (_diffItems = new ObservableCollection<DiffItem>(Differences.Select(CreateDiffItem)));

        /// <summary>
        /// The command is enabled only while the last comparison found at least one difference.
        /// </summary>
        public ICommand ExportCsvCommand => _exportCsvCommand ?? (_exportCsvCommand = new DelegateCommand(OnExportCsv, () => Differences.Count > 0));

        public override void Initialise()
        {
            base.Initialise();
            Title = SR.ViewTitleCompareResults;
            LoadSources();
            // LoadSources must run first, because Compare reads the sources and the defaults flag
            // that it sets.
            Compare();
            IsInitialised = true;
        }

        /// <summary>
        /// Open for a request only when it compares what this view compares: the same drive and the same sources.
        /// </summary>
        public override bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            // Both argument sets must have the same count, or both be null, and every requested
            // key must map to an equal value here. With a non-null request, equal counts mean
            // Arguments is non-null too, so the lookup never meets a null dictionary. For example,
            // a request carrying one file path matches a view opened with that same path alone,
            // but not one that also carries a second file.
            return base.IsOpenFor(associatedObject, arguments) && arguments?.Count == Arguments?.Count
                && (arguments == null || arguments.All(a => Arguments.TryGetValue(a.Key, out object value) && Equals(value, a.Value)));
        }

        /// <summary>
        /// Compares the two sources and fills <see cref="Differences"/> and the status text.
        /// </summary>
        internal void Compare()
        {
            var options = _compareSettings.ComparingAgainstDefaults ? CompareOptions.CompareToDefaults : CompareOptions.ParameterCompare;
            var differences = new List<CompareDifference>();
            // Reset so that a run which stops early never leaves an earlier Ok result behind.
            Result = CompareResults.Failed;

            if (Source1.Source == null || Source2.Source == null)
            {
                // LoadFile and CreateDefaults set an error text when they return null. That text
                // is kept, and the generic message is used only when none was set.
                StatusText = StatusText ?? SR.CmpNothingToCompare;
            }
            else if (_compareManager == null || !_compareManager.CanCompare(Source2.Source, Source1.Source))
            {
                StatusText = SR.CmpDevicesNotSame;
            }
            else
            {
                // The second source is the reference (source) the first is measured against (target).
                if (Source2.Source is IDevice reference)
                {
                    // With a device as the reference, Source1 may be a file or another device,
                    // including the defaults device built in LoadSources.
                    Result = Source1.Source is IParameterFile file1
                        ? _compareManager.Compare(reference, file1, out differences, options)
                        : _compareManager.Compare(reference, (IDevice)Source1.Source, out differences, options);
                }
                else if (Source1.Source is IDevice device)
                {
                    // Reached when Source1 is the drive and Source2 a file, which is the
                    // drive-to-file-values case.
                    Result = _compareManager.Compare(device, (IParameterFile)Source2.Source, out differences, options);
                    // The file is the reference here: turn the entries round so value 1 stays the drive's.
                    differences = differences.Select(d => new CompareDifference(d.Category, d.SourceValue, d.TargetValue)).ToList();
                }
                else
                {
                    // Both sources are files here, which is the file-to-file case.
                    Result = _compareManager.Compare((IParameterFile)Source2.Source, (IParameterFile)Source1.Source, out differences, options);
                }

                StatusText = Result == CompareResults.Ok ? GetValuesStatus(differences) : SR.CmpDevicesDifferent;
            }

            // The manager may leave the out list null; an empty list keeps DiffItems, the export
            // command and ExportCsv from meeting null.
            Differences = differences ?? new List<CompareDifference>();
            // Dropping the cached rows makes the next DiffItems read rebuild them from the new
            // differences.
            _diffItems = null;
            RaisePropertyChanged(nameof(Differences));
            RaisePropertyChanged(nameof(DiffItems));
            RaisePropertyChanged(nameof(Source1Name));
            RaisePropertyChanged(nameof(Source2Name));
            RaisePropertyChanged(nameof(Value1Heading));
            RaisePropertyChanged(nameof(Value2Heading));
        }

        /// <summary>
        /// Writes the parameter differences to a CSV file: parameter, units and size when asked, then
        /// the two values.
        /// </summary>
        public void ExportCsv(string fileName, bool includeHeader, bool includeUnits, bool includeSize, bool rawValues)
        {
            using (var writer = new CsvWriter(fileName))
            {
                if (includeHeader)
                {
                    writer.WriteRow(CsvRow(SR.CsvParameterNameColumnHeading, SR.CsvParameterUnitsColumnHeading, SR.CsvParameterSizeColumnHeading,
                        SR.CsvParameterValue1ColumnHeading, SR.CsvParameterValue2ColumnHeading, includeUnits, includeSize));
                }

                // Only value differences are written; configuration, slot and writeable entries
                // are left out of the file.
                foreach (var difference in Differences.Where(d => d.Category == CompareCategory.Value))
                {
                    var value1 = difference.TargetValue as IParameter;
                    var value2 = difference.SourceValue as IParameter;
                    // A parameter present on only one side still supplies the name, units and
                    // size, and the missing side prints as SR.NotDefined through FormatValue.
                    var parameter = value1 ?? value2;
                    writer.WriteRow(CsvRow(GetParameterName(parameter), parameter.UnitSymbol, parameter.Size.ToString(),
                        FormatValue(value1, rawValues), FormatValue(value2, rawValues), includeUnits, includeSize));
                }
            }
        }

        /// <summary>
        /// Keeps the column order name, units, size, value 1, value 2, dropping units and size when
        /// not asked, so header and data rows always line up. With units on and size off, for
        /// example, a row has four cells: name, units, value 1, value 2.
        /// </summary>
        private static string[] CsvRow(string name, string units, string size, string value1, string value2, bool includeUnits, bool includeSize)
        {
            var row = new List<string> { name };
            if (includeUnits)
            {
                row.Add(units);
            }
            if (includeSize)
            {
                row.Add(size);
            }
            row.Add(value1);
            row.Add(value2);
            return row.ToArray();
        }

        private void LoadSources()
        {
            // Null when the view is not associated with a device; the last case can still take its
            // drive from the arguments.
            var device = AssociatedObject as IDevice;
            var file1 = GetArgument<string>(CompareHelper.FileToFile1Argument);
            var file2 = GetArgument<string>(CompareHelper.FileToFile2Argument);

            // The cases are tried in order: two file paths, then a file against the drive's
            // values, then a file against its defaults, and otherwise the drive against its
            // defaults.
            if (file1 != null && file2 != null)
            {
                Source1.Source = LoadFile(file1);
                Source2.Source = LoadFile(file2);
            }
            else if (Arguments != null && Arguments.ContainsKey(CompareHelper.FileToDriveValuesArgument))
            {
                Source1.Source = device;
                // The drive is Source1 and the file is Source2, so Compare takes the branch that
                // turns the entries round.
                Source2.Source = GetFile(Arguments[CompareHelper.FileToDriveValuesArgument]);
            }
            else if (Arguments != null && Arguments.ContainsKey(CompareHelper.FileToDefaultsArgument))
            {
                var file = GetFile(Arguments[CompareHelper.FileToDefaultsArgument]);
                Source1.Source = file;
                // No defaults are built when the file failed to load, which leaves Compare to
                // report nothing to compare, with LoadFile's error text.
                Source2.Source = file != null ? CreateDefaults(file) : null;
                _compareSettings.ComparingAgainstDefaults = true;
            }
            else
            {
                // A drive named in the arguments takes precedence over the view's associated
                // device.
                var drive = GetArgument<IDevice>(CompareHelper.DeviceToDefaultsArgument) ?? device;
                Source1.Source = drive;
                Source2.Source = drive != null ? CreateDefaults(drive) : null;
                _compareSettings.ComparingAgainstDefaults = true;
            }
        }

        /// <summary>
        /// Accepts an already loaded file, a path, or a file object's path; anything else gives
        /// null, which Compare reports as nothing to compare.
        /// </summary>
        private IParameterFile GetFile(object argument)
        {
            // The file commands pass the selected IFileObject, the drive commands a path.
            return argument as IParameterFile ?? (argument is string path ? LoadFile(path)
                : argument is IFileObject fileObject ? LoadFile(fileObject.FilePath) : null);
        }

        private IParameterFile LoadFile(string path)
        {
            var file = new ParameterFile();
            // Any status other than Ok logs the failure, puts the path and status in the status
            // text, and returns null rather than a partly loaded file.
            var status = file.Load(path);
            if (status != ParameterFileStatus.Ok)
            {
                Logger.Warn("Failed to load parameter file {0}: {1}", path, status);
                StatusText = string.Format(SR.CompareFileError, path, status);
                return null;
            }

            return file;
        }

        /// <summary>A device of the same configuration holding its default values.</summary>
        private IDevice CreateDefaults(IDeviceConfiguration configuration)
        {
            // The configuration passed in is the file or drive being compared, so the defaults
            // device is built from the same configuration.
            var defaults = _deviceManager?.CreateBasicDevice(configuration);
            if (defaults == null)
            {
                StatusText = string.Format(SR.CmpMissingDevicesConfig, configuration.Classifier);
            }

            return defaults;
        }

        private static string GetValuesStatus(List<CompareDifference> differences)
        {
            // Only value differences count towards the message, and readOnly is true when either
            // side of any of them is not writeable. For example, three value differences, one of
            // them on a read-only parameter, give SR.ParValuesDiffWithReadOnly formatted with 3.
            var values = differences.Where(d => d.Category == CompareCategory.Value).ToList();
            var readOnly = values.Any(d => (d.TargetValue as IParameter)?.Writeable == false || (d.SourceValue as IParameter)?.Writeable == false);
            switch (values.Count)
            {
                case 0:
                    return SR.ParValuesIdentical;
                case 1:
                    return readOnly ? SR.ParValuesOneReadonlyDifferent : SR.ParValuesOneDifferent;
                default:
                    return string.Format(readOnly ? SR.ParValuesDiffWithReadOnly : SR.ParValuesDiff, values.Count);
            }
        }

        private static string GetParameterName(IParameter parameter)
        {
            // Gives the parameter number, then a space and the caption.
            return $"{new ParameterNumber(parameter)} {parameter.Caption}";
        }

        private static string FormatValue(IParameter parameter, bool rawValue)
        {
            if (parameter == null)
            {
                return SR.NotDefined;
            }

            // Raw output, or any parameter that is not an enum, gives the plain value; an enum in
            // display form gives the value and its mnemonic caption, as in "3 : Caption".
            return !rawValue && parameter.Type == ParameterType.Enum
                ? string.Format("{0} : {1}", parameter.Value, parameter.MnemonicCaption)
                : parameter.Value.ToString();
        }

        private static DiffItem CreateDiffItem(CompareDifference difference)
        {
            var value1 = difference.TargetValue as IParameter;
            var value2 = difference.SourceValue as IParameter;
            var parameter = value1 ?? value2;
            // Parameter is null only when neither side holds a parameter.
            if (parameter == null)
            {
                // Configuration or slot entries: the two values are captions or slot numbers.
                return new DiffItem(DiffCategory.Major, difference.Category.ToString(),
                    new[] { difference.TargetValue?.ToString() ?? SR.None, difference.SourceValue?.ToString() ?? SR.None }, GetConfigurationNote(difference.Category));
            }

            // Value differences are Minor unless either side is read-only, in which case they are
            // Blocking. A Writeable difference is Blocking, and any other parameter category is
            // Major.
            var category = difference.Category == CompareCategory.Value
                ? (value1?.Writeable == false || value2?.Writeable == false ? DiffCategory.Blocking : DiffCategory.Minor)
                : (difference.Category == CompareCategory.Writeable ? DiffCategory.Blocking : DiffCategory.Major);
            return new DiffItem(category, GetParameterName(parameter), new[] { FormatValue(value1, false), FormatValue(value2, false) }, difference.Category.ToString());
        }

        private static string GetConfigurationNote(CompareCategory category)
        {
            // Family and Product share one message, and any other category falls back to
            // SR.MayBeManyDifferences.
            switch (category)
            {
                case CompareCategory.Mode:
                    return SR.CmpModesDifferent;
                case CompareCategory.Region:
                    return SR.CmpRegionsDifferent;
                case CompareCategory.Model:
                    return SR.CmpModelsDifferent;
                case CompareCategory.Version:
                    return SR.CmpFirmwareDifferent;
                case CompareCategory.Family:
                case CompareCategory.Product:
                    return SR.CmpNotSameFamily;
                default:
                    return SR.MayBeManyDifferences;
            }
        }

        private void OnExportCsv()
        {
            var options = new DlgCsvExportOptions();
            // Cancelling either the options dialog or the save dialog ends the export with nothing
            // written.
            if (options.ShowDialog() != true)
            {
                return;
            }

            // The suggested name is the prefix plus the local date and time to the second, so
            // repeated exports do not collide by default.
            var dialog = new SaveFileDialog
            {
                Filter = "CSV (*.csv)|*.csv",
                FileName = SR.DefaultFilenamePrefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv"
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                // Only I/O and access errors from writing are logged and shown to the user; any
                // other exception passes on to the caller.
                ExportCsv(dialog.FileName, options.IncludeHeader, options.IncludeUnits, options.IncludeSize, options.RawValues);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Logger.Error(e, "Failed to write the comparison to {0}", dialog.FileName);
                MessageDialog.Error(string.Format(SR.FailedToWriteToFile, dialog.FileName), SR.ErrorTitle);
            }
        }
    }
}
