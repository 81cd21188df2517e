using System;
using System.Collections.ObjectModel;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.USBMouseGatewayTool
{
    /// <summary>
    /// What the USB mouse gateway does with the mouse: each input row (the inputs offered are chosen: the X and Y
    /// position over the tool's pad, the wheel and three buttons) takes its input's position, 0 to 1 across its
    /// travel, as a value between the row's low and high values and writes it to the row's menu.parameter (menu 0
    /// writes nothing). With auto-range on, the low and high values are the parameter's own minimum and maximum
    /// as the drive reports them when the row is checked.
    /// </summary>
    public class MouseGateway
    {
        public const string X = "X position", Y = "Y position", Wheel = "Wheel", LeftButton = "Left button",
            RightButton = "Right button", MiddleButton = "Middle button";

        public MouseGateway(DriveAccess comms)
        {
            Comms = comms;
            foreach (var name in new[] { X, Y, Wheel, LeftButton, RightButton, MiddleButton })
            {
                Inputs.Add(new InputData { Input = name, Level = "0" });
            }
        }

        public DriveAccess Comms { get; }

        public ObservableCollection<InputData> Inputs { get; } = new ObservableCollection<InputData>();

        /// <summary>True while the gateway writes to the drive.</summary>
        public bool Active { get; set; }

        public InputData Input(string name)
        {
            foreach (var input in Inputs)
            {
                if (input.Input == name)
                {
                    return input;
                }
            }
            return null;
        }

        /// <summary>
        /// Marks the row valid when its parameter reads from the drive and, with auto-range on, takes the
        /// parameter's range (kept as it is when the drive does not report one).
        /// </summary>
        public void Check(InputData input)
        {
            if (input.Menu == 0)
            {
                input.MenuParameterValid = true;
                return;
            }
            input.MenuParameterValid = Comms.ReadParameter(input.Menu, input.Parameter);
            if (input.MenuParameterValid && input.AutoRangeEnabled
                && Comms.GetObjectInfo(input.Menu, input.Parameter, DriveAccess.ObjectInfoTypes.MinValue))
            {
                int minimum = Comms.ReadResponseInt;
                if (Comms.GetObjectInfo(input.Menu, input.Parameter, DriveAccess.ObjectInfoTypes.MaxValue))
                {
                    input.LowValue = minimum;
                    input.HighValue = Comms.ReadResponseInt;
                }
            }
        }

        /// <summary>
        /// Shows the input's value at this position (0 to 1) and, while active, writes it when it has changed.
        /// Returns false when a write was refused.
        /// </summary>
        public bool Move(InputData input, double position)
        {
            position = Math.Max(0, Math.Min(1, position));
            int value = (int)Math.Round(input.LowValue + (position * ((double)input.HighValue - input.LowValue)), MidpointRounding.AwayFromZero);
            string level = value.ToString();
            if (level == input.Level || !Active || input.Menu == 0)
            {
                input.Level = level;
                return true;
            }
            input.Level = level;
            input.MenuParameterValid = Comms.WriteParameter(input.Menu, input.Parameter, value);
            return input.MenuParameterValid;
        }
    }
}
