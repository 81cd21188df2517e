namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Terminals
{
    /// <summary>
    /// Represents a single terminal (eg: DIO06)
    /// </summary>
    public interface ITerminal
    {

        /// <summary>
        /// Caption to display in the UI
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// Whether this is the selected terminal
        /// </summary>
        bool IsSelected { get; set; }
    }

}
