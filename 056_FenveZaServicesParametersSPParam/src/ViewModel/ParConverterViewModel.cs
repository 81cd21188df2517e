using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.Utils.MVVM;
using FenveZa.Slots;
using FenveZa.Devices.Implementation;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;

namespace FenveZa.Services.Parameters.SPParameterFileConverter.ViewModel
{
    /// <summary>
    /// ViewModel for the ParConverter.
    /// </summary>
    public class ParConverterViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Marks the property that represents the drive's classifier.
        /// </summary>
        /// <remarks>
        /// All files, built with the version, will contain the property below
        /// to ensure that the classifier, in the XML file, is always up to date.
        /// </remarks>
        private const string ClassifierCheckProperty = "ClassifierCheck";

        /// <summary>
        /// The drive's classifier.
        /// </summary>
        private const string ClassifierCheckValue = "Family";

        /// <summary>
        /// Marks the property that represents the Merge flags.
        /// </summary>
        private const string MergeFlagsProperty = "MergeFlags";

        /// <summary>
        /// The value for the Merge flag.
        /// </summary>
        private const string MergeFlagsValue = "DriveAndMatchingOrEmptyOptions";

        /// <summary>
        /// The family code for Commander GT
        /// </summary>
        private const int GT8FamilyCode = 0;

        /// <summary>
        /// The family code for Commander SK
        /// </summary>
        private const int OLYFamilyCode = 1;

        /// <summary>
        /// The family name for Commander GT
        /// </summary>
        private const string GT8FamilyName = "GT";

        /// <summary>
        /// The family name for Commander SK
        /// </summary>
        private const string OLYFamilyName = "OL";

        /// <summary>
        /// The "Unidrive M" Product code.
        /// </summary>
        private const int UnidriveMProductCode = 1;

        /// <summary>
        /// The "Unidrive M" Olympian code.
        /// </summary>
        private const int OlympianProductCode = 6;

        /// <summary>
        /// The "Unidrive M" Product name.
        /// </summary>
        private const string UnidriveMProductName = @"Unidrive M700";

        /// <summary>
        /// The "Unidrive M" Olympian name (M400).
        /// </summary>
        private const string OlympianProductName = @"Unidrive M400";

        /// <summary>
        /// The default region (50 Hz) used by unidrive M.
        /// </summary>
        private const int FiftyHertzDefaultCode = 1233;

        /// <summary>
        /// The default region (60 Hz) used by unidrive M.
        /// </summary>
        private const int SixtyHertzDefaultCode = 1244;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// The output parameter file
        /// </summary>
        private string _outputParfile;

        /// <summary>
        /// Gets or sets the output parameter file.
        /// </summary>
        /// <value>
        /// The output parameter file.
        /// </value>
        public string OutputParfile
        {
            get { return _outputParfile; }
            set 
            { 
                _outputParfile = value;
                // The change is raised after the field is assigned, so bound controls read the new
                // path.
                this.RaisePropertyChanged("OutputParfile");
            }
        }

        /// <summary>
        /// Gets or sets the ObservableCollection of errors (ErrorItem).
        /// </summary>
        /// <value>
        /// All errors.
        /// </value>
        public ObservableCollection<ErrorItem> AllErrors { get; set; }

        /// <summary>
        /// Gets or sets the ObservableCollection of errors (ErrorItem).
        /// </summary>
        /// <value>
        /// All errors.
        /// </value>
        public ObservableCollection<ErrorItem> JustErrors { get; set; }

        /// <summary>
        /// This list of conversion messages is filled elsewhere and starts empty.
        /// </summary>
        public ObservableCollection<ErrorItem> Errors { get; set; }

