using System.Collections.ObjectModel;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary>
    /// This interface assures the composition of inner selected view model mandatory methods and properties.
    /// </summary>
    public interface IInnerSelectedItem
    {
        /// <summary>
        /// Gets a collection of warning messages specific to the selected view model.
        /// </summary>
        ObservableCollection<string> WarningMessages { get; }

        /// <summary>
        /// Gets a string containing the tool tip to be shown at the tab header for the warning image.
        /// </summary>
        string WarningToolTip { get; }

        /// <summary>
        /// Gets a collection of information messages specific to the selected view model.
        /// </summary>
        ObservableCollection<string> InformationMessages { get; }

        /// <summary>
        /// Gets a string containing the tool tip to be shown at the tab header for the information image.
        /// </summary>
        string InfoToolTip { get; }
    }
}
