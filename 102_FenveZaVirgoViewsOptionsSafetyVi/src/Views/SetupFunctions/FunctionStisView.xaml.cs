namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for FunctionStisView.xaml
   /// </summary>
   public partial class FunctionStisView : UserControl
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="FunctionStisView"/> class.
      /// </summary>
      public FunctionStisView()
      {
         // The ten output editor fields are set by this call, so code that reads them must run
         // after it.
         this.InitializeComponent();
      }
   }
}
