/*
 * Describes one drive model as a map of integer parameters keyed by name, plus a version and a
 * file name, read from a DriveModel XML element. Parse turns each child element into a parameter
 * and then reads the version and fileName attributes, returning null on any missing or malformed
 * part. CompareByParameterValues treats two entries as the same model only when their parameter
 * names and values match exactly, and then ranks them by version. SetParameterValue fills the map
 * both during parsing and when a caller builds an entry from live readings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver
{
    /// <summary>Defines the <see cref="DriveModelEntry" /></summary>

    public class DriveModelEntry
    {
        #region Constants

        /// <summary>Defines the DriveModelEntryElementName</summary>
        public const string DriveModelEntryElementName = "DriveModel";

        /// <summary>Defines the VersionNumberAttributeName</summary>
        private static readonly XName VersionNumberAttributeName = XName.Get("version");

        /// <summary>Defines the FileNameAttributeName</summary>
        private static readonly XName FileNameAttributeName = XName.Get("fileName");

        #endregion

        #region Fields

        /// <summary>Defines the _modelParameters</summary>
        private readonly Dictionary<string, int> _modelParameters = new Dictionary<string, int>();

        #endregion

        #region Properties

        /// <summary>Gets or sets the VersionNumber</summary>
        public Version VersionNumber { get; set; }

        /// <summary>Gets the FileName</summary>
        public string FileName { get; private set; }

        #endregion

        #region Methods

        /// <summary>The ValidateParameterName</summary>
        /// <param name="parameterName">The parameterName<see cref="string" /></param>
        /// <returns>The <see cref="bool" /></returns>
        private bool ValidateParameterName(string parameterName)

        {
            // Returns true only for a non-empty name that is already a key in the map.
            if (string.IsNullOrEmpty(parameterName))
            {
                return false;
            }

            if (!_modelParameters.ContainsKey(parameterName))
            {
                return false;
            }

            return true;
        }

        /// <summary>The CompareByParameterValues</summary>
        /// <param name="otherModel">The otherModel<see cref="DriveModelEntry" /></param>
        /// <returns>The <see cref="CompareResult" /></returns>
        public CompareResult CompareByParameterValues(DriveModelEntry otherModel)
        {
            // A null other model never matches, which lets list entries that failed to parse be
            // skipped.
            if (otherModel == null)
            {
                return CompareResult.Different;
            }

            if (ReferenceEquals(this, otherModel))
            {
                return CompareResult.Identical;
            }

            // Equal counts plus every key of this entry being present in the other means the two
            // key sets are identical. For example, {A:1,B:2} against {A:1,C:2} passes the count
            // check but fails on B.
            if (_modelParameters.Count != otherModel._modelParameters.Count)
            {
                return CompareResult.Different;
            }

            foreach (var parameterName in _modelParameters.Keys)
            {
                if (!otherModel._modelParameters.ContainsKey(parameterName))
                {
                    return CompareResult.Different;
                }

                // Values must be exactly equal. {A:1} against {A:2} is Different, whatever the
                // versions are.
                if (_modelParameters[parameterName] != otherModel._modelParameters[parameterName])
                {
                    return CompareResult.Different;
                }
            }

            // This entry's VersionNumber must be set, because it is the object CompareTo is called
            // on. A null VersionNumber on the other entry compares as smaller, which gives Newer.
            var value = VersionNumber.CompareTo(otherModel.VersionNumber);

            if (value < 0)
            {
                return CompareResult.Older;
            }

            if (value > 0)
            {
                return CompareResult.Newer;
            }

            return CompareResult.Identical;
        }

        /// <summary>Enum of the possible comparison results</summary>
        public enum CompareResult
        {
            /// <summary>Defines the Different</summary>
            Different,

            /// <summary>Defines the Identical</summary>
            Identical,

            /// <summary>Defines the Newer</summary>
            Newer,

            /// <summary>Defines the Older</summary>
            Older
        }

        /// <summary>The Parse</summary>
        /// <param name="element">The element<see cref="XElement" /></param>
        /// <returns>The <see cref="DriveModelEntry" /></returns>
        public static DriveModelEntry Parse(XElement element)
        {
            // Any element other than DriveModel returns null rather than a partial entry.
            if (element == null || element.Name != XName.Get(DriveModelEntryElementName))
            {
                return null;
            }

            DriveModelEntry entry;

            try
            {
                entry = new DriveModelEntry();
                // Every child element counts as a parameter keyed by its local name. A value that
                // is not an integer in invariant culture, or that overflows Int32, throws and is
                // turned into null below. With duplicate names the later value wins: Speed=5
                // followed by Speed=7 stores 7.
                foreach (var parameterElement in element.Elements())
                {
                    entry.SetParameterValue(parameterElement.Name.LocalName,
                        int.Parse(parameterElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture), true);
                }

                var versionAttribute = element.Attribute(VersionNumberAttributeName);
                var fileNameAttribute = element.Attribute(FileNameAttributeName);

                // Both attributes are required. They are checked only after the parameters parse,
                // so an entry with bad parameter text returns null through the catch instead.
                if (versionAttribute == null || fileNameAttribute == null)
                {
                    return null;
                }

                // The Version constructor needs at least major.minor, so a value such as "1"
                // throws and the entry becomes null.
                entry.VersionNumber = new Version(versionAttribute.Value);
                entry.FileName = fileNameAttribute.Value;
            }
            catch (Exception)
            {
                return null;
            }

            return entry;
        }

        /// <summary>The SetParameterValue</summary>
        /// <param name="parameterName">The parameterName<see cref="string" /></param>
        /// <param name="value">The value<see cref="int" /></param>
        /// <param name="addIfNew">The addIfNew<see cref="bool" /></param>
        public void SetParameterValue(string parameterName, int value, bool addIfNew)
        {
            // The early return adds a new key only once. Otherwise the indexer assignment below
            // stores the value and creates the key if it is absent.
            if (addIfNew && !_modelParameters.ContainsKey(parameterName))
            {
                _modelParameters.Add(parameterName, value);
                return;
            }

            ValidateParameterName(parameterName);
            _modelParameters[parameterName] = value;
        }

        #endregion
    }
}
