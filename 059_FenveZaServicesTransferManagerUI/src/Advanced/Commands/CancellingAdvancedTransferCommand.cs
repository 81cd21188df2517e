namespace FenveZa.Services.TransferManager.UI.Advanced.Commands
{
  using FenveZa.Transfers;

  /// <summary>
  /// A command which represents the transfer manager in a cancelling state.
  /// </summary>
  public class CancellingAdvancedTransferCommand : AdvancedTransferCommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CancellingAdvancedTransferCommand"/> class.
    /// </summary>
    /// <param name="direction">The direction of the transfer.</param>
    public CancellingAdvancedTransferCommand(TransferDirection direction) : base(direction)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="parameter">Ignored.</param>
    public override void Execute(object parameter)
    {
    }

    /// <summary>
    /// Whether the command can be executed.
    /// </summary>
    /// <param name="parameter">Ignored.</param>
    /// <returns>False.</returns>
    public override bool CanExecute(object parameter)
    {
      // This command is always disabled, so while the dialog is cancelling its button shows but
      // cannot be pressed a second time.
      return false;
    }
  }
}
