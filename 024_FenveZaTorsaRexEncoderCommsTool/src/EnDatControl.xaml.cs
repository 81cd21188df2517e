/*
 * Provides the EnDat settings panel: an action list, an MRS code list and two numeric text boxes
 * for the word address and the write value. Their values are restored from Settings.Default on
 * construction and written back by Close. GetEncoderActionData maps the selected action to an
 * EncoderCommands value and returns the MRS code picked by list position, together with the
 * address and the write value. Action_SelectionChanged enables only the inputs each action uses,
 * while GetEncoderActionData still reads all of them.
 */
using FenveZa.TorsaRex.EncoderCommsTool.Properties;
using System.Windows.Controls;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Interaction logic for EnDatControl.xaml
    /// </summary>
    public partial class EnDatControl : UserControl, IDeviceTypeUserControlInterface
    {
        /// <summary>
        /// Close only updates Settings.Default through SaveSettings and does not call Save itself.
        /// </summary>
        public void Close()
        {
            SaveSettings();
        }

        /// <summary>
        /// Both switches cast the action list's SelectedIndex to this enum, so the order here must
        /// match the list items, with AdditionalInfo at index 0. An index of -1, or any index with
        /// no matching member, goes to the default branches.
        /// </summary>
        public enum EnDatActions
        {
            AdditionalInfo,
            WriteWord,
            ReadWord,
            ReadMrsArea,
            ClearMrsArea,
            GetEncoderErrorStatus
        }

        /// <summary>
        /// Every out parameter is filled whatever the action, including values from inputs that are
        /// disabled in the UI.
        /// </summary>
        public void GetEncoderActionData(out EncoderCommands EncoderCommand, out int MemoryArea, out int Address, out int WriteData)
        {
            switch ((EnDatActions)EnDatActionSelect.SelectedIndex)
            {
                case EnDatActions.AdditionalInfo:
                    EncoderCommand = EncoderCommands.GetAdditionalInformation;
                    break;
                case EnDatActions.WriteWord:
                    EncoderCommand = EncoderCommands.WriteData;
                    break;
                case EnDatActions.ReadWord:
                    EncoderCommand = EncoderCommands.ReadData;
                    break;
                case EnDatActions.ReadMrsArea:
                    EncoderCommand = EncoderCommands.ReadMemoryArea;
                    break;
                case EnDatActions.ClearMrsArea:
                    EncoderCommand = EncoderCommands.ClearMemoryArea;
                    break;
                case EnDatActions.GetEncoderErrorStatus:
                    EncoderCommand = EncoderCommands.GetEncoderErrorStatus;
                    break;
                default:
                    EncoderCommand = EncoderCommands.None;
                    break;
            }

            // MemoryArea receives the code itself, not the index: index 0 gives 0x40 and index 15
            // gives 0xB9. The selected index must lie between 0 and 28 to stay inside the 29-entry
            // MRSCodes array.
            MemoryArea = MRSCodes[EnDatMRSCodeSelect.SelectedIndex];
            // Address comes through the byte-typed property and widens back to int here.
            Address = EnDatWordAddress;
            WriteData = EnDatWriteValue;
        }

        private readonly TextBoxData _EnDatWordAddress = new TextBoxData(0, 0, 0xFF);
        private readonly TextBoxData _EnDatWriteValue = new TextBoxData(0, 0, 0xFFFF);
        /// <summary>
        /// Ordered to match the MRS code list's items. After the first fifteen entries the codes
        /// are not consecutive, so the list position alone picks the code, not any arithmetic.
        /// </summary>
        private readonly int[] MRSCodes =
        {
            0x40, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4A, 0x4B, 0x4C, 0x4D, 0x4E,
            0xB9, 0xA1, 0xA3, 0xA5, 0xA7, 0xA9, 0xAB, 0xAD, 0xAF, 0xB1, 0xB3, 0xB5, 0xB7, 0xBD
        };

        public EnDatControl()
        {
            InitializeComponent();

            EnDatWordAddressTextbox.DataContext = _EnDatWordAddress;
            EnDatWriteValueTextbox.DataContext = _EnDatWriteValue;

            // Restores the last saved selections and values. The saved indices are used unchecked,
            // so they must still fit the lists.
            EnDatActionSelect.SelectedIndex = Settings.Default.EnDatAction;
            EnDatMRSCodeSelect.SelectedIndex = Settings.Default.EnDatMRSCode;
            _EnDatWordAddress.Value = Settings.Default.EnDatWordAddress;
            _EnDatWriteValue.Value = Settings.Default.EnDatWriteValue;
        }

        private void SaveSettings()
        {
            Settings.Default.EnDatAction = EnDatActionSelect.SelectedIndex;
            Settings.Default.EnDatMRSCode = EnDatMRSCodeSelect.SelectedIndex;
            Settings.Default.EnDatWordAddress = (int)_EnDatWordAddress.Value;
            Settings.Default.EnDatWriteValue = (int)_EnDatWriteValue.Value;
        }

        /// <summary>
        /// Narrowed to byte, so only values up to 255 pass through unchanged.
        /// </summary>
        public byte EnDatWordAddress => (byte)_EnDatWordAddress.Value;

        public int EnDatWriteValue => (int)_EnDatWriteValue.Value;

        /// <summary>
        /// AdditionalInfo, read and clear keep the MRS code list enabled. Only write and read word
        /// enable the address box, and only write enables the value box. Error status, or an
        /// unknown index, disables all three inputs.
        /// </summary>
        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((EnDatActions)EnDatActionSelect.SelectedIndex)
            {
                case EnDatActions.AdditionalInfo:
                    EnDatMRSCodeSelect.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    break;
                case EnDatActions.WriteWord:
                    EnDatMRSCodeSelect.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = true;
                    EnDatWriteValueTextbox.IsEnabled = true;
                    break;

                case EnDatActions.ReadWord:
                    EnDatMRSCodeSelect.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = true;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    break;

                // Read and clear share one case because both use only the MRS code.
                case EnDatActions.ReadMrsArea:
                case EnDatActions.ClearMrsArea:
                    EnDatMRSCodeSelect.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    break;

                case EnDatActions.GetEncoderErrorStatus:
                    EnDatMRSCodeSelect.IsEnabled = false;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    break;

                default:
                    EnDatMRSCodeSelect.IsEnabled = false;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    break;
            }
        }
    }
}
