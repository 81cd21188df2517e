using System.Globalization;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Travel
{
    /// <summary>
    /// One line of a graph tooltip: a drive value, which is in thousandths of the unit shown (mm/s shown in m/s).
    /// </summary>
    public class GraphMeasurement
    {
        public GraphMeasurement(string caption, double driveValue, string unitSymbol)
        {
            Caption = caption;
            Value = driveValue / 1000.0;
            UnitSymbol = unitSymbol;
        }

        public string Caption { get; private set; }

        public double Value { get; private set; }

        public string UnitSymbol { get; private set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}: {1:G} {2}", Caption, Value, UnitSymbol);
        }
    }
}
