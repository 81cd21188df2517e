namespace FenveZa.Services.TransferManager.UI.Advanced.Commands
{
  using System.Windows.Input;

  using FenveZa.Transfers;

  /// <summary>
  /// A base class for "advanced transfer" commands.
  /// </summary>
  public abstract class AdvancedTransferCommand : ICommand
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AdvancedTransferCommand"/> class.
    /// </summary>
    /// <param name="direction">The direction of the transfer manager.</param>
    protected AdvancedTransferCommand(TransferDirection direction)
    {
      Direction = direction;
    }

    /// <inheritdoc/>
    public event System.EventHandler CanExecuteChanged
    {
      // Subscribers are attached to WPF's CommandManager.RequerySuggested, so CanExecute is
      // re-queried on input and focus changes and this command never raises the event itself.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    /// <summary>
    /// Gets the direction of the transfer.
    /// </summary>
    public TransferDirection Direction { get; private set; }

    /// <inheritdoc/>
    public abstract void Execute(object parameter);

    /// <inheritdoc/>
    public abstract bool CanExecute(object parameter);
  }
}
