namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
  /// <summary>
  /// Interaction logic for FunctionXnorView.xaml
  /// </summary>
  public partial class FunctionXnorView
  {
    /// <summary>
    /// Builds the two input selectors and the output editor declared in the XAML, the same three as
    /// the other logic blocks.
    /// </summary>
    public FunctionXnorView()
    {
      InitializeComponent();
    }
  }
}
