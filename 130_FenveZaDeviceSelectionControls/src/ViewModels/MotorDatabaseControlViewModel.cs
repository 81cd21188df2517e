namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// The database part of a motor or feedback page: its selection list and the manufacturer and model names shown
    /// (and typed) for the selected entry.
    /// </summary>
    public class MotorDatabaseControlViewModel<TSelection, TEntity> : BindableBase
        where TSelection : DatabaseSelectionViewModel<TEntity>, new()
        where TEntity : EntityViewModel
    {
        public TSelection SelectionViewModel { get; } = new TSelection();

        public string Manufacturer
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Model
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
