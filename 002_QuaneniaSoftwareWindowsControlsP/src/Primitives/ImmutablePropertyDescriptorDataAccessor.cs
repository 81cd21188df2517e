using System;
using System.Collections;
using System.ComponentModel;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>
	/// A property of an immutable value (a struct, or a value whose converter creates instances): setting it makes a new
	/// value for the parent property, through the parent's converter when it can create instances, and assigns that.
	/// </summary>
	public class ImmutablePropertyDescriptorDataAccessor : PropertyDescriptorDataAccessorBase {

		private readonly IPropertyDataAccessor parent;
		private readonly PropertyDescriptor propertyDescriptor;

		/// <summary>Initializes a new instance of the <see cref="ImmutablePropertyDescriptorDataAccessor"/> class.</summary>
		/// <param name="parent">The accessor of the property that holds the immutable value.</param>
		/// <param name="propertyDescriptor">The property of the immutable value.</param>
		public ImmutablePropertyDescriptorDataAccessor(IPropertyDataAccessor parent, PropertyDescriptor propertyDescriptor) {
			if (parent == null)
				throw new ArgumentNullException("parent");
			if (propertyDescriptor == null)
				throw new ArgumentNullException("propertyDescriptor");
			this.parent = parent;
			this.propertyDescriptor = propertyDescriptor;
		}

		private bool CanCreateInstance {
			get {
				TypeConverter converter = this.parent.Converter;
				return (converter != null) && converter.GetCreateInstanceSupported(this.parent as ITypeDescriptorContext);
			}
		}

		protected override bool IsReadOnlyInternal {
			get { return this.parent.IsReadOnly || (!this.CanCreateInstance && this.propertyDescriptor.IsReadOnly); }
		}

		/// <summary>Gets the accessor of the property that holds the immutable value.</summary>
		public override IPropertyDataAccessor Parent {
			get { return this.parent; }
		}

		/// <summary>Gets the property of the immutable value.</summary>
		public override PropertyDescriptor PropertyDescriptor {
			get { return this.propertyDescriptor; }
		}

		/// <summary>Resets the property on a copy of the value and assigns the copy to the parent.</summary>
		public override void Reset() {
			object target = this.Target;
			this.propertyDescriptor.ResetValue(target);
			this.parent.Value = target;
		}

		protected override bool ShouldNotifyParent {
			get { return true; }
		}

		/// <summary>Gets the immutable value: the parent's value.</summary>
		public override object Target {
			get { return this.parent.Value; }
		}

		protected override object ValueInternal {
			get { return this.propertyDescriptor.GetValue(this.Target); }
			set {
				object target = this.Target;
				if (target == null)
					return;

				if (value != null) {
					TypeConverter valueConverter = this.propertyDescriptor.Converter;
					Type sourceType = value.GetType();
					if ((valueConverter != null) && !this.propertyDescriptor.PropertyType.IsAssignableFrom(sourceType) && valueConverter.CanConvertFrom(this, sourceType))
						value = valueConverter.ConvertFrom(this, null, value);
				}

				if (this.CanCreateInstance) {
					// Make a new value from the current property values, with this one replaced
					TypeConverter converter = this.parent.Converter;
					ITypeDescriptorContext context = this.parent as ITypeDescriptorContext;
					PropertyDescriptorCollection properties = converter.GetProperties(context, target) ?? TypeDescriptor.GetProperties(target);
					Hashtable values = new Hashtable();
					foreach (PropertyDescriptor property in properties)
						values[property.Name] = (property.Name == this.propertyDescriptor.Name) ? value : property.GetValue(target);
					object newValue = converter.CreateInstance(context, values);
					if (newValue != null)
						this.parent.Value = newValue;
				}
				else {
					// A boxed struct: change the box and assign it back
					this.propertyDescriptor.SetValue(target, value);
					this.parent.Value = target;
				}
			}
		}
	}
}
