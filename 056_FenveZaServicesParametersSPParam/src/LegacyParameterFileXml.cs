namespace FenveZa.Services.Parameters.SPParameterFileConverter
{
    #region Namespace Using Directives

    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Services.Parameters.SPParameterFileConverter.Strings;
    using FenveZa.Services.Parameters.SPParameterFileConverter.ViewModel;
    using FenveZa.Utils;

    #endregion Namespace Using Directives

    /// <summary>
    /// Class which converts the legacy xml parameter file into the format used by the parameter ribbon viewer (GT8 ie Unidrive M).
    /// </summary>
    internal class LegacyParameterFileXml
    {
        #region Constant Fields

        /// <summary>
        /// The maximum number of parameters in a menu.
        /// </summary>
        public const int MaxNumberOfParameters = 100;

        /// <summary>
        /// The maximum number of menus.
        /// </summary>
        public const int MaxNumberOfMenus = 30;

        /// <summary>
        /// The maximum number of hidden menus.
        /// </summary>
        public const int MaxNumberOfHiddenMenus = 30;

        /// <summary>
        /// The file extension to use for log files.
        /// </summary>
        private const string LogFileExtension = ".txt";

        /// <summary>
        /// Unknown drive model is checked.
        /// </summary>
        private const string UnknownDriveModel = "Unknown";

        /// <summary>
        /// Unknown drive size string.
        /// </summary>
        private const string UnknownDriveSize = "Unknown";

        /// <summary>
        /// Version number of this file.
        /// </summary>
        private const int Version = 1;

        #endregion Constant Fields

        #region Fields

        /// <summary>
        /// Holds the converted file so it can be looked at here.
        /// </summary>
        public readonly string[,] Gt8ExValues = new string[MaxNumberOfHiddenMenus, MaxNumberOfParameters];

        /// <summary>
        /// Holds the converted file so it can be looked at here.
        /// </summary>
        public readonly string[,] Gt8Values = new string[MaxNumberOfMenus, MaxNumberOfParameters];

        /// <summary>
        /// File info object used for the filename to convert.
        /// </summary>
        private FileInfo _fi;

        /// <summary>
        /// Source filename.
        /// </summary>
        private readonly string _fileName;

        /// <summary>
        /// Test drive to check conversion.
        /// </summary>
        private IDrive _drive;

        /// <summary>
        /// Destination filename.
        /// </summary>
        private readonly string _convertedFileName;

        /// <summary>
        /// Used to skip read only parameters when converting.
        /// </summary>
        private readonly bool _skipReadOnly;

        /// <summary>
        /// A text file for logging messages.
        /// </summary>
        private StreamWriter _sw;

        #endregion Fields
        #region Enums

        /// <summary>
        /// The 3 types of drive we can convert to.
        /// </summary>
        public enum DriveType
        {
            /// <summary>
            /// Commander SK drive.
            /// </summary>
            OLY,

            /// <summary>
            /// Unidrive M or Affinity drive.
            /// </summary>
            GT8,

            /// <summary>
            /// Energy E300.
            /// </summary>
            ELV,
        }
        #endregion Enums

        #region Constructors and Destructors

        /// <summary>
        /// Initialises a new instance of the <see cref="LegacyParameterFileXml" /> class.
        /// </summary>
        /// <param name="file">Filename where the file value is stored.</param>
        /// <param name="skipRo">True if readonly parameters should be skipped.</param>
        /// <param name="drv">Test drive.</param>
        public LegacyParameterFileXml(string file, bool skipRo, IDrive drv)
        {
            _fileName = file;
            _drive = drv;
            _convertedFileName = Path.ChangeExtension(file, ".parfile");
            _skipReadOnly = skipRo;
            Errors = new ObservableCollection<ParConverterViewModel.ErrorItem>();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets the decimal separator taken from the legacy file.
        /// </summary>
        public string DecimalSeparator { get; private set; }

        /// <summary>
        /// Gets the forbidden parameters that are currently detected during conversion.
        /// </summary>
        /// <value>
        /// List of converted parameters with comments which indicate the problem.
        /// </value>
        public ObservableCollection<ParConverterViewModel.ErrorItem> Errors { get; private set; }

        public string SourceDriveType { get; set; }

        /// <summary>
        /// Gets the drive name take from the legacy file.
        /// </summary>
        public string DriveName { get; private set; }

        /// <summary>
        /// Gets the drive operating mode taken from the legacy file.
        /// </summary>
        public string DriveMode { get; private set; }

        /// <summary>
        /// Gets the drive localisation region taken from the legacy file.
        /// </summary>
        public string DriveRegion { get; private set; }

        /// <summary>
        /// Gets the drive source supply voltage taken from the legacy file.
        /// </summary>
        public string DriveVoltage { get; private set; }

        /// <summary>
        /// Gets the drive maxmimum source supply current, taken from the
        /// legacy file.
        /// </summary>
        public string DriveCurrent { get; private set; }

        /// <summary>
        /// Gets the logfile name.
        /// </summary>
        public string TextFileName { get; private set; }

        /// <summary>
        /// Gets the number of multioption problems in this file - 301-302-305.
        /// </summary>
        public int MultiOption { get; private set; }

        /// <summary>
        /// The type of drive we will save parameter file for.
        /// </summary>
        public DriveType TargetDriveType { get; private set; }

        #endregion Public Properties
        #region Public Methods and Operators

        /// <summary>
        /// Convert a legacy parameter file object.
        /// </summary>
        /// <returns>Success 1 or failure values.</returns>
        public ParameterFileStatus ConvertLegacyFile(
            out string convfile,
            IDrive targetDrive)
        {
            convfile = _convertedFileName;
            string sep;
            ParameterFileStatus status = ConvertParams(out sep, targetDrive);
            DecimalSeparator = sep;
            return status;
        }

        public ParameterFileStatus ConvertParams(out string sep, IDrive targetDrive)
        {
            DriveName = "My Drive";
            DriveMode = "1";
            DriveRegion = "0";
            DriveVoltage = "400";
            DriveCurrent = "0";

            string driveType = "SP";
            string driveSize = "1";
            sep = ".";

            Errors.Clear();

            // Both arrays are reset to empty strings on every call. SetArray treats empty as
            // "unset", so stale values from a previous conversion would otherwise win over new
            // zeros.
            for (int i = 0; i < MaxNumberOfMenus; i++)
            {
                for (int j = 0; j < MaxNumberOfParameters; j++)
                {
                    Gt8Values[i, j] = "";
                }
            }

            for (int i = 0; i < MaxNumberOfHiddenMenus; i++)
            {
                for (int j = 0; j < MaxNumberOfParameters; j++)
                {
                    Gt8ExValues[i, j] = "";
                }
            }

            // Status -1 covers every failure before the drive element is read: no filenames, an
            // unopenable file, or a wrong or empty root element.
            if (_fileName == null || _convertedFileName == null)
            {
                return (ParameterFileStatus)(-1);
            }

            XmlReader reader;
            try
            {
                reader = XmlReader.Create(_fileName);
            }
            catch (Exception)
            {
                return (ParameterFileStatus)(-1);
            }

            string message = "";
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.Name == "CTSoftParamFile")
                {
                    // decsep may be absent, and GetAttribute then gives null. The replace step
                    // later skips a null separator.
                    sep = reader.GetAttribute("decsep");
                    DecimalSeparator = sep;
                }
                else
                {
                    message = "Invalid CTSoft parameter filename xml format - invalid root element";
                }
            }
            else
            {
                message = "Invalid CTSoft parameter filename xml format - no content";
            }

            if (message != "")
            {
                return (ParameterFileStatus)(-1);
            }

            // Any target that is neither SK nor Elv is treated as GT8. This choice selects both
            // the drive types accepted and the mapping file loaded.
            if (targetDrive.Classifier.IsOneOf(DriveProducts.UnidriveSK))
            {
                TargetDriveType = DriveType.OLY;
            }
            else if (targetDrive.Classifier.IsOneOf(DriveProducts.Elv))
            {
                TargetDriveType = DriveType.ELV;
            }
            else
            {
                TargetDriveType = DriveType.GT8;
            }

            // The firmware version is read once here and passed down, so minFirmware attributes in
            // the mapping file are compared against the target drive and not the source file.
            var mappingFileFirmWareVersion = new SemanticVersion(targetDrive.Classifier.FirmwareVersion);

            bool last = true;
            string sId = "0";
            MultiOption = 0;

            var doc = new XmlDocument();
            XmlNode root = null;
            // Single forward pass over the legacy file. A drive, option or parameter element is
            // handled as the reader reaches it, so the drive element must come before any
            // parameter, because it loads the mapping root and opens the log writer.
            while (reader.Read())
            {
                if (reader.MoveToContent() != XmlNodeType.Element)
                {
                    continue;
                }

                // Loads from the xml file
                if (reader.Name == "drive")
                {
                    string type = reader.GetAttribute("type");
                    // Accept only source types that pair with the target chosen above: CommanderSK
                    // to OLY, UnidriveSP or ESDrive to ELV, and the SP, PV, Affinity and Digitax
                    // family to GT8. A known type paired with the wrong target returns -10, and an
                    // unrecognised type returns -12.
                    if (!(type == "CommanderSK" && TargetDriveType == DriveType.OLY) 
                        && 
                         !((type == "UnidriveSP" || type == "ESDrive") && TargetDriveType == DriveType.ELV)
                        &&
                        !((type == "UnidriveSP" || type == "Unidrive PV" || type == "Affinity" || type == "Digitax ST Plus" || type == "Digitax ST Base" ||
                        type == "Digitax ST EZMotion" || type == "Digitax ST Indexer") && TargetDriveType == DriveType.GT8))
                    {
                        if (type == "UnidriveSP" || type == "Unidrive PV" || type == "Affinity" || type == "Digitax ST Plus" || type == "Digitax ST Base" ||
                            type == "Digitax ST EZMotion" || type == "Digitax ST Indexer" || type == "ESDrive" || type == "CommanderSK")
                        {
                            return (ParameterFileStatus)(-10); // Wrong drive
                        }

                        return (ParameterFileStatus)(-12); // not a valid drive
                    }

                    try
                    {
                        // Mapping files are loaded from the folder of the executing assembly. A
                        // null folder leaves doc empty, so root stays null and the call returns
                        // -10.
                        string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        if (path != null)
                        {
                            if (TargetDriveType == DriveType.OLY)
                            {
                                doc.Load(Path.Combine(path, "SK_OLYparmap.xml"));
                            }
                            else if (TargetDriveType == DriveType.ELV)
                            {
                                doc.Load(Path.Combine(path, "ES_E300parmap.xml"));
                            }
                            else
                            {
                                doc.Load(Path.Combine(path, "SP_GT8parmap.xml"));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return (ParameterFileStatus)(-10);
                    }
                    root = doc.DocumentElement;

                    if (root == null)
                    {
                        return (ParameterFileStatus)(-10);
                    }

                    // Record the source drive type
                    SourceDriveType = type;

                    DriveMode = reader.GetAttribute("mode");
                    // Mode "0" in the legacy file is treated the same as mode "1". The mode
                    // attribute of mapping entries is checked against "1" to "4".
                    if (DriveMode == "0")
                    {
                        DriveMode = "1";
                    }

                    DriveName = reader.GetAttribute("name");
                    string driveModel = reader.GetAttribute("model");
                    if (string.IsNullOrEmpty(driveModel))
                    {
                        driveModel = UnknownDriveModel;
                    }

                    DriveRegion = reader.GetAttribute("OEMreg");
                    DriveVoltage = reader.GetAttribute("voltage");
                    DriveCurrent = reader.GetAttribute("current");

                    if (string.IsNullOrEmpty(DriveMode))
                    {
                        return (ParameterFileStatus)(-13); // Incompatible
                    }

                    // Compatibility is decided by substring, so any model containing "BA" also
                    // covers "BAMA". A missing model was replaced with "Unknown" above and is let
                    // through.
                    if (!driveModel.Contains("SP")
                        && !driveModel.Contains("BA")
                        && !driveModel.Contains("BAMA")
                        && !driveModel.Contains("DST")
                        && !driveModel.Contains("SK")
                        && driveModel != UnknownDriveModel)
                    {
                        return (ParameterFileStatus)(-13); // Incompatible
                    }

                    driveType = GetDriveType(type, driveModel);
                    driveSize = GetDriveSize(driveModel);

                    // The log sits beside the converted file with a .txt extension, for example
                    // settings.xml gives settings.parfile and settings.txt. CreateText overwrites
                    // any earlier log.
                    TextFileName = Path.ChangeExtension(_convertedFileName, LogFileExtension);
                    try
                    {
                        _fi = new FileInfo(TextFileName);
                        _sw = _fi.CreateText();
                        _sw.Write(SR.HeaderStr, Version);
                        _sw.WriteLine();
                        _sw.Write("Drive name = " + DriveName + "  type = " + driveType + "  model = " + driveModel +
                                    "  mode = " + DriveMode + "  size = " + driveSize);
                        _sw.WriteLine();
                    }
                    catch (Exception ex)
                    {
                        string error = ex.Message;
                        return (ParameterFileStatus)(-8);
                    }
                }

                // The option id stays in sId for every later parameter until the next option
                // element. A parameter is therefore attributed to the most recent option seen.
                if (reader.Name == "option")
                {
                    sId = reader.GetAttribute("id");
                    // Once any of these multi-option ids is seen, last becomes false and never
                    // returns to true in this pass. From then on, parameters are converted only
                    // while the current option is one of these four ids.
                    if (sId == "301" || sId == "302" || sId == "304" || sId == "305")
                    {
                        // Count 4 multoptions cases and then handle after
                        MultiOption++;
                        last = false;
                    }
                }

                if (reader.Name == "parameter")
                {
                    string sMenuParam = reader.GetAttribute("num");
                    if (sMenuParam == null)
                    {
                        return (ParameterFileStatus)(-9); // No num field for parameter
                    }

                    // Before any multi-option element appears, last is true and every parameter is
                    // converted, including those under other option ids.
                    if (last || sId == "301" || sId == "302" || sId == "304" || sId == "305")
                    {
                        string value = reader.GetAttribute("value");
                        if (value != null && sep != null)
                        {
                            // Legacy values may use a locale decimal separator, for example "1,5"
                            // with decsep ",". These are normalised to "." so the
                            // invariant-culture parsing further down reads them as 1.5.
                            value = value.Replace(sep, ".");
                        }

                        GetConvertParametersOuter(mappingFileFirmWareVersion, DriveMode, driveType, driveSize, root, sMenuParam,
                            value, sId);
                    }
                }
            }

            // _sw is only created when a drive element is processed. A file with no drive element
            // reaches here with _sw null.
            _sw?.Flush();
            _sw?.Close();
            _sw = null;

            return (ParameterFileStatus)1;
        }
        #endregion Public Methods and Operators
        #region Methods

        /// <summary>
        /// Converts the specified string of format 30.99 to 3099.
        /// Used instead of ToString() which removes the zeros prepended to single numbers.
        /// </summary>
        /// <param name="value">30.99.</param>
        /// <returns>3099.</returns>
        internal static string ToAlphaNumeric(string value)
        {
            string output = "-";
            // Anything other than exactly one '.' returns "-". A non-numeric part throws from
            // Convert.ToInt32.
            string[] components = value.Split(new[] { '.' });
            if (components.Length == 2)
            {
                int menu = Convert.ToInt32(components[0]);
                int prm = Convert.ToInt32(components[1]);
                string menuLetter = "A";
                if (menu > 0)
                {
                    // Menus become letters in base 26 with A as 0. Menu 5 gives "F"; menu 27 gives
                    // multiA 0 and mod 1, so "AB". Menu 0 stays "A". Example: "30.99" gives
                    // "BE.99".
                    int multiA = menu / 26 - 1;
                    int mod = menu % 26;
                    menuLetter = multiA < 0
                        ? Convert.ToString((char)('A' + mod))
                        : Convert.ToString((char)('A' + multiA)) + Convert.ToString((char)('A' + mod));
                }

                // The parameter is padded to two digits, so "3.5" becomes "D.05".
                output = $"{menuLetter}.{prm:D2}";
            }

            return output;
        }

        /// <summary>
        /// Takes a legacy drive type (saved as drive name in files) and derives the equivalent Unidrive M or Commander SK type for import.
        /// </summary>
        /// <param name="type">The legacy type e.g. "UnidriveSP".</param>
        /// <param name="driveModel">The drive model (if there was one).</param>
        /// <returns>String of "SP", "SK", etc (equivalent of our devicepage tag).</returns>
        private static string GetDriveType(string type, string driveModel)
        {
            if (driveModel == UnknownDriveModel)
            {
                switch (type)
                {
                    case "CommanderSK":
                        return "SK";
                    case "UnidriveSP":
                    case "Unidrive PV":
                        return "SP";
                    case "Affinity":
                        return "AFF";
                    case "Digitax ST Plus":
                    case "Digitax ST Base":
                    case "Digitax ST EZMotion":
                    case "Digitax ST Indexer":
                        return "DST";
                    case "ESDrive":
                        return "ES";
                    default:
                        return "SP";
                }
            }

            // Checks run in order. A model containing both "SK" and "SP" is typed "SK", and "BAMA"
            // is already caught by the "BA" test, so its own branch never decides the result.
            if (driveModel.Contains("SK"))
            {
                return "SK";
            }

            if (driveModel.Contains("SP"))
            {
                return "SP";
            }

            if (driveModel.Contains("BA"))
            {
                return "AFF";
            }

            if (driveModel.Contains("BAMA"))
            {
                return "AFF";
            }

            if (driveModel.Contains("DST"))
            {
                return "DST";
            }

            return "SP";
        }

        /// <summary>
        /// Takes a legacy drive model (saved as drive model in files) and derives the equivalent Unidrive M or Commander SK size for import.
        /// </summary>
        /// <param name="driveModel">The drive model (if there was one) e.g. "01100150R0" the drive language code.</param>
        /// <returns>String of "1", "2", etc (equivalent of our devicepage drive size tag).</returns>
        private static string GetDriveSize(string driveModel)
        {
            if (driveModel == UnknownDriveModel)
            {
                return UnknownDriveSize;
            }

            // The size is taken from a fixed position per model family: the third character for
            // SK, two before the first 'X' for SP, and one after 'T' for DST. BAMA is tested
            // before BA because every BAMA model also contains "BA".
            if (driveModel.Contains("SK"))
            {
                return driveModel.Substring(2, 1);
            }

            if (driveModel.Contains("SP"))
            {
                // If the model has no 'X', IndexOf returns -1 and the start index becomes -3, so
                // Substring throws.
                return driveModel.Substring(driveModel.IndexOf('X') - 2, 1);
            }

            if (driveModel.Contains("BAMA"))
            {
                return driveModel.Substring(driveModel.IndexOf('B') + 4, 1);
            }

            if (driveModel.Contains("BA"))
            {
                return driveModel.Substring(driveModel.IndexOf('B') + 2, 1);
            }

            if (driveModel.Contains("DST"))
            {
                return driveModel.Substring(driveModel.IndexOf('T') + 1, 1);
            }

            // Returns "Unknown", the same text as UnknownDriveSize. A size that is not recognised
            // is therefore handled like a missing model in GetActionCode11ConvertedValue.
            return UnknownDriveModel;
        }

        /// <summary>
        /// Scales a value according to the legacy drive type and frame size.
        /// </summary>
        /// <param name="driveType">Type of drive to be converted to.</param>
        /// <param name="driveSizeText">The new frame size as a string.</param>
        /// <param name="inputValueText"> the parameter being converted to.</param>
        /// <param name="drive">Our equivalent drive object.</param>
        /// <returns>Converted value.</returns>
        private static double? GetActionCode11ConvertedValue(
            string driveType,
            string driveSizeText,
            string inputValueText,
            IDrive drive)
        {
            // Parsed with the invariant culture, so the value must already use "." (see the decsep
            // replacement). Example: "2.5" on size 7 gives 0.025, on size 3 gives 2.5, and on DST
            // gives 25.
            double inputValue = Convert.ToDouble(inputValueText, NumberFormatInfo.InvariantInfo);

            // Zero is returned before any size lookup, so a zero value never needs the drive
            // object.
            if (inputValue == 0)
            {
                return 0;
            }

            if (driveType == "DST")
            {
                return inputValue * 10;
            }

            int driveSize;

            if (driveSizeText == UnknownDriveSize)
            {
                // With no size in the file, the frame size comes from the drive passed to the
                // constructor, which must implement IDeviceConfiguration.
                driveSize = drive.Model.FrameSize;
            }
            else
            {
                driveSize = Convert.ToInt32(driveSizeText);
            }

            // default
            if (driveSize == 0)
            {
                return inputValue * 10;
            }

            // Frame 6 and above scales by 1/100. Frames 1 to 5 keep the value unchanged.
            return driveSize >= 6 ? inputValue / 100 : inputValue;
        }

        private void SetArray(int menu, int param, string value)
        {
            // Only menus 1 to 29 and parameters 1 to 99 are stored. Index 0 and anything out of
            // range is dropped silently, for example "0.000" targets.
            if (menu >= 1 && menu < MaxNumberOfMenus
                && param >= 1 && param < MaxNumberOfParameters)
            {
                // A non-zero value already stored is never replaced by "0". If several mapping
                // entries write the same slot, a real setting survives a later default zero. Any
                // non-zero value overwrites.
                if (string.IsNullOrEmpty(Gt8Values[menu, param])
                    || Gt8Values[menu, param] == "0")
                {
                    Gt8Values[menu, param] = value;
                }
                else if (value != "0")
                {
                    Gt8Values[menu, param] = value;
                }
            }
        }

        /// <summary>
        /// Adds an item to the table used for conversion problem reporting.
        /// </summary>
        /// <param name="legacyMenuParam">The original sp menu.param (i.,e., legacy drive) location.</param>
        /// <param name="legacyValue">The original sp parameter value.</param>
        /// <param name="description">The description of the sp parameter.</param>
        /// <param name="newMenuParam">The newMenu.param where it is in the new (i.e., target) gtp8 drive.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="comment">A comment to explain what has been done to convert the sp parameter to a new gt8 (or other) drive.</param>
        /// <param name="goodPar">An indicator of whether the parameter was standard (Y) or special (N).</param>
        /// <param name="parType">Parameter type.</param>
        private void AddGridItem(string legacyMenuParam, string legacyValue, string description, string newMenuParam, string newValue, string comment, string goodPar, string parType)
        {
            ParConverterViewModel.ErrorItem item = new ParConverterViewModel.ErrorItem(TargetDriveType)
            {
                SpParam = legacyMenuParam,
                SpValue = legacyValue,
                ParameterDescription = description,
                Gt8Param = newMenuParam,
                Gt8Value = newValue,
                Comment = comment,
                GoodPar = goodPar,
                ParType = parType
            };
            Errors.Add(item);
        }

        /// <summary>
        /// Writes a string to the record of what has been done.
        /// </summary>
        /// <param name="param">Menu.param from legacy.</param>
        /// <param name="descr">Parameter description.</param>
        /// <param name="gt8Param">Converted menu.param.</param>
        /// <param name="comment">Comment explaining conversion.</param>
        /// <param name="value">Converted value.</param>
        private void WriteTextLinestring(string param, string descr, string gt8Param, string comment, string value)
        {
            // One line per converted parameter. _sw must be open, so this relies on the drive
            // element having been read first.
            string writeValue = "SP parameter = " + param + "  " + descr + "  Unidrive M parameter = "
                                + gt8Param + "  value = " + value + "  " + comment;
            _sw.Write(writeValue);
            _sw.WriteLine();
        }

        /// <summary>
        /// Checks if the parameter is of type source, destination.
        /// Source and destinations are typically
        /// Source 70.001
        /// 02.034, 434, 09.113, 20584
        /// 6593 Destination
        /// 432, 6301,00.000
        /// </summary>
        /// <param name="root">xml doc containing parameter mappings.</param>
        /// <param name="input">Source in legacy.</param>
        /// <returns>The GT8 value.</returns>
        private string ConvertSourceDestinationToTarget(XmlNode root, string input)
        {
            string output = "0.000";
            // Empty values and zero sources ("0.x" or "00.x") map to "0.000". A non-zero source
            // with no mapping entry or GT8param also gives "0.000", which callers treat as "not
            // transformable".
            if (!string.IsNullOrEmpty(input) && !input.StartsWith("0.") && !input.StartsWith("00."))
            {
                // The input is placed directly inside the XPath literal, so a value containing an
                // apostrophe breaks the query.
                XmlNodeList nodes = root.SelectNodes("Parameter[@num='" + input + "']");
                if (nodes != null && nodes.Count > 0)
                {
                    XmlNode gt8 = nodes[0].SelectSingleNode("GT8param");
                    if (gt8 != null)
                    {
                        output = gt8.InnerText;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Converts a parameter and inserts corresponding data in table.
        /// </summary>
        /// <param name="targetDriveFirmwareVersion">The firmwareMajor Digit of the connected drive to filter parameter mapping.</param>
        /// <param name="mode">Mode of source drive.</param>
        /// <param name="type">Type of source drive.</param>
        /// <param name="size">Size of source drive.</param>
        /// <param name="root">Table of parameter conversion mappings.</param>
        /// <param name="spMenuParam">Source drive menu.parameter.</param>
        /// <param name="spValue">Source drive value.</param>
        /// <param name="optionID">Multi-options value.</param>
        /// <returns>True if successful.</returns>
        private bool GetConvertParametersOuter(SemanticVersion targetDriveFirmwareVersion, string mode, string type, string size, XmlNode root, string spMenuParam, string spValue, string optionID)
        {
            string gt8Value = spValue;
            bool rc = true;

            // this section is basic Unidrive M parameters
            if (TargetDriveType == DriveType.GT8 && optionID != "0")
            {
                if (Convert.ToDouble(spMenuParam, NumberFormatInfo.InvariantInfo) >= 70
                    && Convert.ToDouble(spMenuParam, NumberFormatInfo.InvariantInfo) < 79)
                {
                    int pos = spMenuParam.IndexOf('.');
                    short mnu = Convert.ToInt16(spMenuParam.Substring(0, pos));
                    short prm = Convert.ToInt16(spMenuParam.Substring(pos + 1));
                    // The parameter is padded to three digits, for example "71.5" gives "71.005".
                    string gt8Param = mnu.ToString() + "." + prm.ToString("d3");
                    string comment = SR.GoodConvert;

                    string[] menuLetter = { "P", "Q", "R", "S", "T", "U", "V", "W", "X" };
                    // The letter array covers menus 70 to 78, matching the range test.
                    string desc = "_" + menuLetter[mnu - 70] + prm.ToString() + "%";

                    AddGridItem(spMenuParam, spValue, desc, gt8Param, gt8Value, comment, "Y", "RW");
                    Gt8ExValues[mnu - 70, prm] = spValue;

                    WriteTextLinestring(spMenuParam, desc, gt8Param, comment, gt8Value);
                    return true;
                }
            }

            XmlNodeList nodes = root.SelectNodes("Parameter[@num='" + spMenuParam + "']");

            if (nodes == null || nodes.Count == 0)
            {
                // Special option didn't match list
                AddGridItem(spMenuParam, spValue, SR.Unknown, "-", "-", SR.Unknown2, "N", string.Empty);
                WriteTextLinestring(spMenuParam, SR.Unknown, "-", SR.Unknown2, "-");
                return false;
            }

            // Every matching mapping entry is applied, so one legacy parameter can write several
            // targets and add several grid rows. rc short-circuits, so after the first false the
            // remaining matches are skipped.
            foreach (XmlNode node in nodes)
            {
                // First check attributes
                bool match = true;
                // An entry matches only if every drive and mode attribute agrees and the target
                // firmware is at least minFirmware. Other attributes are ignored.
                foreach (XmlAttribute attr in node.Attributes)
                {
                    if (attr.Name == "num")
                    {
                        continue;
                    }

                    if (attr.Name == "drive")
                    {
                        if (attr.Value == type)
                        {
                            continue;
                        }

                        match = false;
                        break;
                    }
                    else if (attr.Name == "mode")
                    {
                        bool chk = true;
                        // Modes other than "1" to "4" leave chk true, so mode-restricted entries
                        // then match any mode.
                        switch (mode)
                        {
                            case "1":
                                chk = attr.Value == "OPL";
                                break;
                            case "2":
                                chk = attr.Value == "CLV";
                                break;
                            case "3":
                                chk = attr.Value == "SVO";
                                break;
                            case "4":
                                chk = attr.Value == "RGN";
                                break;
                        }

                        if (chk)
                        {
                            continue;
                        }

                        match = false;
                        break;
                    }
                    else if (attr.Name == "minFirmware")
                    {
                        var minFldrFw = new SemanticVersion(attr.Value);
                        if (targetDriveFirmwareVersion < minFldrFw)
                        {
                            match = false;
                            break;
                        }
                    }
                }

                if (match)
                {
                    rc = rc && GetConvertParametersInner(node, mode, type, size, root, spMenuParam, spValue, gt8Value, optionID);
                }
            }

            return rc;
        }

        /// <summary>
        /// Inner loop for getting converted params.
        /// All the basic iteration has been done in another method
        /// this method tries to do the conversions.
        /// </summary>
        /// <param name="node">The Xml node we're starting from.</param>
        /// <param name="mode">Drive mode.</param>
        /// <param name="type">Drive type.</param>
        /// <param name="size">Drive size.</param>
        /// <param name="root">Mapping document XML node.</param>
        /// <param name="spMenuParam">Legacy drive menu.parameter.</param>
        /// <param name="spValue">Legacy drive value.</param>
        /// <param name="gt8Value">Converted drive value.</param>
        /// <param name="optionID">Option indicator.</param>
        /// <returns>True if conversion was successful.</returns>
        private bool GetConvertParametersInner(
            XmlNode node,
            string mode,
            string type,
            string size,
            XmlNode root,
            string spMenuParam,
            string spValue,
            string gt8Value,
            string optionID)
        {
            XmlNode readWrite = node.SelectSingleNode("RW_RO");
            XmlNode uspDescription = node.SelectSingleNode("USPdesc");
            XmlNode matchNode = node.SelectSingleNode("Match");

            if (readWrite == null || uspDescription == null || matchNode == null)
            {
                AddGridItem(spMenuParam, spValue, SR.Unknown, "-", "-", SR.Unknown3, "N", string.Empty);
                WriteTextLinestring(spMenuParam, SR.Unknown, "-", SR.Unknown3, "-");

                return false;
            }

            string parameterType = readWrite.InnerText;
            // Read-only parameters that are skipped count as success and leave no grid row or log
            // line.
            if (parameterType == "RO" && _skipReadOnly == true)
            {
                return true;
            }

            string uspDescText = uspDescription.InnerText;
            string mappingPossibility = matchNode.InnerText;

            XmlNode gt8ParamNode = node.SelectSingleNode("GT8param");

            // A missing GT8param is only allowed for "N" entries, which map to nowhere.
            if (gt8ParamNode == null && mappingPossibility != "N")
            {
                AddGridItem(spMenuParam, spValue, SR.Unknown, "-", "-", SR.Unknown3, "N", parameterType);
                WriteTextLinestring(spMenuParam, SR.Unknown, "-", SR.Unknown3, "-");
                return false;
            }

            string gt8ParamText = "0.000";
            if (gt8ParamNode != null)
            {
                gt8ParamText = gt8ParamNode.InnerText;
            }

            XmlNode actionCodeNode = node.SelectSingleNode("ActionCode");
            int actionCode = 0;
            if (actionCodeNode != null)
            {
                actionCode = Convert.ToInt16(actionCodeNode.InnerText);
            }

            XmlNode commentNode = node.SelectSingleNode("Comment");
            string comment = commentNode != null ? commentNode.InnerText : string.Empty;

            // Action code 11 is handled before the match type, so it applies whatever the Match
            // value is. The value is written with six decimals, for example 2.5 becomes
            // "2.500000".
            if (actionCode == 11)
            {
                double? actionCode11ConvertedValue = GetActionCode11ConvertedValue(type, size, gt8Value, _drive);

                // GetActionCode11ConvertedValue never returns null in the shown code, so this
                // branch is kept for completeness only.
                if (!actionCode11ConvertedValue.HasValue)
                {
                    comment = SR.NoConvertBecauseModelMissing;
                    AddGridItem(spMenuParam, spValue, uspDescText, gt8ParamText, gt8Value, comment, "N", parameterType);
                    WriteTextLinestring(spMenuParam, uspDescText, "none", comment, string.Empty);

                    return true;
                }

                gt8Value = actionCode11ConvertedValue.Value.ToString("F6", CultureInfo.InvariantCulture);
                AddGridItem(spMenuParam, spValue, uspDescText, gt8ParamText, gt8Value, comment, "P", parameterType);

                int pos = gt8ParamText.IndexOf('.');
                short mnu = Convert.ToInt16(gt8ParamText.Substring(0, pos));
                short prm = Convert.ToInt16(gt8ParamText.Substring(pos + 1));

                SetArray(mnu, prm, gt8Value);

                WriteTextLinestring(spMenuParam, uspDescText, gt8ParamText, comment, gt8Value);
                return true;
            }

            if (mappingPossibility == "N")
            {
                if (comment == "")
                {
                    comment = SR.NoConvert;
                }

                AddGridItem(spMenuParam, spValue, uspDescText, "-", "-", comment, "N", parameterType);
                WriteTextLinestring(spMenuParam, uspDescText, "-", comment, string.Empty);
                return true;
            }

            if (mappingPossibility == "Y")
            {
                if (comment == "")
                {
                    comment = SR.GoodConvert;
                }

                AddGridItem(spMenuParam, spValue, uspDescText, gt8ParamText, gt8Value, comment, "Y", parameterType);
                int pos = gt8ParamText.IndexOf('.');
                short mnu = Convert.ToInt16(gt8ParamText.Substring(0, pos));
                short prm = Convert.ToInt16(gt8ParamText.Substring(pos + 1));

                // Menus 30 to 69 fall between the two arrays and are reported but not stored.
                if (mnu < MaxNumberOfMenus)
                {
                    SetArray(mnu, prm, gt8Value);
                }
                else if (mnu >= 70)
                {
                    Gt8ExValues[mnu - 70, prm] = gt8Value;
                }

                WriteTextLinestring(spMenuParam, uspDescText, gt8ParamText, comment, gt8Value);
                return true;
            }

            if (mappingPossibility == "P")
            {
                if (comment == "")
                {
                    comment = SR.PartConvert;
                }

                // Convert the mnu.prm for the drive we are going to
                int pos = gt8ParamText.IndexOf('.');
                short gt8Mnu = Convert.ToInt16(gt8ParamText.Substring(0, pos));
                short gt8Prm = Convert.ToInt16(gt8ParamText.Substring(pos + 1));

                // Convert the mnu.prm for the legacy drive we are converting from
                pos = spMenuParam.IndexOf('.');
                short spMnu = Convert.ToInt16(spMenuParam.Substring(0, pos));
                short spPrm = Convert.ToInt16(spMenuParam.Substring(pos + 1));

                string status = "P";

                // Action codes change the value and can write to extra slots. Those that set
                // status "Y" report the result as a full conversion; the rest stay "P". The grid
                // and log show gt8ParamText and the final gt8Value.
                switch (actionCode)
                {
                    case 1:
                        // Pads the fractional part with a leading zero, for example "6.38" becomes
                        // "6.038". A value without '.' makes IndexOf return -1, so Substring
                        // throws.
                        int decIndex = gt8Value.IndexOf('.');
                        string wholepart = gt8Value.Substring(0, decIndex);
                        string decPart = "0" + gt8Value.Substring(decIndex + 1);
                        gt8Value = wholepart + "." + decPart;

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;
                    case 2:
                        // Need to store the 00.062 for use when we are doing 62 and 63 we then use the value to calc 63
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        if (gt8Mnu == 5 && gt8Prm == 30)
                        {
                            double val1 = Convert.ToDouble(Gt8Values[5, 29], NumberFormatInfo.InvariantInfo);
                            double val2 = Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo);
                            double result = (val1 + val2) / 2;
                            result = Math.Round(result, 1);
                            SetArray(5, 62, result.ToString(CultureInfo.InvariantCulture));
                            result = (Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo) + 100) / 2;
                            result = Math.Round(result, 1);
                            SetArray(5, 63, result.ToString(CultureInfo.InvariantCulture));
                        }

                        status = "Y";
                        break;
                    case 3:
                        // Double so that we get equivalent acceleration (as GT8 base level is half of SP)
                        int val = Convert.ToInt32(gt8Value) * 2;
                        gt8Value = val.ToString();
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;
                    case 4:
                        // Gt8 less than huntNoSto not less than on an SP - but this shouldn't happen.
                        val = Convert.ToInt32(gt8Value);
                        // Inverts the value: any positive number becomes 0, and zero or a negative
                        // number becomes 1.
                        val = val > 0 ? 0 : 1;
                        gt8Value = val.ToString();
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 5:
                        // Used PID for Unidrive-M only if control mode is 9-11
                        switch (Gt8Values[3, 38]) // 6.44
                        {
                            case "9":
                            case "8":
                            case "7":
                                SetArray(spMnu, spPrm, gt8Value); // Copy to source (to be used as dest for feedback)
                                gt8ParamText = "3.041";
                                break;
                            case "11":
                            case "10": // Closed loop with control word and closed loop with position feedback
                                SetArray(spMnu, spPrm, "0"); // Copy to source (to be used as dest for feedback)
                                SetArray(3, 48, gt8Value); // lf,ND source source
                                break;
                            default:
                                // Force default for control mode
                                SetArray(spMnu, spPrm, "0"); // Copy to source (to be used as dest for feedback)
                                gt8ParamText = "3.041";
                                break;
                        }

                        break;

                    case 6:
                        if (gt8Value == "1")
                        {
                            gt8Value = "1023";
                        }

                        SetArray(3, 76, gt8Value);
                        break;

                    case 7:
                        double attenVal = Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo);
                        // Picks the nearest power-of-two step: above 0.5 gives 0, about 0.25 gives
                        // 1, down to below 0.0313 giving 5. Values falling in the small gaps, for
                        // example 0.03125 to 0.0313, match no branch and keep the original text.
                        if (attenVal > 0.5)
                        {
                            gt8Value = "0";
                        }
                        else if (attenVal > 0.25 && attenVal < 0.5001)
                        {
                            gt8Value = "1";
                        }
                        else if (attenVal > 0.125 && attenVal < 0.2501)
                        {
                            gt8Value = "2";
                        }
                        else if (attenVal > 0.0625 && attenVal < 0.1251)
                        {
                            gt8Value = "3";
                        }
                        else if (attenVal > 0.0312 && attenVal < 0.0626)
                        {
                            gt8Value = "4";
                        }
                        else if (attenVal < 0.0313)
                        {
                            gt8Value = "5";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value); // limit switch default
                        break;
                    case 8:
                        // Special for "3.090" becomes "0" gt8 "3.090" = 0.0 and "3.098" = 0 on gt8 
                        //                       = 1          "                  " = 1      " = 1
                        //                       = 2          "                  " = 1      " = 2
                        //                       = 3          "                  " = 2      " = 0
                        //                       = 4          "                  " = 2      " = 1
                        if (gt8Value == "0")
                        {
                            SetArray(3, 90, "0");
                            SetArray(3, 98, "0");
                        }

                        if (gt8Value == "1")
                        {
                            SetArray(3, 90, "0");
                            SetArray(3, 98, "1");
                        }

                        if (gt8Value == "2")
                        {
                            SetArray(3, 90, "0");
                            SetArray(3, 98, "2");
                        }

                        if (gt8Value == "3")
                        {
                            SetArray(3, 90, "1");
                            SetArray(3, 98, "0");
                        }

                        if (gt8Value == "4")
                        {
                            SetArray(3, 90, "1");
                            SetArray(3, 98, "1");
                        }

                        break;
                    case 9:
                        // Values the target mode does not support become "0". Modes other than 1
                        // to 3 write nothing, so the reported value becomes whatever the slot
                        // already holds, which may be empty.
                        switch (mode)
                        {
                            case "1":
                                SetArray(gt8Mnu, gt8Prm, gt8Value);
                                break;
                            case "2":
                                if (gt8Value == "4")
                                {
                                    SetArray(gt8Mnu, gt8Prm, "0"); // Catch
                                }
                                else
                                {
                                    SetArray(gt8Mnu, gt8Prm, gt8Value);
                                }

                                break;
                            case "3":
                                if (gt8Value == "0" || gt8Value == "2" || gt8Value == "3")
                                {
                                    SetArray(gt8Mnu, gt8Prm, gt8Value);
                                }
                                else
                                {
                                    SetArray(gt8Mnu, gt8Prm, "0"); // Catch
                                }

                                break;
                            default:
                                break;
                        }

                        // Reports what SetArray actually kept, which may be an earlier non-zero
                        // value.
                        gt8Value = Gt8Values[gt8Mnu, gt8Prm];

                        break;
                    case 12:
                        //// +1 gt8 motor thermal time const is not in sp use 307 instead
                        int valt = Convert.ToInt32(gt8Value) + 1;
                        gt8Value = valt.ToString();
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;
                    case 14:
                        //// +10 gt8 drive thermal time const is not in sp use 304 instead
                        valt = Convert.ToInt32(gt8Value) + 10;
                        gt8Value = valt.ToString();
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;
                    case 15:
                        if (type == "AFF")
                        {
                            // Source stack catch setting in Aff is mapped to FE278 instead
                            // If this is not right, this could be improved by raising an
                            // error for them if Aff, but it's prob ok.
                            SetArray(gt8Mnu, gt8Prm, gt8Value);
                            SetArray(spMnu, spPrm, gt8Value);
                        }

                        break;
                    case 16:
                        //// SP times are not fixed point so increase accel and decel against.
                        //// Others are done for this by changing the decimal point.
                        gt8Value = gt8Value + "0";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;
                    case 17:
                        // IN FE for aff it is the same drive so no need to change.
                        // In GT8 it is % 00 to 99 should be 000 to 999. But since in sp not set
                        // and for GT8 fw 01.11.00.02 it is 0 to 100 so don't touch it.
                        if (type == "AFF")
                        {
                            SetArray(gt8Mnu, gt8Prm, gt8Value + "00");
                        }

                        break;
                    case 19:
                        if (gt8Value == "9")
                        {
                            gt8Value = "10";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;
                    case 20:
                        gt8Value = "00000000";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 21:
                        gt8Value = "-1";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 22:
                        if (gt8Value != "1")
                        {
                            gt8Value = "0";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 23:
                        if (gt8Value != "0")
                        {
                            gt8Value = "1";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 24:
                        // Change bit to 2, 4, 8, 16 etc except if 4 then make 10
                        if (gt8Value == "4")
                        {
                            gt8Value = "10";
                        }
                        else
                        {
                            {
                                val = Convert.ToInt32(gt8Value);
                                val *= 2;
                                gt8Value = val.ToString();
                            }
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 25:
                        // Opl 1 or CL mode // value 3.070
                        if (mode == "1")
                        {
                            if (gt8Value == "0")
                            {
                                SetArray(3, 92, "1"); // F100
                            }
                            else if (gt8Value == "1")
                            {
                                SetArray(3, 92, "1024"); // Use value 2^10
                            }
                        }
                        else
                        {
                            SetArray(gt8Mnu, gt8Prm, gt8Value);
                        }

                        break;
                    case 26:
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        SetArray(4, 36, "1");
                        break;

                    case 27:
                        // It seems unidrive M does not use inhibit like this so limit value?
                        if (Convert.ToInt32(gt8Value) > 3)
                        {
                            gt8Value = "3";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 28:
                        // It seems unidrive M does not use inhibit like this so limit value?
                        if (Convert.ToInt32(gt8Value) > 10)
                        {
                            gt8Value = "10";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 29:
                        // This non linear translation is requested as only 0,1 and > 1
                        // are valid on GT8.
                        // Thus the best thing to do is to convert to a bit field
                        // and just translate the settings available on SP to what we
                        // would want them to be in GT8
                        int mapval = Convert.ToInt32(gt8Value);
                        // Out-of-range input is treated as 0. The mapping is 0 to 1, 1 to 6, 2 to
                        // 7, 3 to 4, 4 to 2 and 5 to 0.
                        if (mapval > 5 || mapval < 0)
                        {
                            mapval = 0;
                        }

                        if (mapval == 0)
                        {
                            gt8Value = "1";
                        }

                        if (mapval == 1)
                        {
                            gt8Value = "6";
                        }

                        if (mapval == 2)
                        {
                            gt8Value = "7";
                        }

                        if (mapval == 3)
                        {
                            gt8Value = "4";
                        }

                        if (mapval == 4)
                        {
                            gt8Value = "2";
                        }

                        if (mapval == 5)
                        {
                            gt8Value = "0";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 30:
                        // This non linear translation is requested as only 0,1 and > 1
                        // are valid on GT8.
                        // Thus the best thing to do is to convert to a bit field
                        // and just translate the settings available on SP to what we
                        // would want them to be in GT8
                        mapval = Convert.ToInt32(gt8Value);
                        // Out-of-range input is treated as 0. Values 0 and 1 give 0, and values 2
                        // and 3 give 1.
                        if (mapval > 3 || mapval < 0)
                        {
                            mapval = 0;
                        }

                        if (mapval == 0 || mapval == 1)
                        {
                            gt8Value = "0";
                        }

                        if (mapval == 2 || mapval == 3)
                        {
                            gt8Value = "1";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 40:
                        // Not used on GT8 set to 16 which corresponds to old fact default
                        gt8Value = "16";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                    case 41:
                        // Not used on GT8 set to 0 which corresponds to old fact default
                        gt8Value = "0";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 42:
                        // Uses 3.024 as stored so far. If it is empty or has another value, the
                        // target is set to 0 and 3.079 is set to 1.
                        if (Gt8Values[3, 24] == "0" || Gt8Values[3, 24] == "2") //// Not set
                        {
                            SetArray(gt8Mnu, gt8Prm, gt8Value);
                        }
                        else
                        {
                            SetArray(gt8Mnu, gt8Prm, "0");
                            SetArray(3, 79, "1");
                        }

                        break;

                    case 50:
                        // Source or destination but unmodified
                        // this could be one of 8000 source types or 3852 destinations
                        string input = gt8Value;
                        gt8Value = ConvertSourceDestinationToTarget(root, input);
                        // The original text decides whether this is a zero source. Anything
                        // starting with "0", for example "02.034", is taken as zero and reported
                        // as converted, even when a mapping exists.
                        if (!input.StartsWith("0"))
                        {
                            if (gt8Value == "0.000")
                            {
                                comment = comment + " " + string.Format(SR.SourceDestinationNoTransform, input);
                                status = "N";
                            }
                            else
                            {
                                comment = comment + " " + string.Format(SR.SourceDestinationOk, input, ToAlphaNumeric(gt8Value));
                                status = "Y";
                            }
                        }
                        else
                        {
                            comment = comment + " " + SR.SourceDestinationZero;
                            status = "Y";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 51:
                        // Cases 51 to 56 round to 1, 2, 3 or 6 decimals. They parse and format
                        // with the invariant culture, like the parsing used elsewhere.
                        double numericValue = Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo);
                        numericValue = Math.Round(numericValue, 1);
                        SetArray(gt8Mnu, gt8Prm, numericValue.ToString(CultureInfo.InvariantCulture));
                        status = "Y";
                        break;

                    case 52:
                        numericValue = Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo);
                        numericValue = Math.Round(numericValue, 2);
                        SetArray(gt8Mnu, gt8Prm, numericValue.ToString(CultureInfo.InvariantCulture));
                        status = "Y";
                        break;

                    case 53:
                        numericValue = Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo);
                        numericValue = Math.Round(numericValue, 3);
                        SetArray(gt8Mnu, gt8Prm, numericValue.ToString(CultureInfo.InvariantCulture));
                        status = "Y";
                        break;

                    case 56:
                        numericValue = Convert.ToDouble(gt8Value, NumberFormatInfo.InvariantInfo);
                        numericValue = Math.Round(numericValue, 6);
                        SetArray(gt8Mnu, gt8Prm, numericValue.ToString(CultureInfo.InvariantCulture));
                        status = "Y";
                        break;

                    case 60:
                        // Use PID for GT8 only if control mode is 9-11
                        switch (Gt8Values[2, 1]) // 6.44 (SP), Uncertain after 5.40.
                        {
                            case "9":
                            case "8":
                            case "7":
                                SetArray(gt8Mnu, gt8Prm, gt8Value); // Copy to source (to be used as dest for feedback)
                                break;

                            case "11":
                            case "10": // Closed loop with control word and closed loop with position feedback
                                SetArray(gt8Mnu, gt8Prm, "0"); // Copy to source (to be used as dest for feedback)
                                SetArray(2, 19, gt8Value); // Pr.ND - feedback reference
                                break;

                            default:
                                // Force default for control mode
                                SetArray(gt8Mnu, gt8Prm, "0"); // Copy to source (to be used as dest for feedback)
                                break;
                        }

                        break;

                    case 61:
                        // SP "1" value for taper tension type. GT8 has taper - direct/diameter selection parameter
                        if (gt8Value == "1")
                        {
                            gt8Value = "1023";
                        }

                        SetArray(2, 19, gt8Value); // pr.ND             Taper tension type (diameter/direct feedback reference)
                        break;
                    case 101:
                        // Appending "0" scales integer text by ten before clamping, for example
                        // "60" gives 600 and is clamped to "550.00".
                        gt8Value = gt8Value + "0";
                        double val101 = Convert.ToDouble(gt8Value, CultureInfo.InvariantCulture.NumberFormat);
                        if (val101 > 550)
                        {
                            gt8Value = "550.00";
                        }
                        else if (val101 < -550)
                        {
                            gt8Value = "-550.00";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 102:
                        if (gt8Value == "5")
                        {
                            gt8Value = "0"; // lifttapermin -> lifttapermin
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 103:
                        gt8Value = gt8Value + "0";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 104:
                        gt8Value = gt8Value == "0" ? "1" : "0";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 105:
                        gt8Value = gt8Value + "00";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 106:
                        gt8Value = gt8Value + "0";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 107:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "3";
                                break;
                            case "1":
                                gt8Value = "5";
                                break;
                            case "2":
                                gt8Value = "7";
                                break;
                            default:
                                gt8Value = "8";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 108:
                        gt8Value = gt8Value + "0";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 109:
                        if (gt8Value == "1")
                        {
                            gt8Value = "100.0";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 110:
                        if (Convert.ToInt16(gt8Value) > 2)
                        {
                            gt8Value = "0"; // Only max of 2 allowed currently on SP
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 111:
                        gt8Value = gt8Value == "0" ? "6" : "7";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 112:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "1";
                                break;
                            case "1":
                                gt8Value = "7";
                                break;
                            case "2":
                                gt8Value = "4";
                                break;
                            case "3":
                                gt8Value = "12";
                                break;
                            case "4":
                                gt8Value = "0";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 113:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "0";
                                break;
                            case "1":
                                gt8Value = "2";
                                break;
                            case "2":
                                gt8Value = "4";
                                break;
                            case "3":
                                gt8Value = "4";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 114:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "10";
                                break;
                            case "1":
                                gt8Value = "2";
                                break;
                            case "2":
                                gt8Value = "9";
                                break;
                            case "3":
                                gt8Value = "15";
                                break;
                            case "4":
                                gt8Value = "1";
                                break;
                            case "5":
                                gt8Value = "0";
                                break;
                            case "6":
                                gt8Value = "0";
                                break;
                            case "7":
                                gt8Value = "0";
                                break;
                            case "8":
                                gt8Value = "0";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 115:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "1";
                                break;
                            case "1":
                                gt8Value = "0";
                                break;
                            case "2":
                                gt8Value = "8";
                                break;
                            case "3":
                                gt8Value = "0";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 116:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "3";
                                break;
                            case "1":
                                gt8Value = "4";
                                break;
                            case "2":
                                gt8Value = "5";
                                break;
                            case "3":
                                gt8Value = "6";
                                break;
                            case "4":
                                gt8Value = "7";
                                break;
                            default:
                                gt8Value = "6";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 117:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "1";
                                break;
                            case "1":
                                gt8Value = "2";
                                break;
                            case "2":
                                gt8Value = "3";
                                break;
                            case "3":
                                gt8Value = "4";
                                break;
                            case "4":
                                gt8Value = "5";
                                break;
                            case "5":
                                gt8Value = "7";
                                break;
                            case "6":
                                gt8Value = "8";
                                break;
                            case "7":
                                gt8Value = "9";
                                break;
                            case "8":
                                gt8Value = "0";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 119:
                        // +1 gt8 motor thermal time const is not in sp use 307 instead
                        valt = Convert.ToInt32(gt8Value) + 1;
                        gt8Value = valt.ToString();
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 120:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "0";
                                break;
                            case "1":
                                gt8Value = "1";
                                break;
                            case "2":
                                gt8Value = "2";
                                break;
                            case "3":
                                gt8Value = "4";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 121:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "0";
                                break;
                            case "1":
                                gt8Value = "0";
                                break;
                            case "2":
                                gt8Value = "1";
                                break;
                            case "3":
                                gt8Value = "5";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 122:
                        switch (gt8Value)
                        {
                            case "0":
                                gt8Value = "0";
                                break;
                            case "1":
                                gt8Value = "1";
                                break;
                            case "2":
                                gt8Value = "1";
                                break;
                            default:
                                gt8Value = "0";
                                break;
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;

                    case 123:
                        gt8Value = gt8Value == "0" ? "2" : "1";
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        status = "Y";
                        break;

                    case 124:
                        decIndex = gt8Value.IndexOf('.');
                        wholepart = gt8Value.Substring(0, decIndex);
                        decPart = "0" + gt8Value.Substring(decIndex + 1);
                        gt8Value = wholepart + "." + decPart;

                        // In Sp it uses the kty value differently if less than 06.038 so always set to 06.038 (actually less than 06.007).
                        if (_drive?.Classifier.IsOneOf(DriveProducts.Affinity, DriveProducts.AffinityMa, DriveProducts.Bamass4001403) == true)
                        {
                            gt8Value = "06.038";
                        }

                        SetArray(gt8Mnu, gt8Prm, gt8Value);

                        break;

                    default:
                        // Error in 50 series - unknown to GT8
                        SetArray(gt8Mnu, gt8Prm, gt8Value);
                        break;
                }

                WriteTextLinestring(spMenuParam, uspDescText, gt8ParamText, comment, gt8Value);
                AddGridItem(spMenuParam, spValue, uspDescText, gt8ParamText, gt8Value, comment, status, parameterType);
            }

            return true;
        }
        #endregion Methods
    }
}
