using System;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    /// <summary>
    /// Event class to be firing when a nameplate interface is changed
    /// </summary>
    public class NameplateEventArgs : EventArgs
    {
        /// <summary>
        /// Position interface
        /// </summary>
        public byte PositionInterface { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="positionInterface">the position interface</param>
        public NameplateEventArgs(byte positionInterface)
        {
            PositionInterface = positionInterface;
        }
    }
}
