/*
 * Prints one summary table that lists every slot of the device. Each row uses the slot caption as
 * its heading and the name of the device fitted in that slot as its value.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.Printing.PrintSections;
using static FenveZa.Services.Printing.Strings.SR;

namespace FenveZa.Services.Printing.Chapters
{
    internal class OptionModulesChapter : PrintChapter
    {
        private readonly IDevice _device;

        public OptionModulesChapter(IDevice device) : base(Option_Modules) => _device = device;

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var optionModulesSection = CreateOptionModulesSection();
            return new PrintSection[] { optionModulesSection };
        }

        private TwoColumnTableSection CreateOptionModulesSection()
        {
            var headings = new List<string>();
            var values = new List<string>();

            foreach (var slot in _device.Slots)
            {
                headings.Add(slot.Caption);
                // An empty slot shows the Empty resource string, so the headings and values lists
                // keep the same length.
                values.Add((slot.Device != null) ? slot.Device.Classifier.DeviceName : Empty);
            }

            return CreateSummaryTableSection(headings.ToArray(), values.ToArray());
        }
    }
}
