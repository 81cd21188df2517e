using System.Windows;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Projects.Strings;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Virgo.Project.Projects.Dialogs
{
    /// <summary>
    /// Interaction logic for RenameObjectDialog.xaml
    /// </summary>
    public partial class RenameObjectDialog
    {

        #region Public Fields

        /// <summary>
        /// The new name.
        /// </summary>
        public string NewName;

        #endregion

        #region Private Fields

        /// <summary>
        /// The current name.
        /// </summary>
        private readonly string _currentName;

        /// <summary>
        /// The renamable object.
        /// </summary>
        private readonly IRenamable _ren;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameObjectDialog"/> class.
        /// </summary>
        /// <param name="ren">The renamable object.</param>
        public RenameObjectDialog(IRenamable ren)
        {
            // Owner is set before InitializeComponent so the window centres on the main window.
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            _ren = ren;
            // The length limit is set before the current name is assigned to the text box.
            txt1.MaxLength = GetMaxLength(ren);

            // The out value is the current name; the boolean result is not used here.
            ren.CanRename(out _currentName);
            txt1.Text = _currentName;
            txt1.SelectAll();
            txt1.Focus();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the maximum length for the rename object.
        /// </summary>
        /// <param name="rename">The rename.</param>
        /// <returns>The maximum length.</returns>
        private static int GetMaxLength(IRenamable rename)
        {
            // Devices take names up to 16 characters, every other object up to 50.
            if (rename is IDevice) return 16;
            return 50;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            NewName = txt1.Text;
            // An unchanged name closes with a false result, so the caller performs no rename.
            if (string.Equals(NewName, _currentName))
            {
                DialogResult = false;
                return;
            }

            string message;
            if (!_ren.IsValidName(NewName, out message))
            {
                // Falls back to a generic message when the object gives no reason; the dialog
                // stays open.
                MessageDialog.Warning(string.IsNullOrEmpty(message) ? SR.RenameDialogErrorDefault : message,
                                      SR.RenameDialogErrorTitle, null, MessageBoxFlags.None);
                return;
            }

            DialogResult = true;
        }

        #endregion

    }
}
