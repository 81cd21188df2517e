namespace FenveZa.Setup.Controls.Parameters
{
    /// <summary>
    /// The picker's search box: the common search text box (012) under the name ParameterPicker.xaml uses.
    /// </summary>
    public class SearchTextBox : FenveZa.UICommon.WPFCustomControls.SearchTextBox
    {
    }
}
