/*
 * Backs the SMART-ABS panel. It turns the chosen action, page, byte address and write value into
 * GetEncoderActionData's four outputs, and passes the page number straight through as the memory
 * area. The constructor binds three text boxes to TextBoxData holders and restores the last values
 * from Settings.Default, and Close stores them back through SaveSettings. Action_SelectionChanged
 * enables only the inputs each action needs. The switches compare the combo's SelectedIndex with
 * SMARTABSSankyoActions, so the combo items must follow the enum order.
 */
using System.Windows.Controls;
using FenveZa.TorsaRex.EncoderCommsTool.Properties;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    public partial class SmartABSSankyoControl : UserControl, IDeviceTypeUserControlInterface
    {
        //------------------------
        public enum SMARTABSSankyoActions
        {
            /// <summary>
            /// ReadByte = 0 through ClearPage = 3, and these positions must match the item order in
            /// the action combo.
            /// </summary>
            ReadByte,
            WriteByte,
            ReadPage,
            ClearPage
        }

        public void Close()
        {
            SaveSettings();
        }

        public void GetEncoderActionData( out EncoderCommands EncoderCommand, out int MemoryArea, out int Address, out int WriteData )
        {
            // Maps the index to a command by its enum position, so index 2 gives ReadMemoryArea.
            // Any other index, including -1 when nothing is selected, gives None.
            switch( SMART_ABSActionSelect.SelectedIndex )
            {
                case (int)SMARTABSSankyoActions.ReadByte:
                    EncoderCommand = EncoderCommands.ReadData;
                    break;
                case (int)SMARTABSSankyoActions.WriteByte:
                    EncoderCommand = EncoderCommands.WriteData;
                    break;
                case (int)SMARTABSSankyoActions.ReadPage:
                    EncoderCommand = EncoderCommands.ReadMemoryArea;
                    break;
                case (int)SMARTABSSankyoActions.ClearPage:
                    EncoderCommand = EncoderCommands.ClearMemoryArea;
                    break;
                default:
                    EncoderCommand = EncoderCommands.None;
                    break;
            }

            // There is no lookup table here, because the page number itself becomes MemoryArea.
            // All three values are returned whatever the action, and the command decides which
            // ones are used.
            MemoryArea = SMART_ABSPage;
            Address = SMART_ABSAddress;
            WriteData = SMART_ABSWriteValue;
        }
        //------------------------

        TextBoxData _SMART_ABSPage = new TextBoxData( 0, 0, 7 );
        TextBoxData _SMART_ABSAddress = new TextBoxData( 0, 0, 127 );
        TextBoxData _SMART_ABSWriteValue = new TextBoxData( 0, 0, 255 );

        public SmartABSSankyoControl()
        {
            // Must run first so the named text boxes and combo exist before their DataContext and
            // SelectedIndex are assigned.
            InitializeComponent();

            // link controls to the TextBoxData
            SMART_ABSPageTextbox.DataContext = _SMART_ABSPage;
            SMART_ABSByteAddressTextbox.DataContext = _SMART_ABSAddress;
            SMART_ABSWriteValueTextbox.DataContext = _SMART_ABSWriteValue;
            // Populate here as Loading doesn't work for UserControls

            SMART_ABSActionSelect.SelectedIndex = Settings.Default.SMART_ABSAction;
            // Values are restored into the TextBoxData holders, and the bound text boxes display
            // them.
            _SMART_ABSPage.Value = Settings.Default.SMART_ABSPage;
            _SMART_ABSAddress.Value = Settings.Default.SMART_ABSByteAddress;
            _SMART_ABSWriteValue.Value = Settings.Default.SMART_ABSWriteValue;
        }

        public byte SMART_ABSPage
        {
            // Page and address are narrowed to byte, while the write value stays an int. A stored
            // value is therefore unchanged only while it fits the narrower type.
            get { return (byte)_SMART_ABSPage.Value; }
        }

        public byte SMART_ABSAddress
        {
            get { return (byte)_SMART_ABSAddress.Value; }
        }

        public int SMART_ABSWriteValue
        {
            get { return (int)_SMART_ABSWriteValue.Value; }
        }

        void SaveSettings()
        {
            Settings.Default.SMART_ABSAction = SMART_ABSActionSelect.SelectedIndex;
            // Writes to the same keys the constructor reads, so saved values come back on the next
            // construction.
            Settings.Default.SMART_ABSPage = (int)_SMART_ABSPage.Value;
            Settings.Default.SMART_ABSByteAddress = (int)_SMART_ABSAddress.Value;
            Settings.Default.SMART_ABSWriteValue = (int)_SMART_ABSWriteValue.Value;
        }

        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The page is enabled for every known action. The byte address is enabled only for
            // single-byte reads and writes, and the write value only for WriteByte.
            switch (SMART_ABSActionSelect.SelectedIndex)
            {
                case (int)SMARTABSSankyoActions.ReadByte:
                    SMART_ABSPageTextbox.IsEnabled = true;
                    SMART_ABSByteAddressTextbox.IsEnabled = true;
                    SMART_ABSWriteValueTextbox.IsEnabled = false;
                    break;
                case (int)SMARTABSSankyoActions.WriteByte:
                    SMART_ABSPageTextbox.IsEnabled = true;
                    SMART_ABSByteAddressTextbox.IsEnabled = true;
                    SMART_ABSWriteValueTextbox.IsEnabled = true;
                    break;
                case (int)SMARTABSSankyoActions.ReadPage:
                case (int)SMARTABSSankyoActions.ClearPage:
                    SMART_ABSPageTextbox.IsEnabled = true;
                    SMART_ABSByteAddressTextbox.IsEnabled = false;
                    SMART_ABSWriteValueTextbox.IsEnabled = false;
                    break;
                // Reached for -1 or any unknown index, and disables all three inputs.
                default:
                    SMART_ABSPageTextbox.IsEnabled = false;
                    SMART_ABSByteAddressTextbox.IsEnabled = false;
                    SMART_ABSWriteValueTextbox.IsEnabled = false;
                    break;
            }
        }
    }
}
