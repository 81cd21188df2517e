using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Views
{
    /// <summary>
    /// Interaction logic for MultipleChoiceQuestionView.xaml
    /// </summary>
    public partial class MultipleChoiceQuestionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleChoiceQuestionView" /> class
        /// </summary>
        public MultipleChoiceQuestionView()
        {
            // Loads the XAML markup. The question content comes from the bound view model.
            InitializeComponent();
        }

    }
}
