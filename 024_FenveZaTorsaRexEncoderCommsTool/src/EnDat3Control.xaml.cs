/*
 * Provides the EnDat 3 settings panel: an action list, a memory-area list and three numeric text
 * boxes. Their values are restored from Settings.Default when the control is built and written
 * back there by Close. GetEncoderActionData turns the current selections into an EncoderCommands
 * value plus a base address, a word offset and a write word for the caller.
 * Action_SelectionChanged enables only the inputs the chosen action uses, but GetEncoderActionData
 * still reads every input.
 */
using FenveZa.TorsaRex.EncoderCommsTool.Properties;
using System.Windows.Controls;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Interaction logic for EnDat3Control.xaml
    /// </summary>
    public partial class EnDat3Control : UserControl, IDeviceTypeUserControlInterface
    {
        /// <summary>
        /// Close only copies the current values into Settings.Default through SaveSettings. Nothing
        /// in this class calls Settings.Default.Save, so writing them to disk is left to other
        /// code.
        /// </summary>
        public void Close()
        {
            SaveSettings();
        }

        /// <summary>
        /// Both switch statements cast EnDatActionSelect.SelectedIndex to this enum, so member
        /// order must match the order of the action list's items. An index of -1 (no selection), or
        /// any index past the last member, matches no case and falls to the default branches.
        /// </summary>
        public enum EnDat3Actions
        {
            WriteWord,
            ReadWord,
            ReadArea,
            ClearArea,
            GetCustomFIDData,
            GetEncoderErrorStatus
        }

        /// <summary>
        /// Every out parameter is assigned for every action, including values from inputs that
        /// Action_SelectionChanged has disabled, so the caller decides which of them the command
        /// uses.
        /// </summary>
        public void GetEncoderActionData(out EncoderCommands EncoderCommand, out int MemoryAreaBaseAddress, out int WordOffset, out int WriteWord)
        {
            switch ((EnDat3Actions)EnDatActionSelect.SelectedIndex)
            {
                case EnDat3Actions.WriteWord:
                    EncoderCommand = EncoderCommands.WriteData;
                    break;
                case EnDat3Actions.ReadWord:
                    EncoderCommand = EncoderCommands.ReadData;
                    break;
                case EnDat3Actions.ReadArea:
                    EncoderCommand = EncoderCommands.ReadMemoryArea;
                    break;
                case EnDat3Actions.ClearArea:
                    EncoderCommand = EncoderCommands.ClearMemoryArea;
                    break;
                case EnDat3Actions.GetCustomFIDData:
                    EncoderCommand = EncoderCommands.GetUserCustomFIDData;
                    break;
                case EnDat3Actions.GetEncoderErrorStatus:
                    EncoderCommand = EncoderCommands.GetEncoderErrorStatus;
                    break;
                default:
                    EncoderCommand = EncoderCommands.None;
                    break;
            }

            // Looks up the base address by list position, for example index 3 gives 0x30000. The
            // memory-area list's selected index must lie between 0 and 9 to stay inside the
            // ten-entry array.
            MemoryAreaBaseAddress = MemoryAreaBaseAddresses[EnDatMemoryAreasList.SelectedIndex];
            // The custom FID action reuses the word-offset slot to carry the channel number, so
            // channel 2 yields WordOffset 2. The this qualifier is needed because the out
            // parameter shadows the property of the same name.
            WordOffset = (EncoderCommand == EncoderCommands.GetUserCustomFIDData) ? CustomFIDChannel : this.WordOffset;
            WriteWord = WriteValue;
        }

        private readonly TextBoxData _WordOffset = new TextBoxData(0, 0, 0xFFFF);
        private readonly TextBoxData _WriteValue = new TextBoxData(0, 0, 0xFFFF);
        private readonly TextBoxData _CustomFIDChannel = new TextBoxData(0x1, 0x1, 0x04);
        /// <summary>
        /// Entry n is n * 0x10000. The array is indexed directly by the memory-area list position,
        /// so its length and order must follow that list.
        /// </summary>
        private readonly int[] MemoryAreaBaseAddresses =
        {
            0x00000, 0x10000, 0x20000, 0x30000, 0x40000, 0x50000, 0x60000, 0x70000, 0x80000, 0x90000
        };

        public EnDat3Control()
        {
            InitializeComponent();

            // Each text box gets its TextBoxData as DataContext, so the box's bindings read and
            // write that object, and the properties below return what the user entered.
            EnDatWordAddressTextbox.DataContext = _WordOffset;
            EnDatWriteValueTextbox.DataContext = _WriteValue;
            EnDatCustomFIDChannelTextbox.DataContext = _CustomFIDChannel;

            // Restores the last saved choices. The stored indices are applied as they are, so they
            // must still fit the lists' current items.
            EnDatActionSelect.SelectedIndex = Settings.Default.EnDat3Action;
            EnDatMemoryAreasList.SelectedIndex = Settings.Default.EnDat3MemoryArea;
            _WordOffset.Value = Settings.Default.EnDat3WordOffset;
            _WriteValue.Value = Settings.Default.EnDat3WriteValue;
            _CustomFIDChannel.Value = Settings.Default.EnDat3CustomFIDChannel;
        }

        private void SaveSettings()
        {
            Settings.Default.EnDat3Action = EnDatActionSelect.SelectedIndex;
            Settings.Default.EnDat3MemoryArea = EnDatMemoryAreasList.SelectedIndex;
            Settings.Default.EnDat3WordOffset = (int)_WordOffset.Value;
            Settings.Default.EnDat3WriteValue = (int)_WriteValue.Value;
            Settings.Default.EnDat3CustomFIDChannel = (int)_CustomFIDChannel.Value;
        }

        /// <summary>
        /// WordOffset is what GetEncoderActionData passes for every action except the custom FID
        /// one, which passes CustomFIDChannel instead.
        /// </summary>
        public int WordOffset => (int)_WordOffset.Value;

        public int WriteValue => (int)_WriteValue.Value;

        public int CustomFIDChannel => (int)_CustomFIDChannel.Value;

        /// <summary>
        /// Enables just the inputs each action needs: write word uses area, offset and value, and
        /// read word uses area and offset. The area actions use only the area, and the FID action
        /// uses only the channel box. Error status and any unknown index disable everything.
        /// </summary>
        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((EnDat3Actions)EnDatActionSelect.SelectedIndex)
            {
                case EnDat3Actions.WriteWord:
                    EnDatMemoryAreasList.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = true;
                    EnDatWriteValueTextbox.IsEnabled = true;
                    EnDatCustomFIDChannelTextbox.IsEnabled = false;
                    break;

                case EnDat3Actions.ReadWord:
                    EnDatMemoryAreasList.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = true;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    EnDatCustomFIDChannelTextbox.IsEnabled = false;
                    break;

                case EnDat3Actions.ReadArea:
                    EnDatMemoryAreasList.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    EnDatCustomFIDChannelTextbox.IsEnabled = false;
                    break;

                case EnDat3Actions.ClearArea:
                    EnDatMemoryAreasList.IsEnabled = true;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    EnDatCustomFIDChannelTextbox.IsEnabled = false;
                    break;

                case EnDat3Actions.GetCustomFIDData:
                    EnDatMemoryAreasList.IsEnabled = false;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    EnDatCustomFIDChannelTextbox.IsEnabled = true;
                    break;

                case EnDat3Actions.GetEncoderErrorStatus:
                    EnDatMemoryAreasList.IsEnabled = false;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    EnDatCustomFIDChannelTextbox.IsEnabled = false;
                    break;

                default:
                    EnDatMemoryAreasList.IsEnabled = false;
                    EnDatWordAddressTextbox.IsEnabled = false;
                    EnDatWriteValueTextbox.IsEnabled = false;
                    EnDatCustomFIDChannelTextbox.IsEnabled = false;
                    break;
            }
        }
    }
}
