namespace FenveZa.DeviceSelectionControls.Resources
{
    /// <summary>
    /// The texts of the entry validation messages (keyed by the property they concern).
    /// </summary>
    internal static class SR
    {
        internal static string ErrorEntityIsNull => "No entry is selected.";

        internal static string EntityIsNotCustom => "Only custom entries can be saved.";

        internal static string ErrorModelNameBlank => "The model name must not be blank.";

        internal static string Uniqueness => "Uniqueness";

        internal static string ErrorKeyNotUnqiue => "An entry like this one is already in the database.";
    }
}
