/*
 * Builds a chapter holding one two-column table of motor ratings read from a device.
 * CreateMotorMapSection runs six Add methods in a fixed order. Each one reads a parameter through
 * the device's two-index accessor, formats it with GetValue, and appends a title and a value to a
 * pair of list fields. The lists are then turned into arrays for the inherited
 * CreateSummaryTableSection, so row i pairs _titles[i] with _values[i].
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Printing.PrintSections;
using FenveZa.Services.Printing.Strings;
using System.Collections.Generic;

namespace FenveZa.Services.Printing.Chapters
{
    internal class BasicMotorMapChapter : PrintChapter
    {
        private readonly IDevice _device;

        public BasicMotorMapChapter(IDevice device)
            : base(SR.Basic_Motor_Map)
        {
            _device = device;
        }

        public override IEnumerable<PrintSection> CreateDetailSections()
        {
            var motorMapSection = CreateMotorMapSection();

            return new[] { motorMapSection };
        }

        /// <summary>
        /// Rows appear in the order of these calls, not in the order of the second accessor index,
        /// so moving a call moves its row.
        /// </summary>
        private TwoColumnTableSection CreateMotorMapSection()
        {
            AddFrequency();
            AddVoltage();
            AddCurrent();
            AddSpeed();
            AddPowerFactor();
            AddPoles();

            return CreateSummaryTableSection(_titles.ToArray(), _values.ToArray());
        }

        /// <summary>
        /// Parallel lists: every Add method appends to both in the same step, which keeps each
        /// title at the same index as its value.
        /// </summary>
        private readonly List<string> _titles = new List<string>();
        private readonly List<string> _values = new List<string>();

        private void AddFrequency()
        {
            var title = SR.Rated_Frequency;
            // The explicit cast throws InvalidCastException if the device does not implement
            // IDeviceParameterAccessor; a null parameter from the indexer is handled in GetValue.
            var value = GetValue(((IDeviceParameterAccessor)_device)[5, 6]);
            _titles.Add(title);
            _values.Add(value);
        }

        private void AddVoltage()
        {
            var title = SR.Rated_Voltage;
            var value = GetValue(((IDeviceParameterAccessor)_device)[5, 9]);
            _titles.Add(title);
            _values.Add(value);
        }

        private void AddCurrent()
        {
            var title = SR.Rated_Current;
            var value = GetValue(((IDeviceParameterAccessor)_device)[5, 7]);
            _titles.Add(title);
            _values.Add(value);
        }

        private void AddSpeed()
        {
            var title = SR.Rated_Speed;
            var value = GetValue(((IDeviceParameterAccessor)_device)[5, 8]);
            _titles.Add(title);
            _values.Add(value);
        }

        private void AddPowerFactor()
        {
            var title = SR.Power_Factor;
            var value = GetValue(((IDeviceParameterAccessor)_device)[5, 10]);
            _titles.Add(title);
            _values.Add(value);
        }

        private void AddPoles()
        {
            var title = SR.No_Of_Poles;
            var value = GetValue(((IDeviceParameterAccessor)_device)[5, 11]);
            _titles.Add(title);
            _values.Add(value);
        }

        private static string GetValue(IParameter parameter)
        {
            if (parameter != null)
            {
                // Joins value and unit with one space: a Value printing as "12" with UnitSymbol
                // "ms" gives "12 ms", and a null UnitSymbol leaves a trailing space.
                return string.Format("{0} {1}", parameter.Value.ToString(), parameter.UnitSymbol);
            }

            return SR.NotApplicable;
        }
    }
}
