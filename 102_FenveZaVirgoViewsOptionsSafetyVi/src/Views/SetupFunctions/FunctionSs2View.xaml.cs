namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
  /// <summary>
  /// Interaction logic for FunctionSs2View.xaml
  /// </summary>
  public partial class FunctionSs2View
  {
    /// <summary>
    /// Builds the safe stop 2 editors declared in the XAML, including both alarm message text
    /// blocks.
    /// </summary>
    public FunctionSs2View()
    {
      InitializeComponent();
    }
  }
}
