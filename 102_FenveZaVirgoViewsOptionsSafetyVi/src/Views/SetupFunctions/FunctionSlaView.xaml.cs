namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
   using System.Windows.Controls;
   /// <summary>
   /// Interaction logic for FunctionSlaView.xaml
   /// </summary>
   public partial class FunctionSlaView : UserControl
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="FunctionSlaView"/> class.
      /// </summary>
      public FunctionSlaView()
      {
         // InitializeComponent creates both GenerateMsfAlarms message blocks and the editors;
         // their fields are null until it returns.
         this.InitializeComponent();
      }
   }
}
