using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Graph
{
    /// <summary>
    /// A graph element, whatever its geometry type, that is scaled to the graph's actual size.
    /// </summary>
    public interface IScalableGraphElement
    {
        Size ActualSize { get; set; }
    }
}
