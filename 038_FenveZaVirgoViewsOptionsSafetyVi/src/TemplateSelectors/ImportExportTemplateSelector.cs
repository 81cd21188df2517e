using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenveZa.Virgo.Views.Options.SafetyViews.ImportExport;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.TemplateSelectors
{
    /// <summary>
    /// Depending on whether in import mode or not, presents an import or export Template
    ///
    /// </summary>
    public class ImportExportTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Establish the Logger Instance
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Gets or sets the data template to use for Import Mode
        /// configs in the displayed list
        /// </summary>
        public DataTemplate ImportDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the data template to use in Export Mode
        /// for configs in the displayed list
        /// </summary>
        public DataTemplate ExportDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the currently displayed view is an import view
        /// </summary>
        protected bool? IsImport { get; set; }

        /// <summary>
        /// Chooses the appropriate (Import/Export) Template for the data element
        /// </summary>
        /// <param name="item">The current data element</param>
        /// <param name="container">The visual container hosting the element</param>
        /// <returns>A suitable template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = null;
            // A null container gets no template at all.
            if (container != null)
            {
                // IsImport is looked up once and then cached for the life of this selector, so one
                // instance shown in both an import and an export view keeps the first mode it
                // found.
                this.EnsureIsImportDefined(container);
                // Until the mode is known, unset is treated as export.
                result = (IsImport ?? false) ? this.ImportDataTemplate : this.ExportDataTemplate;
            }

            return result;
        }

        /// <summary>
        /// Ensures that the IsImport property is defined and
        /// has the appropriate value
        /// </summary>
        /// <param name="container">The parent container (DependencyObject)</param>
        protected void EnsureIsImportDefined(DependencyObject container)
        {
            // Determine if this configbag is to be treated as an import or export, set the template appropriately
            if (!this.IsImport.HasValue)
            {
                // If no DataGrid or view model is found, IsImport stays null and the lookup is
                // retried on the next call.
                var grid = this.FindAncestor<DataGrid>(container);
                if (grid != null)
                {
                    // Only a grid whose DataContext is a TransportDialogViewModel supplies the
                    // mode; any other context leaves it unset.
                    var transportModel = grid.DataContext as TransportDialogViewModel;
                    if (transportModel != null)
                    {
                        this.IsImport = transportModel.IsImport;
                    }
                }
            }
        }

        /// <summary>
        /// Find a parent of a specified type in the visual tree
        /// </summary>
        /// <typeparam name="T">The expected parent type</typeparam>
        /// <param name="depObj">The first visual container after the initial source of the search</param>
        /// <returns>The parent container of the specified type</returns>
        /// <remarks>Note that the search starts with the first container after the source, not the source itself. This is the
        /// desired behaviour but can be misleading</remarks>
        private T FindAncestor<T>(DependencyObject depObj) where T : class
        {
            if (depObj == null)
            {
                return null;
            }

            // This trace runs once per level climbed, so deep trees log many lines.
            Logger.Trace("Finding {0} for '{1}'", typeof(T).Name, depObj.GetType().Name);
            // The search starts at the parent, never at depObj itself. At the root the parent is
            // null, and the next call returns null.
            DependencyObject newDepObj = VisualTreeHelper.GetParent(depObj);

            if (newDepObj is T)
            {
                Logger.Trace("Found {0}", typeof(T).Name);
                return newDepObj as T;
            }

            return this.FindAncestor<T>(newDepObj);
        }
    }

    /// <summary>
    /// Depending on whether in import mode or not, presents an import or export Template
    /// and in the appropriate color
    ///
    /// </summary>
    public class ImportExportSelectionTemplateSelector : ImportExportTemplateSelector
    {
        /// <summary>
        /// Gets or sets the data template to use for incompatible
        /// Configs in the dislayed list; these are not selectable
        /// as Import or Export items
        /// </summary>
        public DataTemplate ProhibitedDataTemplate { get; set; }

        /// <summary>
        /// Overrides the base class's SelectTemplate to
        /// return a data template suitable for display
        /// </summary>
        /// <param name="item">The data element to display</param>
        /// <param name="container">The visual container hosting the display</param>
        /// <returns>An appropriate data template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            // Items that are not a PairedConfig get a null template.
            var cfg = item as PairedConfig;
            if (cfg != null)
            {
                if (cfg.IsCompatible)
                {
                    // There is no null check on the container here. A null container makes
                    // FindAncestor return null, which leaves IsImport unset and selects the export
                    // template.
                    this.EnsureIsImportDefined(container);
                    template = (IsImport ?? false) ? this.ImportDataTemplate : this.ExportDataTemplate;
                }
                else
                {
                    // Incompatible configs never trigger the import/export lookup.
                    template = ProhibitedDataTemplate;
                }
            }

            return template;
        }
    }
}
