/*
 * Shows one of nine encoder actions for the user to pick and four numeric inputs (data field,
 * field size, byte address, write value), each held in a TextBoxData object that is the
 * DataContext of its text box. The constructor restores the selection and values from
 * Settings.Default, and Close copies them back through SaveSettings. Changing the selection runs
 * Action_SelectionChanged, which enables only the text boxes that action uses. A caller asks
 * GetEncoderActionData to turn the current selection and values into one EncoderCommands value
 * plus memory area, address and write data.
 */
using FenveZa.TorsaRex.EncoderCommsTool.Properties;
using System.Windows.Controls;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    //################################################################################################################################
    /// <summary>
    /// Interaction logic for HiperfaceControl.xaml
    /// </summary>
    public partial class HiperfaceControl : UserControl, IDeviceTypeUserControlInterface
    {
        //############################################################################################################################
        #region ENUMS
        public enum SCHiperfaceActions
        {
            /// <summary>
            /// Members are matched by casting SCHiperfaceActionSelect.SelectedIndex, so each
            /// member's number is the list index it stands for; reordering members changes which
            /// command an index produces.
            /// </summary>
            Position = 0,
            WriteByte,
            ReadByte,
            ReadDatafield,
            CreateDatafield,
            DeleteDatafield,
            ClearDatafield,
            ReadSerialNumber,
            GetEncoderErrorStatus,
        }
        #endregion ENUMS
        //############################################################################################################################
        #region METHODS
        public void Close()
        {
            // SaveSettings only assigns Settings.Default properties, so the current selection and
            // values are what the next constructor call reads back.
            SaveSettings();
        }
        //--------------------------------------------------------------------------------------------------------------------------
        public void GetEncoderActionData(out EncoderCommands EncoderCommand, out int MemoryArea, out int Address, out int WriteData)
        {
            // All three out values are filled from the current inputs before the switch, so every
            // action returns them, including actions whose text boxes are disabled.
            WriteData = SCHiperfaceWriteValue;
            // The data field property is a byte, widened here to int for the MemoryArea out
            // parameter.
            MemoryArea = SCHiperfaceDataField;
            Address = SCHiperfaceByteAddress;

            // An index that matches no member, such as -1 when nothing is selected, goes to the
            // default case and yields EncoderCommands.None.
            switch ((SCHiperfaceActions)SCHiperfaceActionSelect.SelectedIndex)
            {
                case SCHiperfaceActions.Position:
                    EncoderCommand = EncoderCommands.GetPosition;
                    break;
                case SCHiperfaceActions.ReadByte:
                    EncoderCommand = EncoderCommands.ReadData;
                    break;
                case SCHiperfaceActions.WriteByte:
                    EncoderCommand = EncoderCommands.WriteData;
                    break;
                case SCHiperfaceActions.ReadDatafield:
                    EncoderCommand = EncoderCommands.ReadMemoryArea;
                    break;
                case SCHiperfaceActions.CreateDatafield:
                    EncoderCommand = EncoderCommands.CreateDataField;
                    // Creating a data field sends the field size in the WriteData slot instead of
                    // the write value; with size 4 and write value 200, WriteData comes out as 4.
                    WriteData = SCHiperfaceDataFieldSize;
                    break;
                case SCHiperfaceActions.DeleteDatafield:
                    EncoderCommand = EncoderCommands.DeleteDataField;
                    break;
                case SCHiperfaceActions.ClearDatafield:
                    EncoderCommand = EncoderCommands.ClearMemoryArea;
                    break;
                case SCHiperfaceActions.ReadSerialNumber:
                    EncoderCommand = EncoderCommands.ReadSerialNumber;
                    break;
                case SCHiperfaceActions.GetEncoderErrorStatus:
                    EncoderCommand = EncoderCommands.GetEncoderErrorStatus;
                    break;
                default:
                    // None lets the caller tell that no known action is selected.
                    EncoderCommand = EncoderCommands.None;
                    break;
            }
        }
        #endregion METHODS
        //############################################################################################################################
        #region VARIABLES
        TextBoxData _SCHiperfaceDataField = new TextBoxData(0, 0, 15);
        /// <summary>
        /// The field size is the only input whose first two constructor numbers are 1 rather than
        /// 0.
        /// </summary>
        TextBoxData _SCHiperfaceDataFieldSize = new TextBoxData(1, 1, 8);
        /// <summary>
        /// The address takes 127 as its third constructor number, while the write value below takes
        /// 255.
        /// </summary>
        TextBoxData _SCHiperfaceByteAddress = new TextBoxData(0, 0, 127);
        TextBoxData _SCHiperfaceWriteValue = new TextBoxData(0, 0, 255);
        #endregion VARIABLES
        //############################################################################################################################
        #region FUNCTIONS
        public HiperfaceControl()
        {
            // InitializeComponent creates the named text boxes and selection box, so it must run
            // before any of them is used below.
            InitializeComponent();

            // Each text box gets its own TextBoxData as DataContext, so its bindings read and
            // write that object's members.
            SCHiperfaceDataFieldTextbox.DataContext = _SCHiperfaceDataField;
            SCHiperfaceDataFieldSizeTextbox.DataContext = _SCHiperfaceDataFieldSize;
            SCHiperfaceByteAddressTextbox.DataContext = _SCHiperfaceByteAddress;
            SCHiperfaceWriteValueTextbox.DataContext = _SCHiperfaceWriteValue;

            //
            // Restore values from Saved settings
            //
            SCHiperfaceActionSelect.SelectedIndex = Settings.Default.SCHiperfaceAction;
            // Stored values are assigned after the DataContext links are set up, each into the
            // TextBoxData that backs its text box.
            _SCHiperfaceDataField.Value = Settings.Default.SCHiperfaceDataField;
            _SCHiperfaceDataFieldSize.Value = Settings.Default.SCHiperfaceDataFieldSize;
            _SCHiperfaceByteAddress.Value = Settings.Default.SCHiperfaceByteAddress;
            _SCHiperfaceWriteValue.Value = Settings.Default.SCHiperfaceWriteValue;
        }
        //--------------------------------------------------------------------------------------------------------------------------
        private void SaveSettings()
        {
            // SelectedIndex is stored as is, so -1 is saved when nothing is selected and is
            // restored as-is by the constructor.
            Settings.Default.SCHiperfaceAction = SCHiperfaceActionSelect.SelectedIndex;
            // Each Value is cast to int because the settings properties are int.
            Settings.Default.SCHiperfaceDataField = (int)_SCHiperfaceDataField.Value;
            Settings.Default.SCHiperfaceDataFieldSize = (int)_SCHiperfaceDataFieldSize.Value;
            Settings.Default.SCHiperfaceByteAddress = (int)_SCHiperfaceByteAddress.Value;
            Settings.Default.SCHiperfaceWriteValue = (int)_SCHiperfaceWriteValue.Value;
        }
        //--------------------------------------------------------------------------------------------------------------------------
        public byte  SCHiperfaceDataField           {  get { return (byte)_SCHiperfaceDataField.Value; }            }
        /// <summary>
        /// These read-only properties expose the current values. The data field and address are
        /// narrowed to byte, while the size and write value stay int.
        /// </summary>
        public int   SCHiperfaceDataFieldSize       {  get { return (int)_SCHiperfaceDataFieldSize.Value; }         }
        public byte  SCHiperfaceByteAddress         {  get { return (byte)_SCHiperfaceByteAddress.Value; }          }
        public int   SCHiperfaceWriteValue          {  get { return (int)_SCHiperfaceWriteValue.Value; }            }
        #endregion FUNCTIONS
        //############################################################################################################################
        #region EVENT HANDLERS
        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enables exactly the inputs that GetEncoderActionData reads for the chosen action and
            // disables the rest. Disabling a box does not clear its value.
            switch ((SCHiperfaceActions)SCHiperfaceActionSelect.SelectedIndex)
            {
                // Reading the position takes no parameters, so all four boxes are off.
                case SCHiperfaceActions.Position:
                    SCHiperfaceDataFieldTextbox.IsEnabled = false;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                // Writing a byte needs the data field, the address inside it and the value to
                // write; only the size stays off.
                case SCHiperfaceActions.WriteByte:
                    SCHiperfaceDataFieldTextbox.IsEnabled = true;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = true;
                    SCHiperfaceWriteValueTextbox.IsEnabled = true;
                    break;
                // Reading a byte needs the data field and address but no value.
                case SCHiperfaceActions.ReadByte:
                    SCHiperfaceDataFieldTextbox.IsEnabled = true;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = true;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                // Reading and clearing a whole data field share one case, since both only need the
                // field number.
                case SCHiperfaceActions.ReadDatafield:
                case SCHiperfaceActions.ClearDatafield:
                    SCHiperfaceDataFieldTextbox.IsEnabled = true;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                // Creating a field only needs its size, which GetEncoderActionData returns as
                // WriteData.
                case SCHiperfaceActions.CreateDatafield:
                    SCHiperfaceDataFieldTextbox.IsEnabled = false;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = true;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                // Deleting enables no inputs; GetEncoderActionData still passes the stored data
                // field, address and write value.
                case SCHiperfaceActions.DeleteDatafield:
                    SCHiperfaceDataFieldTextbox.IsEnabled = false;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                // Serial number and error status need no parameters.
                case SCHiperfaceActions.ReadSerialNumber:
                    SCHiperfaceDataFieldTextbox.IsEnabled = false;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                case SCHiperfaceActions.GetEncoderErrorStatus:
                    SCHiperfaceDataFieldTextbox.IsEnabled = false;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
                // An unknown index, such as -1, disables every input, matching the None command
                // GetEncoderActionData returns for it.
                default:
                    SCHiperfaceDataFieldTextbox.IsEnabled = false;
                    SCHiperfaceDataFieldSizeTextbox.IsEnabled = false;
                    SCHiperfaceByteAddressTextbox.IsEnabled = false;
                    SCHiperfaceWriteValueTextbox.IsEnabled = false;
                    break;
            }
        }
        #endregion EVENT HANDLERS
        //############################################################################################################################
    }
    //################################################################################################################################
}
