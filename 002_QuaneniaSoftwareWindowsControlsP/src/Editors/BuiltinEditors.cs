namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Controls;

	/// <summary>
	/// Provides access to built-in <see cref="PropertyGrid"/> editors.
	/// </summary>
	public static class BuiltinEditors
	{
		/// <summary>
		/// The key used to reference the style that modifies the property editors collection.
		/// </summary>
		private static ComponentResourceKey propertyEditorsModifierKey;

		/// <summary>
		/// The key used to reference the name template for the name of a property.
		/// </summary>
		private static ComponentResourceKey textBlockNameTemplateKey;

		/// <summary>
		/// The key used to reference the value template for a brush value.
		/// </summary>
		private static ComponentResourceKey brushValueTemplateKey;

		/// <summary>
		/// The key used to reference the value template for a boolean value.
		/// </summary>
		private static ComponentResourceKey checkBoxValueTemplateKey;
		
		/// <summary>
		/// The key used to reference the value template for a string display of the value in a combo box.
		/// </summary>
		private static ComponentResourceKey comboBoxStringValueTemplateKey;
		
		/// <summary>
		/// The key used to reference the value template for a combo box.
		/// </summary>
		private static ComponentResourceKey comboBoxValueTemplateKey;
		
		/// <summary>
		/// The key used to reference the template for a dialog text box that sits atop a TextBox in the template.
		/// </summary>
		private static ComponentResourceKey dialogTextBoxValueTemplateKey;

		/// <summary>
		/// The key used to reference the dynamic string value template.
		/// </summary>
		private static ComponentResourceKey dynamicStringValueTemplateKey;

		/// <summary>
		/// The key used to reference the value template that determine presentation based on type.
		/// </summary>
		private static ComponentResourceKey dynamicValueTemplateKey;

		/// <summary>
		/// The key used to reference the value template for a string display of the value in a radio button list.
		/// </summary>
		private static ComponentResourceKey radioButtonListStringValueTemplateKey;
		
		/// <summary>
		/// The key used to reference the value template for a radio button list.
		/// </summary>
		private static ComponentResourceKey radioButtonListValueTemplateKey;

		/// <summary>
		/// The key used to reference the value template for a text box.
		/// </summary>
		private static ComponentResourceKey textBoxValueTemplateKey;

		/// <summary>
		/// The key used to reference the value template for a nullable boolean value.
		/// </summary>
		private static ComponentResourceKey threeStateCheckBoxValueTemplateKey;

		/// <summary>
		/// Initializes the <see cref="BuiltinEditors"/> class.
		/// </summary>
		static BuiltinEditors()
		{
			DefaultNameTemplateKey = TextBlockNameTemplateKey;
			DefaultValueTemplateKey = DynamicValueTemplateKey;

			PropertyEditors = new PropertyEditorCollection();

			// Add a default editor for Boolean
			PropertyEditors.Add(new PropertyEditor(typeof(Boolean), BuiltinEditors.CheckBoxValueTemplateKey));
			
			// Add a default editor for Nullable<Boolean>
			PropertyEditors.Add(new PropertyEditor(typeof(Boolean?), BuiltinEditors.ThreeStateCheckBoxValueTemplateKey));
			
			// Add a default editor for Brush
			PropertyEditors.Add(new PropertyEditor(typeof(Brush), BuiltinEditors.BrushValueTemplateKey));
			
			// Add a default editor for arrays
			PropertyEditors.Add(new PropertyEditor(typeof(Array), BuiltinEditors.TextBoxValueTemplateKey));
			
			// Add a default editor for collections
			PropertyEditors.Add(new PropertyEditor(typeof(ICollection), BuiltinEditors.TextBoxValueTemplateKey));
			PropertyEditors.Add(new PropertyEditor(typeof(ICollection<>), BuiltinEditors.TextBoxValueTemplateKey));
		}

		/// <summary>
		/// Gets the key to reference the style used to apply default <see cref="PropertyGrid"/> editors for specific
		/// types.  Use this key to override the <see cref="PropertyEditors"/> collection.
		/// </summary>
		/// <value>The <see cref="System.Windows.ResourceKey"/> used to override the property editors collection.</value>
		public static ResourceKey PropertyEditorsModifierKey
		{ 
			get
			{
				if (BuiltinEditors.propertyEditorsModifierKey == null)
					BuiltinEditors.propertyEditorsModifierKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "PropertyEditorsModifierKey");

				return BuiltinEditors.propertyEditorsModifierKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the name template for the name of a property.
		/// </summary>
		public static ResourceKey TextBlockNameTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.textBlockNameTemplateKey == null)
					BuiltinEditors.textBlockNameTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "TextBlockNameTemplateKey");

				return BuiltinEditors.textBlockNameTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for Brush value template.
		/// </summary>
		public static ResourceKey BrushValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.brushValueTemplateKey == null)
					BuiltinEditors.brushValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "BrushValueTemplateKey");

				return BuiltinEditors.brushValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for boolean value template.
		/// </summary>
		public static ResourceKey CheckBoxValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.checkBoxValueTemplateKey == null)
					BuiltinEditors.checkBoxValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "CheckBoxValueTemplateKey");

				return BuiltinEditors.checkBoxValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for a simple string display of the value in a combobox list.
		/// </summary>
		public static ResourceKey ComboBoxStringValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.comboBoxStringValueTemplateKey == null)
					BuiltinEditors.comboBoxStringValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "ComboBoxStringValueTemplateKey");

				return BuiltinEditors.comboBoxStringValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for combo box value template.
		/// </summary>
		public static ResourceKey ComboBoxValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.comboBoxValueTemplateKey == null)
					BuiltinEditors.comboBoxValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "ComboBoxValueTemplateKey");

				return BuiltinEditors.comboBoxValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the template for a dialog text box that sits atop a TextBox in the template.
		/// </summary>
		public static ResourceKey DialogTextBoxValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.dialogTextBoxValueTemplateKey == null)
					BuiltinEditors.dialogTextBoxValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "DialogTextBoxValueTemplateKey");

				return BuiltinEditors.dialogTextBoxValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the dynamic string value template.
		/// </summary>
		public static ResourceKey DynamicStringValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.dynamicStringValueTemplateKey == null)
					BuiltinEditors.dynamicStringValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "DynamicStringValueTemplateKey");

				return BuiltinEditors.dynamicStringValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template that determine presentation based on type.
		/// </summary>
		public static ResourceKey DynamicValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.dynamicValueTemplateKey == null)
					BuiltinEditors.dynamicValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "DynamicValueTemplateKey");

				return BuiltinEditors.dynamicValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for a simple string display of the value in a radio button list.
		/// </summary>
		public static ResourceKey RadioButtonListStringValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.radioButtonListStringValueTemplateKey == null)
					BuiltinEditors.radioButtonListStringValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "RadioButtonListStringValueTemplateKey");

				return BuiltinEditors.radioButtonListStringValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for radio button list of values
		/// </summary>
		public static ResourceKey RadioButtonListValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.radioButtonListValueTemplateKey == null)
					BuiltinEditors.radioButtonListValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "RadioButtonListValueTemplateKey");

				return BuiltinEditors.radioButtonListValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for text box value template.
		/// </summary>
		public static ResourceKey TextBoxValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.textBoxValueTemplateKey == null)
					BuiltinEditors.textBoxValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "TextBoxValueTemplateKey");

				return BuiltinEditors.textBoxValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets the key used to reference the value template for three state check box value template.
		/// </summary>
		public static ResourceKey ThreeStateCheckBoxValueTemplateKey
		{ 
			get
			{
				if (BuiltinEditors.threeStateCheckBoxValueTemplateKey == null)
					BuiltinEditors.threeStateCheckBoxValueTemplateKey = new ComponentResourceKey(typeof(QuaneniaSoftware.Windows.Controls.PropertyGrid.PropertyGrid), "ThreeStateCheckBoxValueTemplateKey");

				return BuiltinEditors.threeStateCheckBoxValueTemplateKey;
			}
		}

		/// <summary>
		/// Gets or sets the name template for the name of a property.
		/// </summary>
		public static ResourceKey DefaultNameTemplateKey { get; set; }

		/// <summary>
		/// Gets or sets the value template for the value of a property.
		/// </summary>
		public static ResourceKey DefaultValueTemplateKey { get; set; }

		/// <summary>
		/// Gets the collection of default <see cref="PropertyGrid"/> editors.
		/// </summary>
		public static PropertyEditorCollection PropertyEditors { get; private set; }
	}
}
