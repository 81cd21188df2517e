/*
 * Backs the EnDat device panel. It turns the chosen action, memory-area entry, word address and
 * write value into the four outputs of GetEncoderActionData. The constructor binds the two text
 * boxes to TextBoxData holders and restores the last selections from Settings.Default, and Close
 * writes the same four values back through SaveSettings. Action_SelectionChanged enables only the
 * inputs the chosen action uses. Both switches and the MRSCodes lookup compare combo box indexes
 * directly, so the combo items must be listed in the same order as EnDatActions and MRSCodes.
 */
using System;
using System.Windows.Controls;
using FenveZa.TorsaRex.EncoderCommsTool.Properties;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Interaction logic for SCEnDatControl.xaml
    /// </summary>
    public partial class SCEnDatControl : UserControl, IDeviceTypeUserControlInterface
    {
        //------------------------
        public enum EnDatActions
        {
            /// <summary>
            /// Member order matters because the action combo's SelectedIndex is compared against
            /// these values, so its items must run in this order, from Position = 0 to
            /// GetEncoderErrorStatus = 5.
            /// </summary>
            Position,
            WriteWord,
            ReadWord,
            ReadMrsArea,
            ClearMrsArea,
            GetEncoderErrorStatus
        }

        /// <summary>
        /// Copies the current inputs into Settings.Default so that the next construction of this
        /// control restores them.
        /// </summary>
        public void Close()
        {
            SaveSettings();
        }

        public void GetEncoderActionData(out EncoderCommands EncoderCommand, out int MemoryArea, out int Address, out int WriteData)
        {
            // Maps the combo index to a command by its position in the enum, so index 1 gives
            // WriteData. An index outside 0..5, including -1 when nothing is selected, yields
            // None.
            switch (SCEnDatActionSelect.SelectedIndex)
            {
                case (int)EnDatActions.Position:
                    EncoderCommand = EncoderCommands.GetPosition;
                    break;
                case (int)EnDatActions.WriteWord:
                    EncoderCommand = EncoderCommands.WriteData;
                    break;
                case (int)EnDatActions.ReadWord:
                    EncoderCommand = EncoderCommands.ReadData;
                    break;
                case (int)EnDatActions.ReadMrsArea:
                    EncoderCommand = EncoderCommands.ReadMemoryArea;
                    break;
                case (int)EnDatActions.ClearMrsArea:
                    EncoderCommand = EncoderCommands.ClearMemoryArea;
                    break;
                case (int)EnDatActions.GetEncoderErrorStatus:
                    EncoderCommand = EncoderCommands.GetEncoderErrorStatus;
                    break;
                default:
                    EncoderCommand = EncoderCommands.None;
                    break;
            }

            // All three outputs are filled whatever the action, and the command decides which ones
            // matter. The MRS combo index picks one of the 14 MRSCodes entries, so index 3 gives
            // 0xA5. An index outside 0..13, including -1, makes this lookup throw.
            MemoryArea = MRSCodes[SCEnDatMRSCodeSelect.SelectedIndex];
            Address = SCEnDatWordAddress;
            WriteData = SCEnDatWriteValue;
        }
        //------------------------

        readonly TextBoxData _SCEnDatWordAddress = new TextBoxData(0, 0, 255);
        /// <summary>
        /// Holds the write-value text box data, which SCEnDatWriteValue reads back as an int.
        /// </summary>
        readonly TextBoxData _SCEnDatWriteValue = new TextBoxData(0, 0, 65535);

        //------------------------
        readonly int[] MRSCodes = {
            0xB9, // {MRS = 185} Value 0    : Internal Use
            0xA1, // {MRS = 161} Value 1    : Invalid
            0xA3, // {MRS = 163} Value 2    : Invalid
            0xA5, // {MRS = 165} Value 3-5  : Parameter (Combined custom/motor data)
            0xA7, // {MRS = 167} Value 6-7  : Parameter (Motor data)
            0xA9, // {MRS = 169} Value 8-10 : Parameter (Configuration Data)
            0xAB, // {MRS = 171} Value 11   : Parameter (Customer data)
            0xAD, // {MRS = 173} Value 13   : Diagnostic data (last head values)
            0xAF, // {MRS = 175} Value 14   : Diagnostic data (min / max head values)
            0xB1, // {MRS = 177} Value 15   : Status data
            0xB3, // {MRS = 179} Value 16   : Access data (FS)
            0xB5, // {MRS = 181} Value 17   : Invalid
            0xB7, // {MRS = 183} Value 18   : Invalid
            0xBD  // {MRS = 189} Combine Customer/Motor Data Memory areas, into one longer dataset. Same as 'Value 3-5' above, but extnds into area 6-7 as well.
        };
        //------------------------

        public SCEnDatControl()
        {
            // Must run first so the named controls exist before their DataContext and
            // SelectedIndex are set below.
            InitializeComponent();

            // link controls to the TextBoxData
            SCEnDatWordAddressTextbox.DataContext = _SCEnDatWordAddress;
            SCEnDatWriteValueTextbox.DataContext = _SCEnDatWriteValue;

            // Populate here as Loading doesn't work for UserControls

            SCEnDatActionSelect.SelectedIndex = Settings.Default.SCEnDatAction;
            SCEnDatMRSCodeSelect.SelectedIndex = Settings.Default.SCEnDatMRSCode;
            // Stored values go into the TextBoxData holders rather than the text boxes, because
            // the boxes display them through the DataContext set above.
            _SCEnDatWordAddress.Value = Settings.Default.SCEnDatWordAddress;
            _SCEnDatWriteValue.Value = Settings.Default.SCEnDatWriteValue;
        }

        void SaveSettings()
        {
            Settings.Default.SCEnDatAction = SCEnDatActionSelect.SelectedIndex;
            Settings.Default.SCEnDatMRSCode = SCEnDatMRSCodeSelect.SelectedIndex;
            // Uses the same four settings keys the constructor reads, so the next constructor gets
            // back exactly what is stored here.
            Settings.Default.SCEnDatWordAddress = (int)_SCEnDatWordAddress.Value;
            Settings.Default.SCEnDatWriteValue = (int)_SCEnDatWriteValue.Value;
        }

        public byte SCEnDatWordAddress
        {
            // The address is narrowed to a byte, so only values within 0..255 come through
            // unchanged.
            get { return (byte)_SCEnDatWordAddress.Value; }
        }

        public int SCEnDatWriteValue
        {
            get { return (int)_SCEnDatWriteValue.Value; }
        }

        private void Action_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // Enables only the inputs the chosen action uses. WriteWord uses all three, ReadWord
            // uses the area and the address, the two MRS-area actions use only the area, and
            // Position and error status use none.
            switch( SCEnDatActionSelect.SelectedIndex )
            {
                case (int)EnDatActions.Position:
                    SCEnDatMRSCodeSelect.IsEnabled = false;
                    SCEnDatWordAddressTextbox.IsEnabled = false;
                    SCEnDatWriteValueTextbox.IsEnabled = false;
                    break;
                case (int)EnDatActions.WriteWord:
                    SCEnDatMRSCodeSelect.IsEnabled = true;
                    SCEnDatWordAddressTextbox.IsEnabled = true;
                    SCEnDatWriteValueTextbox.IsEnabled = true;
                    break;
                case (int)EnDatActions.ReadWord:
                    SCEnDatMRSCodeSelect.IsEnabled = true;
                    SCEnDatWordAddressTextbox.IsEnabled = true;
                    SCEnDatWriteValueTextbox.IsEnabled = false;
                    break;
                case (int)EnDatActions.ReadMrsArea:
                case (int)EnDatActions.ClearMrsArea:
                    SCEnDatMRSCodeSelect.IsEnabled = true;

                    SCEnDatWordAddressTextbox.IsEnabled = false;
                    SCEnDatWriteValueTextbox.IsEnabled = false;
                    break;
                case (int)EnDatActions.GetEncoderErrorStatus:
                    SCEnDatMRSCodeSelect.IsEnabled = false;
                    SCEnDatWordAddressTextbox.IsEnabled = false;
                    SCEnDatWriteValueTextbox.IsEnabled = false;
                    break;
                // Also handles -1 when no action is selected, which leaves every input disabled.
                default:
                    SCEnDatMRSCodeSelect.IsEnabled = false;
                    SCEnDatWordAddressTextbox.IsEnabled = false;
                    SCEnDatWriteValueTextbox.IsEnabled = false;
                    break;
            }
        }
    }
}