        /// <summary>
        /// This is set once from the constructor argument and can be changed afterwards.
        /// </summary>
        public bool SkipReadOnly { get;  set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParConverterViewModel"/> class.
        /// </summary>
        /// <param name="skipReadonly">if set to <c>true</c> [skip readonly].</param>
        public ParConverterViewModel( bool skipReadonly)
        {
            // All three message lists start empty, so bindings never see a null collection.
            SkipReadOnly = skipReadonly;
            AllErrors = new ObservableCollection<ErrorItem>();
            AllErrors.Clear();
            this.JustErrors = new ObservableCollection<ErrorItem>();
            this.JustErrors.Clear();
            this.Errors = new ObservableCollection<ErrorItem>();
            this.Errors.Clear();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// This is one row of conversion results shown in the message lists. The drive type is
        /// fixed when the item is built and only affects how the destination parameter is
        /// displayed.
        /// </summary>
        public class ErrorItem
        {
            private LegacyParameterFileXml.DriveType _driveType;

            internal LegacyParameterFileXml.DriveType DriveType { get { return _driveType; } }

            internal ErrorItem(LegacyParameterFileXml.DriveType driveType)
            {
                this._driveType = driveType;
            }

            public string SpParam { get; set; }
            public string SpValue { get; set; }
            public string Gt8Param { get; set; }

            /// <summary>
            /// Returns the Gt8Param, but if the drive is an ELV then
            /// it will be converted to alphanumberic
            /// </summary>
            /// <value>
            /// The gt8 parameter for display.
            /// </value>
            public string Gt8ParamForDisplay
            {
                get
                {
                    // Only ELV drives get an alphanumeric display form. All other drive types show
                    // Gt8Param unchanged.
                    if (_driveType == LegacyParameterFileXml.DriveType.ELV)
                        return LegacyParameterFileXml.ToAlphaNumeric(this.Gt8Param);
                    else
                        return this.Gt8Param;
                }
            }
            public string Gt8Value { get; set;}
            public string ParameterDescription {get; set;}
            public string Comment { get; set; }
            public string GoodPar { get; set; }
            public string ParType { get; set; }
        }

        /// <summary>
        /// These grids are filled by the caller before WriteOutputFile runs. Gt8Values is indexed
        /// [menu, parameter] for the drive. Gt8ExValues is indexed [row, parameter] for the option,
        /// and row is offset by 70 on output.
        /// </summary>
        public readonly string[,] Gt8Values = new string[30, 100];
        public readonly string[,] Gt8ExValues = new string[30, 100];

        /// <summary>
        /// Writes the output file.
        /// </summary>
        /// <param name="driveType">Type of the drive.</param>
        /// <param name="driveName">Name of the drive.</param>
        /// <param name="spMode">The sp cntrl mode.</param>
        /// <param name="spRegion">The sp drive power 50/60Hz.</param>
        /// <param name="spVoltage">The sp voltage.</param>
        /// <param name="spCurrent">The rated current</param>
        /// <param name="decSep">The Dp separator.</param>
        public void WriteOutputFile( string driveType, 
                                     string driveName,
                                     string spMode, 
                                     string spRegion,
                                     string spVoltage, 
                                     string spCurrent,
                                     string decSep)
        {
            ParameterFile pf =  new ParameterFile { FileType = ParameterFileType.Drive, DisplayName = driveName };

            IClassifier c;
            // Any drive type other than the exact text "CommanderSK" is written as a Unidrive
            // M700.
            if (driveType == "CommanderSK")
            {
                c = new Classifier(-1, -1, -1)
                {
                    DeviceType = DeviceType.Drive,
                    Family = new Family(OLYFamilyName, OLYFamilyCode),
                    Product = new Product(OlympianProductName, OlympianProductCode),
                    DeviceName = OlympianProductName,
                };
                pf.Classifier = c;
            }
            else
            {
                c = new Classifier(-1, -1, -1)
                {
                    DeviceType = DeviceType.Drive,
                    Family = new Family(GT8FamilyName, GT8FamilyCode),
                    Product = new Product(UnidriveMProductName, UnidriveMProductCode),
                    DeviceName = UnidriveMProductName,
                };
                pf.Classifier = c;
            }

            // Int32.Parse is not guarded. Non-numeric or null mode text throws before anything is
            // saved, so no output file is written.
            pf.Mode = new Mode("" , Int32.Parse(spMode));

            // Set the Row Value for the Region
            long region = (spRegion == "1") ? SixtyHertzDefaultCode: FiftyHertzDefaultCode ;
            pf.Region = new Region("", region);

            // Voltage stays 0 when the text is missing or not an integer, and the conversion still
            // goes ahead.
            int voltage = 0;
            try
            {
                voltage = Convert.ToInt32(spVoltage);
            }
            catch (Exception)
            {
                // ignored
            }

            // The rated current is copied through as text without any parsing or range check.
            IModel m = new Model("Unknown", 0, 1)
            {
                Voltage = voltage,
                HDDriveRatedCurrentA = spCurrent
            };
            pf.Model = m;

            // Menu 0 and parameter 0 are never read here, so only slots [1..29, 1..99] of
            // Gt8Values reach the file. A value stored at index 0 in either dimension is silently
            // dropped.
            for (int b = 1; b < 30; ++b)
            {
                for (int a = 1; a < 100; ++a)
                {
                    decimal v;
                    // Null, empty or unparseable cells are skipped without adding any message. The
                    // drive's decimal separator is swapped for "." before an invariant parse, so
                    // with decSep "," the text "12,5" becomes 12.5. Thousands separators in the
                    // text are not normalised the same way.
                    if ((string.IsNullOrEmpty(this.Gt8Values[b, a])) || (!decimal.TryParse(this.Gt8Values[b, a].Replace( decSep,"."), NumberStyles.Number, CultureInfo.InvariantCulture, out v)))
                    {
                        continue;
                    }

                    pf.AddParameter(b, a, v);
                }
            }

            // The option classifier is built with fixed family and product codes, whatever the
            // source drive type.
            IClassifier c1 = new Classifier(-1, -1, -1)
            {
                DeviceType = DeviceType.Option,
                Family = new Family("Application", 300),
                Product = new Product("SM Applications Plus", 304)
            };
            IFileSlotData fsd2 = pf.AddOption(Slot.Third, c1);
            
            // Unlike the drive loop, this loop starts at 0. Every row is shifted by 70, so row 0
            // maps to menu 70 and row 29 to menu 99.
            for (int b = 0; b < 30; ++b)
            {
                for (int a = 0; a < 100; ++a)
                {
                    decimal v;
                    // Null and empty strings are treated as blank here. Unparseable text is skipped
                    // just as it is for drive values.
                    if ((string.IsNullOrEmpty(Gt8ExValues[b, a])) || (!decimal.TryParse(this.Gt8ExValues[b, a].Replace(decSep, "."), NumberStyles.Number, CultureInfo.InvariantCulture, out v)))
                    {
                        continue;
                    }

                    fsd2.AddParameter(b + 70, a, v); // from par 70.000
                }
            }

            // The option is added before its values are known. It is removed again when nothing
            // was added, so a file with no option values carries no empty third slot.
            if (!fsd2.Parameters.Any())
            {
                pf.RemoveOption(Slot.Third);
            }

            // The Graphical Tool needs this value to be correctly re-written
            pf.SetProperty(ClassifierCheckProperty, ClassifierCheckValue, true);
            pf.SetProperty(MergeFlagsProperty, MergeFlagsValue, true);

            // The file is written to whatever path OutputParfile holds at this point. That path
            // must be set before this method is called.
            pf.SaveAs(this.OutputParfile);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the ViewModel.
        /// </summary>
        /// <remarks>
        /// This method allows the user to act on a property when another is
        /// changed and may be useful when form fields are co-dependent.
        /// </remarks>
        /// <param name="propertyName">Name of the property.</param>
        public void VmPropertyChanged(string propertyName)
        {
            // This lets outside code raise change notification for any property name, for example
            // when co-dependent fields change together.
            this.RaisePropertyChanged(propertyName);
        }
        #endregion Public Methods

    }
}
