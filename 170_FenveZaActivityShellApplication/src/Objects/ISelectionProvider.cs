using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.Application.Objects
{
    /// <summary>
    /// Defines an interface for objects which may provide a selection of objects;
    /// in other words an object that can be selected!
    /// </summary>
    /// <remarks>
    /// If an object implements this interface then it can be the centre of application
    /// context, i.e. it can be on the focus of views, property editor etc. To ensure a
    /// class that implements this interface will work with the selection manager,
    /// ensure the property values only return results when there is a singular selectable object
    /// selected, .e.g ListBox probably shouldn't retun individual selections but refresh the
    /// property values after each discrete selection has occured and return a complete list only
    /// after an entire selection sequence is complete.
    /// </remarks>
    public interface ISelectionProvider
    {
        /// <summary>
        /// Gets or sets the current object subject to selection.
        /// </summary>
        object CurrentSelection { get; set; }

        /// <summary>
        /// Gets or sets the current list of objects subject to selection.
        /// </summary>
        object[] CurrentSelections { get; set; }

        /// <summary>
        /// Gets the number of objects in the current selection.
        /// </summary>
        int SelectionCount { get; }

        /// <summary>
        /// Clears the current selection.
        /// </summary>
        void Clear();

        /// <summary>
        /// Event indicating that the current selection is changing (before the change occurs)
        /// </summary>
        event SelectionChangingHandler SelectionChanging;

        /// <summary>
        /// Event indicating that the current selection has changed (after the change has occured)
        /// </summary>
        event SelectionChangedHandler SelectionChanged;
    }
}
