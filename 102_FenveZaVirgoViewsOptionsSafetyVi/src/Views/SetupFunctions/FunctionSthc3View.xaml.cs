namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
   using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for FunctionSthc3View.xaml
   /// </summary>
   public partial class FunctionSthc3View : UserControl
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="FunctionSthc3View"/> class.
      /// </summary>
      public FunctionSthc3View()
      {
         // InitializeComponent builds the editors declared in the XAML and sets fields such as
         // AutoResetAdvisoryMessage, which stay null until it runs.
         this.InitializeComponent();
      }
   }
}
