using System.Windows.Controls;
using NLog;

namespace FenveZa.Virgo.Project.ProjectLandingView.Views
{
    ///<summary>
    ///Interaction logic for MainView.xaml
    ///</summary>
    public partial class MainView : UserControl
    {
        #region Class Fields ...

        /// <summary>
        /// The logger instance for this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Class Fields ...


        /// <summary>
        /// The view model is assigned by whoever creates this view; the constructor only builds the
        /// controls declared in the XAML.
        /// </summary>
        public MainView()
        {
            this.InitializeComponent();
        }
    }
}
