using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Panels
{
  /// <summary>
  /// Holds the element whose control context help is shown; ControlContextHelpProvider sets it.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ControlContextHelpPanel : ViewModelBase
  {
    private FrameworkElement _helpObject;

    /// <summary>
    /// The element whose context help is shown.
    /// </summary>
    public FrameworkElement HelpObject
    {
      get { return _helpObject; }
      set
      {
        _helpObject = value;
        RaisePropertyChanged(nameof(HelpObject));
      }
    }
  }
}
