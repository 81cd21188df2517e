/*
 * Read-only view of one selectable input: its current value and display text.
 */
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs
{
    public interface IDigitalInput
    {
        PValue Value { get; }
        string Caption { get; }
        string ToolTip { get; }
    }
}
