namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using System;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Represents a property editor for a <see cref="String"/> type using an editable <see cref="ComboBox"/> for the value entries.
	/// </summary>
	public class ComboBoxStringPropertyEditor : PropertyEditor {

		/// <summary>
		/// Gets or sets he <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.
		/// </summary>
		/// <value>The <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.</value>
		public override DataTemplate ValueTemplate {
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets the resource key of the <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.
		/// </summary>
		/// <value>The resource key of the <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.</value>
		public override object ValueTemplateKey {
			get { return BuiltinEditors.ComboBoxStringValueTemplateKey; }
		}

		/// <summary>
		/// Gets or sets the <see cref="PropertyEditor"/> value template selector.
		/// </summary>
		/// <value>The <see cref="DataTemplateSelector"/> that selects the <see cref="PropertyEditor"/> value <see cref="DataTemplate"/>.</value>
		public override DataTemplateSelector ValueTemplateSelector {
			get { return null; }
			set { }
		}
	}
}
