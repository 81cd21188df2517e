using System.Windows;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;

namespace FenveZa.Virgo.Project.Dialogs.Hosting
{
    /// <summary>
    /// Modal window around a dialog view: the view above, OK and Cancel below with the dialog's labels. OK is
    /// enabled only while the dialog is valid; Cancel and the close button give a false dialog result.
    /// </summary>
    public partial class DialogHostWindow : Window, IDialogHost
    {
        public DialogHostWindow(IDialog dialog)
        {
            Dialog = dialog;
            InitializeComponent();
            DataContext = this;
        }

        public IDialog Dialog { get; private set; }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
