/*
 * Loads a rating table index XML file whose root is RatingTableArchive. The root holds a
 * DriveModels list, a ParameterIndex of named menu/param pairs and a VersionNumberParameter
 * element. Open fills the drive model list, the parameter map and VersionNumberParameter, and
 * returns false on any missing element or parse error. GetRatingTableFileName matches a drive
 * model against the list and returns the entry's file name unless the drive's version is newer.
 * Open must have passed the DriveModels step before GetRatingTableFileName is called, because that
 * method uses the loaded list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver
{
    /// <summary>Defines the <see cref="RatingTableIndex" /></summary>
    internal class RatingTableIndex
    {
        #region Constants

        /// <summary>Defines the RatingTableElementName</summary>
        public const string RatingTableElementName = "RatingTableArchive";

        /// <summary>Defines the ParameterIndexElementName</summary>
        private const string ParameterIndexElementName = "ParameterIndex";

        /// <summary>Defines the VersionNumberParameterIndexEntryName</summary>
        private const string VersionNumberParameterIndexEntryName = "VersionNumberParameter";

        #endregion

        #region Fields

        /// <summary>Defines the _fileName</summary>
        private readonly string _fileName;

        /// <summary>Defines the _driveModelList</summary>
        private DriveModelList _driveModelList;

        /// <summary>Defines the _driveParameterMap</summary>
        private readonly Dictionary<string, ParameterEntry> _driveParameterMap = new Dictionary<string, ParameterEntry>();

        #endregion

        #region Properties

        /// <summary>Gets the VersionNumberParameter</summary>
        public ParameterEntry VersionNumberParameter { get; private set; }

        /// <summary>Gets the ParameterMap</summary>
        public ReadOnlyCollection<ParameterEntry> ParameterMap => _driveParameterMap.Values.ToList().AsReadOnly();

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RatingTableIndex" /> class.</summary>
        /// <param name="fileName">The fileName<see cref="string" /></param>
        public RatingTableIndex(string fileName)
        {
            // The constructor only stores the path. Nothing is read until Open.
            _fileName = fileName;
        }

        #endregion

        #region Methods

        /// <summary>The Open</summary>
        /// <returns>The <see cref="bool" /></returns>
        public bool Open()
        {
            if (string.IsNullOrEmpty(_fileName) || !File.Exists(_fileName))
            {
                return false;
            }

            try
            {
                // Malformed XML, or any parse failure further down, throws and is turned into
                // false by the catch.
                var ratingTableIndexDocument = XDocument.Load(_fileName);
                if (ratingTableIndexDocument.Root == null ||
                    ratingTableIndexDocument.Root.Name != XName.Get(RatingTableElementName))
                {
                    return false;
                }

                // The literal is the same name that DriveModelList.Parse requires, so a list found
                // here is accepted by that check.
                var driveModelListElement = ratingTableIndexDocument.Root.Element("DriveModels");
                if (driveModelListElement == null)
                {
                    return false;
                }

                // A DriveModel child that fails to parse is stored as null.
                // CompareByParameterValues returns Different for a null other, so such entries are
                // never matched.
                _driveModelList = DriveModelList.Parse(driveModelListElement);

                var parameterIndexElement =
                    ratingTableIndexDocument.Root.Element(ParameterIndexElementName);
                if (parameterIndexElement == null)
                {
                    return false;
                }

                var parameterIndexElements =
                    parameterIndexElement.Elements(XName.Get(ParameterEntry.XmlElementName));
                // A Parameter element that fails to parse gives null, and reading its Name throws.
                // A repeated name makes Dictionary.Add throw. Either way Open returns false
                // through the catch.
                foreach (var parameterIndexEntryElement in parameterIndexElements)
                {
                    var parameterEntry = ParameterEntry.Parse(parameterIndexEntryElement);
                    _driveParameterMap.Add(parameterEntry.Name, parameterEntry);
                }

                var versionParameterEntryElement =
                    ratingTableIndexDocument.Root.Element(VersionNumberParameterIndexEntryName);

                if (versionParameterEntryElement == null)
                {
                    return false;
                }

                // The same menu and param attribute names as ParameterEntry are used, but no name
                // attribute is read, so VersionNumberParameter.Name stays null.
                var versionMenuAttribute = versionParameterEntryElement.Attribute("menu");
                var versionParameterAttribute = versionParameterEntryElement.Attribute("param");
                if (versionMenuAttribute == null || versionParameterAttribute == null)
                {
                    return false;
                }

                // The model list and the parameter map are already filled at this point. An early
                // false from a later step leaves that partial state in place.
                VersionNumberParameter = new ParameterEntry
                {
                    Menu = int.Parse(versionMenuAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture),
                    Parameter = int.Parse(versionParameterAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture)
                };
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>The GetRatingTableFileName</summary>
        /// <param name="driveModel">The driveModel<see cref="DriveModelEntry" /></param>
        /// <returns>The <see cref="string" /></returns>
        public string GetRatingTableFileName(DriveModelEntry driveModel)
        {
            if (driveModel == null)
            {
                return null;
            }

            DriveModelEntry.CompareResult compareResult;
            // The first list entry whose parameter names and values all equal the drive's is
            // returned, together with how its version compares.
            var entry = _driveModelList.FindByModelParameterValues(driveModel, out compareResult);

            if (entry == null)
            {
                return null;
            }

            // The drive model is the receiver of the comparison, so Newer means the drive's
            // version is above the archived one. Drive 1.3 against entry 1.2 gives null, while
            // drive 1.1 against 1.2 (Older) or 1.2 against 1.2 returns the file name.
            return compareResult == DriveModelEntry.CompareResult.Newer ? null : entry.FileName;
        }

        #endregion
    }
}
