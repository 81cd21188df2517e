namespace FenveZa.Services.TransferManager.UI.Advanced.Commands
{
  using FenveZa.Services.TransferManager.UI.ViewModels;
  using FenveZa.Transfers;

  /// <summary>
  /// A command to cancel the transfer.
  /// </summary>
  public class CancelAdvancedTransferCommand : AdvancedTransferCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CancelAdvancedTransferCommand"/> class.
    /// </summary>
    /// <param name="direction">The direction of the transfer.</param>
    public CancelAdvancedTransferCommand(TransferDirection direction) : base(direction)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="parameter">An instance of <see cref="AdvancedTransferDialogViewModel"/>.</param>
    public override void Execute(object parameter)
    {
      // Any parameter that is not the dialog view model is ignored, so a binding that passes the
      // wrong object does nothing and gives no error.
      if (parameter is AdvancedTransferDialogViewModel viewModel)
      {
        viewModel.CancelTransfer();
      }
    }

    /// <summary>
    /// Whether the command can be executed.
    /// </summary>
    /// <param name="parameter">An instance of <see cref="AdvancedTransferDialogViewModel"/>.</param>
    /// <returns>True, if the command can be executed, otehrwise false.</returns>
    public override bool CanExecute(object parameter)
    {
      // The command is disabled unless it is given the dialog view model and that view model
      // allows cancelling.
      return parameter is AdvancedTransferDialogViewModel viewModel && viewModel.CanCancel();
    }
  }
}
