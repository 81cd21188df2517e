using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents a styled association with a <see cref="PropertyEditor"/> control.
	/// </summary>
	public class PropertyEditorStyle {

		private object key;
		private Style style;

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		/// <value>
		/// The object that is the key used to respond with the associated <see cref="PropertyEditorStyle.Style"/>.
		/// </value>
		public object Key {
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Style"/> to apply to a matching <see cref="PropertyEditor"/> control.
		/// </summary>
		/// <value>
		/// The <see cref="Style"/> to apply to a matching <see cref="PropertyEditor"/> control.
		/// </value>
		public Style Style {
			get { return style; }
			set { style = value; }
		}
	}
}
