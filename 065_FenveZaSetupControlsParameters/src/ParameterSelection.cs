/*
 * Holds one picked parameter as its menu/parameter number plus the device it belongs to, the value
 * ParameterPicker exchanges through its ParameterValue binding.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Parameters.Properties;

namespace FenveZa.Setup.Controls.Parameters
{
    public class ParameterSelection
    {
        public ParameterSelection(ParameterNumber parameterNumber, IDevice viewData)
        {
            ParameterNumber = parameterNumber;
            ViewData = viewData;
        }

        public ParameterNumber ParameterNumber { get; set; }

        public IDevice ViewData { get; set; }

        public override string ToString()
        {
            // Fills a resource format string with the device's display name and the number, so
            // ViewData must be non-null when this runs.
            return string.Format(SR.ParameterSelection, ViewData.DisplayName, ParameterNumber);
        }
    }
}
