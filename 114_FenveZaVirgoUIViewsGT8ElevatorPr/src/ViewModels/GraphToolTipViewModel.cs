using System.Collections.Generic;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Travel;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels
{
    /// <summary>
    /// The tooltip of a segment or ramp of the graph: a header and its measurements.
    /// </summary>
    public class GraphToolTipViewModel
    {
        public GraphToolTipViewModel(string header, IEnumerable<GraphMeasurement> measurements)
        {
            Header = header;
            Measurements = measurements;
        }

        public string Header { get; private set; }

        public IEnumerable<GraphMeasurement> Measurements { get; private set; }
    }
}
