/*
 * Describes one scope channel, made of a left parameter with an optional bit that can be combined
 * with a right parameter through a SeriesOperator. Setters raise property-changed notifications so
 * that a bound Title refreshes whenever the inputs it depends on change. CreateSeriesDataID turns
 * the channel into either a single ParameterDataID or a ParameterMathSeriesDataID. Both kinds use
 * the comms address of the left parameter's device, and RateFromString and SizeFromBits map the
 * parameter's metadata into the recorder definition. Title builds the display label in a short or
 * a long form, depending on which parameters are set.
 */
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.ViewModels;
using FenveZa.Scope;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// Provides information about a channel in a device
    /// </summary>
    public class ParameterChannelItem : PropertyChangedBase, IChannelItem
    {
        private IParameter _parameter;

        /// <summary>
        /// Gets the device
        /// </summary>
        public IDevice Device { get; }

        /// <summary>
        /// Gets the parameter
        /// </summary>
        public IParameter Parameter
        {
            get { return _parameter; }
            set
            {
                // Skips equal values to avoid redundant notifications; Title and Bit are also
                // notified because the label depends on the parameter.
                if (Equals(value, _parameter)) return;
                _parameter = value;
                OnPropertyChanged(nameof(Parameter));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(Bit));
            }
        }
        /// <summary>
        /// -1 means no bit is selected: Title then omits the ".B" suffix and SpecificBit receives
        /// -1.
        /// </summary>
        private int _bit = -1;
        public int Bit
        {
            get { return _bit; }
            set
            {
                if (_bit != value)
                {
                    _bit = value;
                    OnPropertyChanged(nameof(Bit));
                }
            }
        }

        /// <summary>
        /// Gets the parameter with which the specified device parameter will be combined
        /// </summary>
        private IParameter _parameterRight;
        /// <summary>
        /// A non-null value switches CreateSeriesDataID to a math series and Title to the combined
        /// form.
        /// </summary>
        public IParameter ParameterRight
        {
            get { return _parameterRight; }
            set
            {
                if (Equals(value, _parameterRight)) return;
                _parameterRight = value;
                OnPropertyChanged(nameof(ParameterRight));
                OnPropertyChanged(nameof(Title));
            }
        }
        private SeriesOperator _seriesOperator = SeriesOperator.Subtract;

        /// <summary>
        /// Gets how the parameters are combined together (if ParameterRight is not null)
        /// </summary>
        public SeriesOperator SeriesOperator
        {
            get { return _seriesOperator; }
            set
            {
                if (value == _seriesOperator) return;
                _seriesOperator = value;
                OnPropertyChanged(nameof(SeriesOperator));
                OnPropertyChanged(nameof(Title));
            }
        }
        /// <summary>
        /// Bit used for the right parameter, -1 for none; unlike Bit it raises no change
        /// notification.
        /// </summary>
        public int BitR { get; set; } = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterChannelItem"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        public ParameterChannelItem(IDevice device, IParameter parameter, int bit = -1, IParameter parameterRight = null, int bitR = -1, SeriesOperator seriesOperator = SeriesOperator.Add)
        {
            // Device is only stored; CreateSeriesDataID and GetCommsAddress find the device
            // through Parameter.ParentMenu.ParentDevice instead.
            Device = device;
            Parameter = parameter;
            ParameterRight = parameterRight;
            Bit = bit;
            SeriesOperator = seriesOperator;
            BitR = bitR;
        }

        public static ParameterRecorderDefinition.T_RATE RateFromString(string rateStr)
        {
            // Defaults to a 1 ms rate; any text containing "250" selects 250 µs. For example
            // "250us" gives EVERY_250US, while null or "1ms" gives EVERY_1MS.
            ParameterRecorderDefinition.T_RATE rate = ParameterRecorderDefinition.T_RATE.EVERY_1MS;
            if (!string.IsNullOrEmpty(rateStr) && rateStr.Contains("250"))
                rate = ParameterRecorderDefinition.T_RATE.EVERY_250US;
            return rate;
        }
        public static ParameterRecorderDefinition.T_DATA_SIZE SizeFromBits(int bits)
        {
            // Only 1, 8 and 16 bits have their own size; every other value, such as 32, 12 or 0,
            // maps to SIZE32.
            ParameterRecorderDefinition.T_DATA_SIZE dataSize = ParameterRecorderDefinition.T_DATA_SIZE.SIZE32;
            switch (bits)
            {
                case 1:
                    dataSize = ParameterRecorderDefinition.T_DATA_SIZE.SIZE1;
                    break;
                case 8:
                    dataSize = ParameterRecorderDefinition.T_DATA_SIZE.SIZE8;
                    break;
                case 16:
                    dataSize = ParameterRecorderDefinition.T_DATA_SIZE.SIZE16;
                    break;
            }
            return dataSize;
        }

        private CommsAddress GetCommsAddress()
        {
            CommsAddress commsAddress = null;
            // Only the left parameter's device is consulted, so the right series shares this
            // address.
            IDevice device = Parameter?.ParentMenu?.ParentDevice;
            if (device != null)
            {
                // A parameter file provider is checked before a live connection; a provider that
                // is neither leaves the address null.
                if (device.ValueProvider is IParameterFile fileValueProvider)
                {
                    commsAddress = fileValueProvider.CommsAddress;
                }
                else if (device.ValueProvider is IConnection connection)
                {
                    commsAddress = connection.Settings.Address;
                }
            }
            return commsAddress;
        }

        /// <summary>
        /// Creates a unique identification for this path - takes into account the parameter arithmetic as well
        /// </summary>
        public SeriesDataID CreateSeriesDataID()
        {
            // Returns null when the left parameter has no owning device, or when a right parameter
            // is set without one, because Slot is read from that device below.
            if (Parameter?.ParentMenu?.ParentDevice == null || (ParameterRight != null && ParameterRight.ParentMenu?.ParentDevice == null))
                return null;
            CommsAddress commsAddress = GetCommsAddress();

            if (ParameterRight == null)
            {
                // Single series: UniPolar is the inverse of Signed, and Maximum and Minimum are
                // taken as doubles from the parameter's limits.
                ParameterDataID parameterLeft = new ParameterDataID(commsAddress)
                {
                    Parameter = new ParameterRecorderDefinition
                    {
                        Slot = Parameter.ParentMenu.ParentDevice.SlotNumber,
                        Menu = Parameter.MenuNumber,
                        Parameter = Parameter.Number,
                        Rate = RateFromString(Parameter.UpdateRate),
                        DataSize = SizeFromBits(Parameter.Size)
                    },
                    NumberOfDPs = Parameter.Precision,
                    UniPolar = !Parameter.Signed,
                    Maximum = Parameter.Maximum.AsDouble,
                    Minimum = Parameter.Minimum.AsDouble,
                    SpecificBit = Bit,
                    ParameterObject = Parameter
                };
                return parameterLeft;
            }
            // Left and right are built the same way, except that the left uses Bit and the right
            // uses BitR, and SeriesOperator combines them.
            ParameterMathSeriesDataID rightAndLeft = new ParameterMathSeriesDataID(commsAddress)
            {
                Operator = SeriesOperator,
                SeriesLeft = new ParameterDataID(commsAddress)
                {
                    Parameter = new ParameterRecorderDefinition
                    {
                        Slot = Parameter.ParentMenu.ParentDevice.SlotNumber,
                        Menu = Parameter.MenuNumber,
                        Parameter = Parameter.Number,
                        Rate = RateFromString(Parameter.UpdateRate),
                        DataSize = SizeFromBits(Parameter.Size)
                    },
                    NumberOfDPs = Parameter.Precision,
                    UniPolar = !Parameter.Signed,
                    Maximum = Parameter.Maximum.AsDouble,
                    Minimum = Parameter.Minimum.AsDouble,
                    SpecificBit = Bit,
                    ParameterObject = Parameter
                },
                SeriesRight = new ParameterDataID(commsAddress)
                {
                    Parameter = new ParameterRecorderDefinition
                    {
                        Slot = ParameterRight.ParentMenu.ParentDevice.SlotNumber,
                        Menu = ParameterRight.MenuNumber,
                        Parameter = ParameterRight.Number,
                        Rate = RateFromString(ParameterRight.UpdateRate),
                        DataSize = SizeFromBits(ParameterRight.Size)
                    },
                    NumberOfDPs = ParameterRight.Precision,
                    UniPolar = !ParameterRight.Signed,
                    Maximum = ParameterRight.Maximum.AsDouble,
                    Minimum = ParameterRight.Minimum.AsDouble,
                    SpecificBit = BitR,
                    ParameterObject = ParameterRight
                }
            };
            return rightAndLeft;
        }

        /// <summary>
        /// Builds a fixed-width label from slot, menu and parameter numbers. Slot 2, menu 4,
        /// parameter 7 and bit 3 give "S2.M04.P007.B03", and a slot of 0 or less is left out,
        /// giving "M04.P007". The menu number comes from ParentMenu.Number when a parent menu
        /// exists, otherwise from MenuNumber.
        /// </summary>
        private static string ShortParameterTitle(IParameter parameter, int bit)
        {
            string title = "";
            int slotNum = -1;
            if (parameter.ParentMenu != null)
                slotNum = parameter.ParentMenu.SlotNumber;
            if (parameter != null)
            {
                if (slotNum > 0)
                    title = title + "S" + slotNum + ".";
                if (parameter.ParentMenu != null)
                    title = title + "M" + (parameter.ParentMenu.Number).ToString("D2") + ".";
                else
                    title = title + "M" + (parameter.MenuNumber).ToString("D2") + ".";
                title = title + "P" + (parameter.Number).ToString("D3");
                if (bit != -1)
                    title = title + ".B" + bit.ToString("D2");
            }
            return title;
        }

        /// <summary>
        /// Long form: an optional slot prefix followed by the parameter's Keypad text, and the bit
        /// is not zero-padded, so bit 3 gives ".B3".
        /// </summary>
        private static string ParameterTitle(IParameter parameter, int bit)
        {
            string title = "";
            int slotNum = -1;
            if (parameter.ParentMenu != null)
                slotNum = parameter.ParentMenu.SlotNumber;
            if (parameter != null)
            {
                if (slotNum > 0)
                    title = title + "S" + slotNum + ".";
                title = title + parameter.Keypad;
                if (bit != -1)
                    title = title + ".B" + bit.ToString();
            }
            return title;
        }

        /// <summary>
        /// An operator not listed below yields an empty string.
        /// </summary>
        private static string SeriesOperatorToString(SeriesOperator op)
        {
            string output = "";
            switch (op)
            {
                case SeriesOperator.Add:
                    output = "+";
                    break;
                case SeriesOperator.Subtract:
                    output = "-";
                    break;
                case SeriesOperator.Multiply:
                    output = "*";
                    break;
                case SeriesOperator.Divide:
                    output = "/";
                    break;
            }
            return output;
        }

        public string Title
        {
            get
            {
                // With both parameters the short forms are joined by the operator symbol, for
                // example "M04.P007 - M04.P008".
                if (Parameter != null && ParameterRight != null)
                    return ShortParameterTitle(Parameter, Bit) + " " + SeriesOperatorToString(SeriesOperator) + " " + ShortParameterTitle(ParameterRight, BitR);
                if (Parameter != null)
                    return ParameterTitle(Parameter, Bit);
                if (ParameterRight != null)
                    return SeriesOperatorToString(SeriesOperator) + " " + ParameterTitle(ParameterRight, BitR);
                return SR.None;
            }

        }
    }
}
