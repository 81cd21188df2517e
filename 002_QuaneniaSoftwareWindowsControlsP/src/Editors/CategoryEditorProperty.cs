namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors
{
	using System;

	/// <summary>
	/// Represents a property editor value.
	/// </summary>
	public class CategoryEditorProperty
	{
		private String propertyName;
		private Type propertyType;

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryEditorProperty"/> class.
		/// </summary>
		public CategoryEditorProperty()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryEditorProperty"/> class.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="type">The type of the property.</param>
		public CategoryEditorProperty(String name, Type type)
		{
			this.PropertyName = name;
			this.PropertyType = type;
		}

		/// <summary>
		/// Gets or sets the name of the property.
		/// </summary>
		/// <value>The name of the property.</value>
		public String PropertyName
		{
			get { return this.propertyName; }
			set { this.propertyName = value; }
		}

		/// <summary>
		/// Gets or sets the type of the property.
		/// </summary>
		/// <value>The type of the property.</value>
		public Type PropertyType
		{
			get { return this.propertyType; }
			set { this.propertyType = value; }
		}
	}
}
