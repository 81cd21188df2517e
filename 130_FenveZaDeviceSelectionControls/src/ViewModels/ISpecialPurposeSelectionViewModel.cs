namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// A selection entry with a special purpose (such as "Custom"): it always matches a search
    /// and is listed first.
    /// </summary>
    public interface ISpecialPurposeSelectionViewModel
    {
        SpecialPurpose Purpose { get; }
    }
}
