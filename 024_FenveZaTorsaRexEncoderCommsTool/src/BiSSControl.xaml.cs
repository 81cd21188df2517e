/*
 * Backs the BiSS panel. The constructor binds the bank, address and write value text boxes to
 * their data objects and restores the last session from Settings.Default. Close copies the same
 * four values back. GetEncoderActionData turns the selected combo box entry into the encoder
 * command and the arguments that the comms code runs. The combo box index is cast straight to
 * BiSSActions, so its items must stay in the same order as the enum members.
 */
using System.Windows.Controls;
using FenveZa.TorsaRex.EncoderCommsTool.Properties;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Interaction logic for BiSSControl.xaml: the BiSS panel's action, with its bank, register address
    /// (BiSSBankAndAddressData keeps them in range) and write value.
    /// </summary>
    public partial class BiSSControl : UserControl, IDeviceTypeUserControlInterface
    {
        public enum BiSSActions
        {
            Position,
            WriteRegister,
            ReadRegister,
            ReadBank,
            ClearBank,
            ReadSerialNumber,
            GetEncoderErrorStatus
        }

        private readonly BiSSBankAndAddressData _bankAndAddress = new BiSSBankAndAddressData();
        private readonly TextBoxData _writeValue = new TextBoxData(0, 0, 255);

        /// <summary>
        /// InitializeComponent must run first, because the named text boxes and the combo box exist
        /// only after it.
        /// </summary>
        public BiSSControl()
        {
            InitializeComponent();

            // A text box binds to the object set as its DataContext; bank and address both use the
            // one BiSSBankAndAddressData instance.
            BiSSBankTextbox.DataContext = _bankAndAddress;
            BiSSAddressTextbox.DataContext = _bankAndAddress;
            BiSSWriteValueTextbox.DataContext = _writeValue;

            BiSSActionSelect.SelectedIndex = Settings.Default.BiSSAction;
            _bankAndAddress.BiSSBankValue = Settings.Default.BiSSBank;
            _bankAndAddress.BiSSAddressValue = Settings.Default.BiSSAddress;
            _writeValue.Value = Settings.Default.BiSSWriteValue;
        }

        public void Close()
        {
            // This only updates the in-memory settings; nothing here calls Save, so the values
            // persist only if a caller later saves Settings.Default.
            Settings.Default.BiSSAction = BiSSActionSelect.SelectedIndex;
            Settings.Default.BiSSBank = _bankAndAddress.BiSSBankValue;
            Settings.Default.BiSSAddress = _bankAndAddress.BiSSAddressValue;
            Settings.Default.BiSSWriteValue = (int)_writeValue.Value;
        }

        /// <summary>The bank goes out as the memory area; every value is filled whatever the action uses.</summary>
        public void GetEncoderActionData(out EncoderCommands EncoderCommand, out int MemoryArea, out int Address, out int WriteData)
        {
            switch ((BiSSActions)BiSSActionSelect.SelectedIndex)
            {
                case BiSSActions.Position:
                    EncoderCommand = EncoderCommands.GetPosition;
                    break;
                case BiSSActions.WriteRegister:
                    EncoderCommand = EncoderCommands.WriteData;
                    break;
                case BiSSActions.ReadRegister:
                    EncoderCommand = EncoderCommands.ReadData;
                    break;
                case BiSSActions.ReadBank:
                    EncoderCommand = EncoderCommands.ReadMemoryArea;
                    break;
                case BiSSActions.ClearBank:
                    EncoderCommand = EncoderCommands.ClearMemoryArea;
                    break;
                case BiSSActions.ReadSerialNumber:
                    EncoderCommand = EncoderCommands.ReadSerialNumber;
                    break;
                case BiSSActions.GetEncoderErrorStatus:
                    EncoderCommand = EncoderCommands.GetEncoderErrorStatus;
                    break;
                // An index outside the enum, such as -1 when nothing is selected, lands here and
                // gives EncoderCommands.None.
                default:
                    EncoderCommand = EncoderCommands.None;
                    break;
            }

            MemoryArea = _bankAndAddress.BiSSBankValue;
            Address = _bankAndAddress.BiSSAddressValue;
            WriteData = (int)_writeValue.Value;
        }

        /// <summary>Enables only the inputs the chosen action reads.</summary>
        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var action = (BiSSActions)BiSSActionSelect.SelectedIndex;
            // The bank is needed by the register read and write and by the bank read and clear;
            // Position, ReadSerialNumber and GetEncoderErrorStatus leave all three boxes disabled.
            BiSSBankTextbox.IsEnabled = action == BiSSActions.WriteRegister || action == BiSSActions.ReadRegister
                || action == BiSSActions.ReadBank || action == BiSSActions.ClearBank;
            BiSSAddressTextbox.IsEnabled = action == BiSSActions.WriteRegister || action == BiSSActions.ReadRegister;
            BiSSWriteValueTextbox.IsEnabled = action == BiSSActions.WriteRegister;
        }
    }
}
