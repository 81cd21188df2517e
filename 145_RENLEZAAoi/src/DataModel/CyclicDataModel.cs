/*
 * Holds one cyclic data row as plain settable properties: mapping number, name, pointed-at
 * parameter caption and value text.
 */
using System.Windows;

namespace RENLEZA.Aoi.DataModel
{
    public sealed class CyclicDataModel
    {
        public int MappingNumber { get; set; }
        public string? Name { get; set; }
        public string? PointedParameterCaption { get; set; }
        public string? Value { get; set; }
    }
}
