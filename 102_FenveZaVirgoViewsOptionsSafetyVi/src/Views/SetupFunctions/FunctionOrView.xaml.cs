namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
  /// <summary>
  /// Interaction logic for FunctionOrView.xaml
  /// </summary>
  public partial class FunctionOrView
  {
    /// <summary>
    /// Builds the two input selectors and the output editor declared in the XAML, the same three as
    /// the other logic blocks.
    /// </summary>
    public FunctionOrView()
    {
      InitializeComponent();
    }
  }
}
