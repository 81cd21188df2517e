namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
  /// <summary>
  /// Interaction logic for FunctionSlsView.xaml
  /// </summary>
  public partial class FunctionSlsView
  {
    /// <summary>
    /// Builds the safety limited speed editors declared in the XAML; the safe speed and zero speed
    /// groups sit in their own named panels.
    /// </summary>
    public FunctionSlsView()
    {
      InitializeComponent();
    }
  }
}
