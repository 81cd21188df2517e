using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;
using QuaneniaSoftware.Windows.Media;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using FrameworkElement = System.Windows.FrameworkElement;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
    /// <summary>
    /// Provides an implementation of <see cref="DataTemplateSelector"/> that returns an appropriate template from a <see cref="PropertyEditorCollection"/> or specified on an <see cref="IPropertyDataAccessor"/> for displaying in the name section of a <see cref="PropertyGrid"/>.
    /// </summary>
    public class NameTemplateSelector : DataTemplateSelector {

        // Fields
        private PropertyGrid FPropertyGrid;

        /// <summary>
        /// Initializes a new instance of the <see cref="NameTemplateSelector"/> class.
        /// </summary>
        /// <param name="propertyGrid">The parent <see cref="PropertyGrid"/>.</param>
        public NameTemplateSelector(PropertyGrid propertyGrid) {
            this.PropertyGrid = propertyGrid;
        }

        /// <summary>
        /// Gets or sets the parent <see cref="PropertyGrid"/>.
        /// </summary>
        /// <value>
        /// The parent <see cref="PropertyGrid"/>.
        /// </value>
        private PropertyGrid PropertyGrid {
            get {
                return this.FPropertyGrid;
            }
            set {
                this.FPropertyGrid = value;
            }
        }


        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            IPropertyDataAccessor propertyDataAccessor = VisualTreeHelperExtended.GetCurrentOrAncestor(container, typeof(IPropertyDataAccessor)) as IPropertyDataAccessor;

            // Return null if no PropertyDataAccessor was found
            if (propertyDataAccessor == null) return null;

            PropertyEditor propertyEditor = null;
            if (this.PropertyGrid != null) {
                Type elementType = (propertyDataAccessor.Target != null ? propertyDataAccessor.Target.GetType() : typeof(object));
                string valueName = propertyDataAccessor.ValueName;
                Type valueType = propertyDataAccessor.ValueType;

                PropertyEditor userPropertyEditor = this.PropertyGrid.PropertyEditors.GetNameEditor(elementType, valueName, valueType);
                PropertyEditor builtinPropertyEditor = BuiltinEditors.PropertyEditors.GetNameEditor(elementType, valueName, valueType);
                if ((userPropertyEditor != null) && (builtinPropertyEditor != null)) {
                    int userPropertyEditorMatchOrder = userPropertyEditor.GetMatchOrder(elementType, valueName, valueType);
                    int builtinPropertyEditorMatchOrder = builtinPropertyEditor.GetMatchOrder(elementType, valueName, valueType);
                    if (userPropertyEditorMatchOrder > builtinPropertyEditorMatchOrder) {
                        propertyEditor = builtinPropertyEditor;
                    }
                    else {
                        propertyEditor = userPropertyEditor;
                    }
                }
                else {
                    propertyEditor = (userPropertyEditor ?? builtinPropertyEditor);
                }
            }

            // Try the property data accessor's name template first
            DataTemplate result = propertyDataAccessor.NameTemplate;

            if (result == null) {
                // Try the property data accessor's selector
                if (propertyDataAccessor.NameTemplateSelector != null) result = propertyDataAccessor.NameTemplateSelector.SelectTemplate(item, container);
            }

            // Try the property data accessor's name template key
            if ((result == null) && (this.PropertyGrid != null) && (propertyDataAccessor.NameTemplateKey != null)) {
                result = this.PropertyGrid.FindResource(propertyDataAccessor.NameTemplateKey) as DataTemplate;
            }

            if (propertyEditor != null) {
                // Try the property editor's name template
                if (result == null) result = propertyEditor.NameTemplate;

                // Try the property editor's name template selector
                if ((result == null) && (propertyEditor.NameTemplateSelector != null)) {
                    result = propertyEditor.NameTemplateSelector.SelectTemplate(item, container);
                }

                // Try the property editor's name template key
                if ((result == null) && (this.PropertyGrid != null) && (propertyEditor.NameTemplateKey != null)) {
                    result = this.PropertyGrid.FindResource(propertyEditor.NameTemplateKey) as DataTemplate;
                }
            }

            if ((result == null) && (this.PropertyGrid != null)) {
                // Try the default template key from Resources
                result = this.PropertyGrid.FindResource(BuiltinEditors.DefaultNameTemplateKey) as DataTemplate;
            }

            // Load style resources from property editor style collection
            FrameworkElement containerElement = container as FrameworkElement;
            if ((propertyEditor != null) && (propertyEditor.NameStyles != null) && (containerElement != null)) {
                foreach (PropertyEditorStyle style in propertyEditor.NameStyles) {
                    containerElement.Resources[style.Key] = style.Style;
                }
            }

            return result;
        }
    }
}
