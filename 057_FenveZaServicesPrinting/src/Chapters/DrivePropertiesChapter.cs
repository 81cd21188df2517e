/*
 * Builds a drive-details chapter as one two-column summary table of labels and values taken from
 * the header settings' device. Name, type, model, address and voltage rating rows are always
 * present. Mode, firmware, region and serial number rows are added only when their guard holds, so
 * the table has five to nine rows while titles and values stay index-aligned.
 */
using FenveZa.Common.Devices;
using FenveZa.Services.Print;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Strings;
using System.Collections.Generic;

namespace FenveZa.Services.Printing.Chapters
{
    internal class DrivePropertiesChapter : PrintChapter
    {
        private readonly DrivePrintHeaderSettings _drivePrintHeader;

        public DrivePropertiesChapter(DrivePrintHeaderSettings drivePrintHeader)
            : base(SR.Drive_Details)
        {
            _drivePrintHeader = drivePrintHeader;
        }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var driveDetailSection = CreateDriveDetailsSection();

            return new[] { driveDetailSection };
        }

        private TwoColumnTableSection CreateDriveDetailsSection()
        {
            var titles = new List<string>();
            var values = new List<string>();

            titles.Add(SR.Drive_Name);
            values.Add(_drivePrintHeader.Device.DisplayName);

            titles.Add(SR.Drive_Type);
            values.Add(_drivePrintHeader.Device.Classifier.DeviceName);

            // A blank or whitespace caption leaves the row out entirely rather than printing an
            // empty value.
            if (!string.IsNullOrWhiteSpace(_drivePrintHeader.Device.Mode.Caption))
            {
                titles.Add(SR.Drive_Mode);
                values.Add(_drivePrintHeader.Device.Mode.Caption);
            }

            // A firmware version of zero is treated as absent and leaves the row out.
            if (_drivePrintHeader.Device.FirmwareVersion != 0)
            {
                titles.Add(SR.Firmware);
                values.Add(_drivePrintHeader.Device.FirmwareVersion.ToString());
            }

            titles.Add(SR.Drive_Model);
            values.Add(_drivePrintHeader.Device.Model.Name);

            titles.Add(SR.Drive_Address);
            values.Add(_drivePrintHeader.DriveAddress);

            titles.Add(SR.Voltage_Rating);
            // Voltage gets a V suffix with no space, so 400 becomes "400V".
            values.Add(string.Format("{0}V", _drivePrintHeader.Device.Model.Voltage));

            // The null-conditional makes a null Region read as null, which IsNullOrWhiteSpace
            // treats as blank, so Region.Caption below is only read when Region exists.
            if (!string.IsNullOrWhiteSpace(_drivePrintHeader.Device.Region?.Caption))
            {
                titles.Add(SR.Region);
                values.Add(_drivePrintHeader.Device.Region.Caption);
            }

            // Devices that are not online get no serial number row.
            if (_drivePrintHeader.Device.OnlineState == OnlineState.Online)
            {
                titles.Add(SR.SerialNumber);
                values.Add(_drivePrintHeader.Device.SerialNumber.ToString());
            }

            return CreateSummaryTableSection(titles.ToArray(), values.ToArray());
        }
    }
}
