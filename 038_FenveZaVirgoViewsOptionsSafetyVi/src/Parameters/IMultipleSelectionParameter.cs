namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// A base parameter type for multiple selection parameters.
    /// </summary>
    internal interface IMultipleSelectionParameter
    {
        /// <summary>
        /// Raises the <see cref="ICachedToolParameter.IsSelectedChanged"/> event.
        /// </summary>
        void RaiseIsSelectedChanged();
    }
}
