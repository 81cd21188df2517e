using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.PropertyGrid;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;


namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	/// <summary>
	/// Represents a property editor whose <see cref="PropertyEditor.ValueTemplate"/> is for a standard <see cref="TextBox"/> control.
	/// </summary>
	/// <seealso cref="MergableCheckBoxPropertyEditor"/>
	/// <seealso cref="TextBoxPropertyEditor"/>
	/// <seealso cref="ThreeStateCheckBoxPropertyEditor"/>
	public class TextBoxPropertyEditor : PropertyEditor {

		/// <summary>
		/// Gets or sets a <see cref="DataTemplate"/> that will be used to visually represent the value for properties edited by this instance.
		/// </summary>
		/// <remarks>This setting overrides the value of the <see cref="PropertyEditor.ValueTemplateKey"/> property.</remarks>
		/// <value>A <see cref="DataTemplate"/>.</value>
		public override DataTemplate ValueTemplate {
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets a resource key of a template that will be used to visually represent the value for properties edited by this instance.
		/// </summary>
		/// <value>The resource key or <c>null</c> if a resource key is not associated.</value>
		public override object ValueTemplateKey {
			get { return BuiltinEditors.TextBoxValueTemplateKey; }
		}

		/// <summary>
		/// Gets or sets a selector that provides runtime template selection logic for the <see cref="PropertyEditor.ValueTemplate"/> or resource located by the <see cref="PropertyEditor.ValueTemplateKey"/> property.
		/// </summary>
		/// <remarks>This setting overrides the value of the <see cref="PropertyEditor.ValueTemplateKey"/> property.</remarks>
		/// <value>A <see cref="DataTemplateSelector"/>.</value>
		public override DataTemplateSelector ValueTemplateSelector {
			get { return null; }
			set { }
		}

	}
}
