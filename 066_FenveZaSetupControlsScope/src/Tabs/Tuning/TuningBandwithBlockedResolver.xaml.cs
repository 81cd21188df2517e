using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Controls.Scope.Properties;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
  /// <summary>
  /// Lists what blocks the speed loop's bandwidth setup and offers to measure the motor inertia (the
  /// inertia auto-tune command the tuning tab was given), which clears the inertia error.
  /// </summary>
  public partial class TuningBandwithBlockedResolver : Window
  {
    public TuningSpeedLoopModel Model { get; }

    public ICommand MeasureInertiaCommand { get; }

    public string MeasureInertiaCaption => SR.TuningBandwithBlockedResolver_MeasureInertia;

    public string CloseCaption => SR.TuningBandwithBlockedResolver_Close;

    public TuningBandwithBlockedResolver( TuningSpeedLoopModel model, DelegateCommand openInertiaAutotuneCommand )
    {
      Model = model;
      MeasureInertiaCommand = new DelegateCommand(
        () =>
        {
          openInertiaAutotuneCommand.Execute( null );
          Close();
        },
        () => openInertiaAutotuneCommand != null && openInertiaAutotuneCommand.CanExecute( null ) );
      Title = SR.TuningBandwithBlockedResolver_Title;
      DataContext = this;
      InitializeComponent();
    }
  }
}
