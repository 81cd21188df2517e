namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives
{
	using QuaneniaSoftware.Windows.Media;
	using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Represents a template selector for property values.
	/// </summary>
	public class ValueTemplateSelector : DataTemplateSelector
	{
		private PropertyGrid propertyGrid;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueTemplateSelector"/> class.
		/// </summary>
		/// <param name="propertyGrid">The <see cref="PropertyGrid"/> to use.</param>
		public ValueTemplateSelector(PropertyGrid propertyGrid)
		{
			this.PropertyGrid = propertyGrid;
		}

		/// <summary>
		/// Gets or sets the property grid.
		/// </summary>
		/// <value>The property grid.</value>
		private PropertyGrid PropertyGrid
		{
			get { return this.propertyGrid; }
			set { this.propertyGrid = value; }
		}

		/// <summary>
		/// When overridden in a derived class, returns a <see cref="DataTemplate"/> based on custom logic.
		/// </summary>
		/// <param name="item">The data object for which to select the template.</param>
		/// <param name="container">The data-bound object.</param>
		/// <returns>Returns a <see cref="DataTemplate"/> or null. The default value is null.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public override DataTemplate SelectTemplate(Object item, DependencyObject container)
		{
			// Get the property data accessor from item
			IPropertyDataAccessor propertyDataAccessor = VisualTreeHelperExtended.GetCurrentOrAncestor(container, typeof(IPropertyDataAccessor)) as IPropertyDataAccessor;
			if (propertyDataAccessor == null) 
				return null;

			// Initialize variables
			FrameworkElement frameworkElement = container as FrameworkElement;
			PropertyEditor editor = null;
			DataTemplate template = null;

			// Check for a property editor
			if (this.PropertyGrid != null) {
				Type classType;
				if (propertyDataAccessor.Target == null)
					classType = typeof(Object);
				else
					classType = propertyDataAccessor.Target.GetType();
				String propertyName = propertyDataAccessor.ValueName;
				Type propertyType = propertyDataAccessor.ValueType;
				
				PropertyEditor tmpEditor = this.PropertyGrid.PropertyEditors.GetValueEditor(classType, propertyName, propertyType);
				PropertyEditor defaultEditor = BuiltinEditors.PropertyEditors.GetValueEditor(classType, propertyName, propertyType);
				int matchOrder;
				int defaultMatchOrder;

				if ((tmpEditor != null) && (defaultEditor != null)) {
					matchOrder = tmpEditor.GetMatchOrder(classType, propertyName, propertyType);
					defaultMatchOrder = defaultEditor.GetMatchOrder(classType, propertyName, propertyType);
					
					// Swap the editors if the default editor best matches
					if (matchOrder > defaultMatchOrder)
						editor = defaultEditor;
					else
						editor = tmpEditor;
				}
				else if (tmpEditor != null) {
					editor = tmpEditor;
				}
				else {
					editor = defaultEditor;
				}
			}

			// Try to get a template from the data accessor
			template = propertyDataAccessor.ValueTemplate;
			
			// Check if a custom template selector is assigned in the data accessor
			if ((template == null) && (propertyDataAccessor.ValueTemplateSelector != null))
				template = propertyDataAccessor.ValueTemplateSelector.SelectTemplate(item, container);

			// Check if a template key is assigned in the data accessor
			if ((template == null) && (this.PropertyGrid != null) && (propertyDataAccessor.ValueTemplateKey != null))
				template = this.PropertyGrid.FindResource(propertyDataAccessor.ValueTemplateKey) as DataTemplate;
			
			// Check for an editor
			if (editor != null) {
				if (template == null)
					template = editor.ValueTemplate;
				
				if ((template == null) && (editor.ValueTemplateSelector != null))
					template = editor.ValueTemplateSelector.SelectTemplate(item, container);

				if ((template == null) && (this.PropertyGrid != null) && (editor.ValueTemplateKey != null))
					template = this.PropertyGrid.FindResource(editor.ValueTemplateKey) as DataTemplate;
			}

			// Fall back to the default value template
			if ((template == null) && (this.PropertyGrid != null))
				template = this.PropertyGrid.FindResource(BuiltinEditors.DefaultValueTemplateKey) as DataTemplate;

			if ((editor != null) && (editor.ValueStyles != null) && (frameworkElement != null)) {
				// Add any additional style resources the editor has defined
				foreach (PropertyEditorStyle propertyEditorStyle in editor.ValueStyles)
					frameworkElement.Resources[propertyEditorStyle.Key] = propertyEditorStyle.Style;
			}

			return template;
		}
	}
}
