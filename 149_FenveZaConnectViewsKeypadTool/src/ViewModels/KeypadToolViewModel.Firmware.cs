namespace FenveZa.Connect.Views.KeypadTool.ViewModels
{
    public partial class KeypadToolViewModel
    {
        /// <summary>
        /// Any keypad found can take new firmware (even one whose languages cannot be programmed), except while
        /// another transfer runs.
        /// </summary>
        private bool OnCanUpdateFirmware()
        {
            return CurrentKeypadInfo != null && CurrentKeypadInfo.Fitted && !TransferActive;
        }
    }
}
