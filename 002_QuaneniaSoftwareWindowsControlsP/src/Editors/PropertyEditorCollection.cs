namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors {
	using System;

	/// <summary>
	/// Represents a collection of <see cref="PropertyEditor"/> instances.
	/// </summary>
	public class PropertyEditorCollection : Windows.DeferrableObservableCollection<PropertyEditor> {

		// A null argument matches any value
		private void RemoveMatches(Type objectType, string propertyName, Type propertyType) {
			for (int index = this.Count - 1; index >= 0; --index) {
				PropertyEditor propertyEditor = this[index];
				if ((propertyEditor != null)
					&& ((objectType == null) || (propertyEditor.ObjectType == objectType))
					&& ((propertyName == null) || (propertyEditor.PropertyName == propertyName))
					&& ((propertyType == null) || (propertyEditor.PropertyType == propertyType))) {
					this.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Returns the best match <see cref="PropertyEditor"/> for the specified name editor.
		/// </summary>
		/// <param name="objectType">The <see cref="Type"/> of the object being displayed in the <see cref="PropertyGrid"/>.</param>
		/// <param name="propertyName">The name of the property being displayed in the <see cref="PropertyGrid"/>.</param>
		/// <param name="propertyType">The <see cref="Type"/> of property being displayed in the <see cref="PropertyGrid"/>.</param>
		/// <returns>The best match <see cref="PropertyEditor"/> for the specified name editor, or <c>null</c> if no order match was found.</returns>
		public PropertyEditor GetNameEditor(Type objectType, string propertyName, Type propertyType) {
			PropertyEditor result = null;
			int resultMatchOrder = Int32.MaxValue;

			foreach (PropertyEditor candidate in this) {
				if ((candidate != null) && (candidate.NameTemplate != null || candidate.NameTemplateKey != null || candidate.NameTemplateSelector != null)) {
					int newMatchOrder = candidate.GetMatchOrder(objectType, propertyName, propertyType, resultMatchOrder);
					if ((newMatchOrder <= resultMatchOrder) && (newMatchOrder < Int32.MaxValue)) {
						resultMatchOrder = newMatchOrder;
						result = candidate;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the best match <see cref="PropertyEditor"/> for the specified value editor.
		/// </summary>
		/// <param name="objectType">The <see cref="Type"/> of the object being displayed in the <see cref="PropertyGrid"/>.</param>
		/// <param name="propertyName">The name of the property being displayed in the <see cref="PropertyGrid"/>.</param>
		/// <param name="propertyType">The <see cref="Type"/> of property being displayed in the <see cref="PropertyGrid"/>.</param>
		/// <returns>
		/// The best match <see cref="PropertyEditor"/> for the specified value editor, or <c>null</c> if no order match was found.
		/// </returns>
		public PropertyEditor GetValueEditor(Type objectType, string propertyName, Type propertyType) {
			PropertyEditor result = null;
			int resultMatchOrder = Int32.MaxValue;

			foreach (PropertyEditor candidate in this) {
				if ((candidate != null) && (candidate.ValueTemplate != null || candidate.ValueTemplateKey != null || candidate.ValueTemplateSelector != null)) {
					int newMatchOrder = candidate.GetMatchOrder(objectType, propertyName, propertyType, resultMatchOrder);
					if ((newMatchOrder <= resultMatchOrder) && (newMatchOrder < Int32.MaxValue)) {
						resultMatchOrder = newMatchOrder;
						result = candidate;
					}
				}
			}

			return result;
		}
			
		/// <summary>
		/// Removes any editors that apply to the specified property name.
		/// </summary>
		/// <param name="propertyName">The name of the property to which the editor that should be removed applies.</param>
		public void Remove(string propertyName) {
			if (propertyName == null) throw new ArgumentNullException("propertyName");
			this.RemoveMatches(null, propertyName, null);
		}

		/// <summary>
		/// Removes any editors that apply to the specified property type.
		/// </summary>
		/// <param name="propertyType">The type of property to which the editor that should be removed applies.</param>
		public void Remove(Type propertyType) {
			if (propertyType == null) throw new ArgumentNullException("propertyType");
			this.RemoveMatches(null, null, propertyType);
		}

		/// <summary>
		/// Removes any editors that apply to the specified property name and property type.
		/// </summary>
		/// <param name="propertyName">The name of the property to which the editor that should be removed applies.</param>
		/// <param name="propertyType">The type of property to which the editor that should be removed applies.</param>
		public void Remove(string propertyName, Type propertyType) {
			if (propertyName == null) throw new ArgumentNullException("propertyName");
			if (propertyType == null) throw new ArgumentNullException("propertyType");
			this.RemoveMatches(null, propertyName, propertyType);
		}

		/// <summary>
		/// Removes any editors that apply to the specified object type, property name and property type.
		/// </summary>
		/// <param name="objectType">The type of object to which the editor that should be removed applies.</param>
		/// <param name="propertyName">The name of the property to which the editor that should be removed applies.</param>
		/// <param name="propertyType">The type of property to which the editor that should be removed applies.</param>
		public void Remove(Type objectType, string propertyName, Type propertyType) {
			if (objectType == null) throw new ArgumentNullException("objectType");
			if (propertyName == null) throw new ArgumentNullException("propertyName");
			if (propertyType == null) throw new ArgumentNullException("propertyType");
			this.RemoveMatches(objectType, propertyName, propertyType);
		}
	}
}
