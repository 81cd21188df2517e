using System;
using System.Collections;
using System.ComponentModel;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>
	/// The type converter of collection properties (<see cref="PropertyGrid.CollectionConverter"/>): the collection's items are
	/// its properties, named by their index, and items can be added to and removed from lists.
	/// </summary>
	public class ExpandableCollectionConverter : CollectionConverter, ICollectionTypeConverter {

		/// <summary>Adds <paramref name="item"/> to the list the accessor holds.</summary>
		public bool AddItem(IPropertyDataAccessor propertyDataAccessor, object item) {
			if (propertyDataAccessor == null) throw new ArgumentNullException("propertyDataAccessor");
			return CollectionHelper.AddItem(propertyDataAccessor.Value, item);
		}

		/// <summary>Returns whether an item can be added to the list the accessor holds.</summary>
		public bool CanAddItem(IPropertyDataAccessor propertyDataAccessor) {
			if (propertyDataAccessor == null) throw new ArgumentNullException("propertyDataAccessor");
			return CollectionHelper.CanAddItem(propertyDataAccessor.Value);
		}

		/// <summary>Creates a new item for the list the accessor holds.</summary>
		public object CreateItem(IPropertyDataAccessor propertyDataAccessor) {
			if (propertyDataAccessor == null) throw new ArgumentNullException("propertyDataAccessor");
			return CollectionHelper.CreateItem(propertyDataAccessor.Value);
		}

		/// <summary>Returns one property per item of the collection <paramref name="value"/>.</summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			IEnumerable enumerable = value as IEnumerable;
			if ((enumerable == null) || (value is string))
				return null;

			IList list = value as IList;
			ArrayList entries = new ArrayList();
			int index = 0;
			foreach (object item in enumerable)
				entries.Add(new CollectionEntryPropertyDescriptor(value.GetType(), list, index++, item));
			return new PropertyDescriptorCollection((PropertyDescriptor[])entries.ToArray(typeof(PropertyDescriptor)));
		}

		/// <summary>Returns true: collections are expandable.</summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>The property of one item of a collection, named by its index.</summary>
		private class CollectionEntryPropertyDescriptor : PropertyDescriptor, ICollectionEntryPropertyDescriptor {

			private readonly Type componentType;
			private readonly int index;
			private readonly object item;
			private readonly IList list;

			public CollectionEntryPropertyDescriptor(Type componentType, IList list, int index, object item)
				: base("[" + index.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]", null) {
				this.componentType = componentType;
				this.list = list;
				this.index = index;
				this.item = item;
			}

			public bool CanRemove {
				get { return (this.list != null) && !this.list.IsFixedSize && !this.list.IsReadOnly; }
			}

			public override bool CanResetValue(object component) {
				return false;
			}

			public override Type ComponentType {
				get { return this.componentType; }
			}

			public override object GetValue(object component) {
				if ((this.list != null) && (this.index < this.list.Count))
					return this.list[this.index];
				return this.item;
			}

			public override bool IsReadOnly {
				get { return (this.list == null) || this.list.IsReadOnly; }
			}

			public override Type PropertyType {
				get {
					Type itemType = (this.list != null) ? CollectionHelper.GetListType(this.list) : null;
					if (itemType != null)
						return itemType;
					return (this.item != null) ? this.item.GetType() : typeof(object);
				}
			}

			public void Remove() {
				if (this.CanRemove && (this.index < this.list.Count))
					this.list.RemoveAt(this.index);
			}

			public override void ResetValue(object component) {
			}

			public override void SetValue(object component, object value) {
				if (this.IsReadOnly || (this.index >= this.list.Count))
					return;
				this.list[this.index] = value;
				this.OnValueChanged(component, EventArgs.Empty);
			}

			public override bool ShouldSerializeValue(object component) {
				return false;
			}
		}
	}
}
