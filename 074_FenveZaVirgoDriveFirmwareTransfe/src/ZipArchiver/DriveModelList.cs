using System.Collections.Generic;
using System.Xml.Linq;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver
{
    /// <summary>Defines the <see cref="DriveModelList" /></summary>
    public class DriveModelList
    {
        #region Enums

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

        #endregion

        #region Constants

        /// <summary>Defines the XmlElementName</summary>
        public const string XmlElementName = "DriveModels";

        #endregion

        #region Fields

        /// <summary>Defines the _driveModels</summary>
        private readonly List<DriveModelEntry> _driveModels = new List<DriveModelEntry>();

        #endregion

        #region Properties

        /// <summary>Gets the DriveModels</summary>
        public IEnumerable<DriveModelEntry> DriveModels => _driveModels.AsReadOnly();

        #endregion

        #region Methods

        /// <summary>The Parse</summary>
        /// <param name="element">The element<see cref="XElement" /></param>
        /// <returns>The <see cref="DriveModelList" /></returns>
        public static DriveModelList Parse(XElement element)
        {
            // Only a DriveModels element is accepted; for any other element the result is null.
            if (element == null || element.Name != XName.Get(XmlElementName))
            {
                return null;
            }

            var driveModelList = new DriveModelList();
            // Only direct DriveModel children are read; other elements are skipped.
            var driveModelListElements = element.Elements(XName.Get("DriveModel"));
            foreach (var driveModelEntryElement in driveModelListElements)
            {
                // Parse returns null for a bad entry, and that null is still added to the list.
                driveModelList._driveModels.Add(DriveModelEntry.Parse(driveModelEntryElement));
            }

            return driveModelList;
        }

        /// <summary>The FindByModelParameterValues</summary>
        /// <param name="driveModel">The driveModel<see cref="DriveModelEntry" /></param>
        /// <param name="compareResult">The compareResult<see cref="DriveModelEntry.CompareResult" /></param>
        /// <returns>The <see cref="DriveModelEntry" /></returns>
        public DriveModelEntry FindByModelParameterValues(DriveModelEntry driveModel,
            out DriveModelEntry.CompareResult compareResult)
        {
            // Different is the value reported when nothing matches and null is returned.
            compareResult = DriveModelEntry.CompareResult.Different;
            foreach (var entry in _driveModels)
            {
                // The first entry with the same parameter set wins, whatever its version; later
                // entries are never considered.
                var result = driveModel.CompareByParameterValues(entry);
                if (result != DriveModelEntry.CompareResult.Different)
                {
                    compareResult = result;
                    return entry;
                }
            }

            return null;
        }

        #endregion
    }
}
