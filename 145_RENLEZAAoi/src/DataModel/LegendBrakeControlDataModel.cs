/*
 * Places a brake-control legend with a margin-style Thickness and lists its parameter names.
 */
using System.Collections.Generic;
using System.Windows;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class LegendBrakeControlDataModel
    {
        public Thickness Position { get; set; }
        public IEnumerable<string>? ParameterName { get; set; }
    }
}
