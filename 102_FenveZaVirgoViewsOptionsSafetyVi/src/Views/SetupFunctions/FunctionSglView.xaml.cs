namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
   using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for FunctionSglView.xaml
   /// </summary>
   public partial class FunctionSglView : UserControl
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="FunctionSglView"/> class.
      /// </summary>
      public FunctionSglView()
      {
         // InitializeComponent creates the guard lock, unlock and reset editors and sets their
         // named fields, which stay null before it.
         this.InitializeComponent();
      }
   }
}
