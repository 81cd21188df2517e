/*
 * Shows the user notes stored in a parameter file inside a ribbon window. The notes are read once,
 * when the window is built, into a read-only property, and a button closes the window.
 */
using FenveZa.Parameters;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using FenveZa.Common;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Views
{
    /// <summary>
    /// Interaction logic for NotesDialog.xaml
    /// </summary>
    public partial class NotesDialog : RibbonWindow
    {
        #region Properties

        public string Notes { get; }
        #endregion //Properties

        public NotesDialog(IParameterFile customList)
        {
            InitializeComponent();

            // If the parameter file is null, or the "UserNotes" lookup gives null, Notes becomes
            // an empty string rather than null.
            Notes = customList?.GetPropertyValue("UserNotes", null) ?? string.Empty;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
