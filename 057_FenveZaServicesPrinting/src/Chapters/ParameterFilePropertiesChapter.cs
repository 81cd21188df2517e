/*
 * Prints a two-column summary of a parameter file. It lists the path, model and voltage, then the
 * optional mode and region, then database and firmware versions for the drive and for each
 * non-null slot. Headings and values are built as parallel lists that must stay in step, because
 * CreateSummaryTableSection pairs them by index. Each version number is converted to text through
 * VersionNumberToStringConverter with the invariant culture. An all-zero version text is shown as
 * N/A.
 */
using System.Collections.Generic;
using System.Globalization;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.UICommon.WPFCustomControls.Converters;
using static FenveZa.Services.Printing.Strings.SR;

namespace FenveZa.Services.Printing.Chapters
{
    internal class ParameterFilePropertiesChapter : PrintChapter
    {
        private readonly FilePrintHeaderSettings _filePrintHeader;

        public ParameterFilePropertiesChapter(FilePrintHeaderSettings filePrintHeader) : base(Parameter_File) => _filePrintHeader = filePrintHeader;

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var propertiesSection = CreatePropertiesSection();
            return new PrintSection[] { propertiesSection };
        }

        private TwoColumnTableSection CreatePropertiesSection()
        {
            var headings = new List<string>();
            var values = new List<string>();

            headings.Add(FilePath);
            values.Add(_filePrintHeader.ParameterFile.FullPath);

            headings.Add(Drive_Model);
            values.Add(_filePrintHeader.ParameterFile.Model.Name);

            headings.Add(Voltage_Rating);
            // The voltage is printed with a V suffix, so a Voltage of 400 prints as 400V.
            values.Add($"{_filePrintHeader.ParameterFile.Model.Voltage}V");

            // Caption is used first, and Name only when Caption is null. A null Mode gives null.
            var modeName = _filePrintHeader.ParameterFile.Mode?.Caption ?? _filePrintHeader.ParameterFile.Mode?.Name;
            if (modeName != string.Empty)
            {
                headings.Add(Drive_Mode);
                values.Add(modeName);
            }

            var regionName = _filePrintHeader.ParameterFile.Region?.Caption ?? _filePrintHeader.ParameterFile.Region?.Name;
            // The region row is left out when no caption or name is available, and also when the
            // text is blank.
            if (!string.IsNullOrWhiteSpace(regionName))
            {
                headings.Add(Region);
                values.Add(regionName);
            }

            headings.Add(DatabaseVersionDrive);
            var versionNumberToString = new VersionNumberToStringConverter();
            var databaseVersionString = (string)versionNumberToString.Convert(_filePrintHeader.ParameterFile.Classifier.Version.Value, typeof(string), null, CultureInfo.InvariantCulture);

            if (databaseVersionString == "V00.00.00.00")
            {
                databaseVersionString = "N/A";
            }

            values.Add(databaseVersionString);

            // Slot database versions are collected in their own pass, so all database rows come
            // before the firmware rows. Null slot entries add no row.
            foreach (var fileSlotData in _filePrintHeader.ParameterFile.Slots)
            {
                if (fileSlotData != null)
                {
                    headings.Add(string.Format(DatabaseVersionSlot, fileSlotData.SlotNumber));
                    databaseVersionString = (string)versionNumberToString.Convert(fileSlotData.Classifier.Version.Value, typeof(string), null, CultureInfo.InvariantCulture);

                    if (databaseVersionString == "V00.00.00.00")
                    {
                        databaseVersionString = "N/A";
                    }

                    values.Add(databaseVersionString);
                }
            }

            headings.Add(FirmwareVersionDrive);
            var firmwareVersionString = (string)versionNumberToString.Convert(_filePrintHeader.ParameterFile.FirmwareVersion, typeof(string), null, CultureInfo.InvariantCulture);

            if (firmwareVersionString == "V00.00.00.00")
            {
                firmwareVersionString = "N/A";
            }

            values.Add(firmwareVersionString);

            // This second pass goes over the same slots in the same order and collects the
            // firmware versions.
            foreach (var fileSlotData in _filePrintHeader.ParameterFile.Slots)
            {
                if (fileSlotData != null)
                {
                    headings.Add(string.Format(FirmwareVersionSlot, fileSlotData.SlotNumber));
                    firmwareVersionString = (string)versionNumberToString.Convert(fileSlotData.FirmwareVersion, typeof(string), null, CultureInfo.InvariantCulture);
                    if (firmwareVersionString == "V00.00.00.00")
                    {
                        firmwareVersionString = "N/A";
                    }

                    values.Add(firmwareVersionString);
                }
            }

            return CreateSummaryTableSection(headings.ToArray(), values.ToArray());
        }
    }
}
