namespace FenveZa.Services.TransferManager.UI.Advanced.Commands
{
  using FenveZa.Services.TransferManager.UI.ViewModels;
  using FenveZa.Transfers;

  /// <summary>
  /// A command to start the transfer.
  /// </summary>
  public class StartAdvancedTransferCommand : AdvancedTransferCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="StartAdvancedTransferCommand"/> class.
    /// </summary>
    /// <param name="direction">The direction of the transfer.</param>
    public StartAdvancedTransferCommand(TransferDirection direction) : base(direction)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="parameter">An instance of <see cref="AdvancedTransferDialogViewModel"/>.</param>
    public override void Execute(object parameter)
    {
      // Any parameter other than the dialog view model is ignored and nothing starts.
      if (parameter is AdvancedTransferDialogViewModel viewModel)
      {
        viewModel.StartTransfer();
      }
    }

    /// <summary>
    /// Whether the command can be executed.
    /// </summary>
    /// <param name="parameter">An instance of <see cref="AdvancedTransferDialogViewModel"/>.</param>
    /// <returns>True, if the command can be executed, otehrwise false.</returns>
    public override bool CanExecute(object parameter)
    {
      // Enablement comes entirely from the view model, and it is re-checked whenever
      // RequerySuggested fires.
      return parameter is AdvancedTransferDialogViewModel viewModel && viewModel.CanStartTransfer();
    }
  }
}
