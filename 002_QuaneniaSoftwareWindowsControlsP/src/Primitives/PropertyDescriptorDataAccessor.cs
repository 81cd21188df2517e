using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Editors;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Provides implementation for working with a property in a target object through a <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see>.
	/// </summary>
	public class PropertyDescriptorDataAccessor : PropertyDescriptorDataAccessorBase {

		private IPropertyDataAccessor parent;
		private object target;
		private PropertyDescriptor propertyDescriptor;
		private PropertyDescriptorChangeNotifier propertyDescriptorChangeNotifier;

		#region Constructors

		/// <overloads>
		/// Initializes a new instance of the <see cref="PropertyDescriptorDataAccessor"/> class.
		/// </overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDescriptorDataAccessor"/> class.
		/// </summary>
		/// <param name="target">The target object from which the property is to be retrieved.</param>
		/// <param name="propertyName">The name of the property being retrieved.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="target"/> is null.</para>
		/// <para>- or -</para>
		/// <para><paramref name="propertyName"/> is null.</para>
		/// </exception>
		public PropertyDescriptorDataAccessor(object target, string propertyName)
			: this(target, propertyName, null) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDescriptorDataAccessor"/> class.
		/// </summary>
		/// <param name="target">The target object from which the property is to be retrieved.</param>
		/// <param name="propertyName">The name of the property being retrieved.</param>
		/// <param name="attributes">An array of <see cref="Attribute">Attribute</see> type that is used as a filter.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="target"/> is null.</para>
		/// <para>- or -</para>
		/// <para><paramref name="propertyName"/> is null.</para>
		/// </exception>
		public PropertyDescriptorDataAccessor(object target, string propertyName, Attribute[] attributes) {
			if (target == null)
				throw new ArgumentNullException("target");
			if (propertyName == null)
				throw new ArgumentNullException("propertyName");

			var newPropertyDescriptor = new ReflectionPropertyDescriptor(target.GetType(), propertyName, attributes);
			this.Setup(null, target, newPropertyDescriptor);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDescriptorDataAccessor"/> class.
		/// </summary>
		/// <param name="target">The target object from which the property is to be retrieved.</param>
		/// <param name="propertyDescriptor">A <see cref="PropertyDescriptor">PropertyDescriptor</see> that represents the property to retrieve.</param>
		public PropertyDescriptorDataAccessor(object target, System.ComponentModel.PropertyDescriptor propertyDescriptor) {
			this.Setup(null, target, propertyDescriptor);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyDescriptorDataAccessor"/> class.
		/// </summary>
		/// <param name="parent">The parent to which the instance belongs.</param>
		/// <param name="target">The target object from which the property is to be retrieved.</param>
		/// <param name="propertyDescriptor">A <see cref="PropertyDescriptor">PropertyDescriptor</see> that represents the property to retrieve.</param>
		public PropertyDescriptorDataAccessor(IPropertyDataAccessor parent, object target, PropertyDescriptor propertyDescriptor) {
			this.Setup(parent, target, propertyDescriptor);
		}

		/// <summary>
		/// Sets up the instance.
		/// </summary>
		/// <param name="parent">The parent to which the instance belongs.</param>
		/// <param name="target">The target object from which the property is to be retrieved.</param>
		/// <param name="propertyDescriptor">A <see cref="PropertyDescriptor">PropertyDescriptor</see> that represents the property to retrieve.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="target"/> is null.</para>
		/// <para>- or -</para>
		/// <para><paramref name="propertyDescriptor"/> is null.</para>
		/// </exception>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "propertyDescriptor")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "parent")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "target")]
		private void Setup(IPropertyDataAccessor parent, object target, PropertyDescriptor propertyDescriptor) {
			if (target == null)
				throw new ArgumentNullException("target");
			if (propertyDescriptor == null)
				throw new ArgumentNullException("propertyDescriptor");

			// Initialize
			this.parent = parent;
			this.target = target;
			this.propertyDescriptor = propertyDescriptor;
			this.propertyDescriptorChangeNotifier = PropertyDescriptorChangeNotifier.New(this, target, propertyDescriptor);
		}

		#endregion

		#region OnPropertyDescriptorChanged

		/// <summary>
		/// Called when a value is changed on the <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see>'s <see cref="TypeDescriptionProvider"/>.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
		private void OnPropertyDescriptorChanged(object sender, EventArgs e) {
			this.OnIsModifiedChanged();
			this.OnValueChanged();
		}

		#endregion

		#region Dispose
		
		/// <summary>
		/// Releases the resources used by the <see cref="CachedPropertyDataAccessorBase">CachedPropertyDataAccessorBase</see> object.
		/// </summary>
		/// <param name="disposing">Determines whether the object is being disposed.</param>
		protected override void Dispose(bool disposing) {
			if (this.propertyDescriptorChangeNotifier != null) {
				this.propertyDescriptorChangeNotifier.Dispose();
				this.propertyDescriptorChangeNotifier = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Parent

		/// <summary>
		/// Gets the parent to which the instance belongs.
		/// </summary>
		public override IPropertyDataAccessor Parent {
			get { return this.parent; }
		}

		#endregion

		#region PropertyDescriptor

		/// <summary>
		/// Gets the <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see> that represents the property from which the data accessor is providing access.
		/// </summary>
		/// <value>The <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see> that represents the property from which the data accessor is providing access.</value>
		/// <remarks>If no properties are bound to the data accessor's property, then the attribute will have a uninitialized value.</remarks>
		public override PropertyDescriptor PropertyDescriptor {
			get { return this.propertyDescriptor; }
		}

		#endregion

		#region Target

		/// <summary>
		/// Gets the target object owning the property.
		/// </summary>
		public override object Target {
			get { return this.target; }
		}

		#endregion

		#region Value

		/// <summary>
		/// Gets or sets the value uncached from the internal store.
		/// </summary>
		protected override object ValueInternal {
			get { return PropertyDescriptor.GetValue(Target); }
			set {
				if (value != null) {
					var converter = PropertyDescriptor.Converter;
					var sourceType = value.GetType();
					if ((converter != null) && (converter.CanConvertFrom(this, sourceType)))
						value = converter.ConvertFrom(this, null, value);
				}

				PropertyDescriptor.SetValue(Target, value);
			}
		}

		#endregion

		/// <summary>
		/// Provides a change notifier for a property descriptor.
		/// </summary>
		private class PropertyDescriptorChangeNotifier {

			private static object instanceLock = new object();
			private WeakReference weakPropertyDataAccessor;
			private PropertyDescriptor propertyDescriptor;
			private object target;
			private EventHandler valueChangedHandler;

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="PropertyDescriptorChangeNotifier"/> class.
			/// </summary>
			/// <param name="propertyDataAccessor">The <see cref="PropertyDescriptorDataAccessor">PropertyDescriptorDataAccessor</see> to provide notification for.</param>
			/// <param name="target">The target object from which the property is to be retrieved.</param>
			/// <param name="propertyDescriptor">A <see cref="PropertyDescriptor">PropertyDescriptor</see> that represents the property to retrieve.</param>
			private PropertyDescriptorChangeNotifier(PropertyDescriptorDataAccessor propertyDataAccessor, object target, PropertyDescriptor propertyDescriptor) {
				// Initialize
				this.weakPropertyDataAccessor = new WeakReference(propertyDataAccessor);
				this.target = target;
				this.propertyDescriptor = propertyDescriptor;

				// Attach change notification
				this.valueChangedHandler = this.OnPropertyDescriptorChanged;
				propertyDescriptor.AddValueChanged(target, this.valueChangedHandler);
			}

			#endregion

			#region Dispose

			/// <summary>
			/// Performs the necessary cleanup when disposing the instance.
			/// </summary>
			public void Dispose() {
				if ((this.propertyDescriptor != null) || (this.target != null) || (this.valueChangedHandler != null)) {
					lock (instanceLock) {
						if ((this.target != null) && (this.propertyDescriptor != null) && (this.valueChangedHandler != null))
							this.propertyDescriptor.RemoveValueChanged(this.target, this.valueChangedHandler);

						this.propertyDescriptor = null;
						this.target = null;
						this.valueChangedHandler = null;
					}
				}
			}

			#endregion

			#region New

			/// <summary>
			/// Returns a new <see cref="PropertyDescriptorChangeNotifier">PropertyDescriptorChangeNotifier</see> if it is necessary for the specified property descriptor.
			/// </summary>
			/// <param name="propertyDataAccessor">The <see cref="PropertyDescriptorDataAccessor">PropertyDescriptorDataAccessor</see> to provide notification for.</param>
			/// <param name="target">The target object from which the property is to be retrieved.</param>
			/// <param name="propertyDescriptor">A <see cref="PropertyDescriptor">PropertyDescriptor</see> that represents the property to retrieve.</param>
			public static PropertyDescriptorChangeNotifier New(PropertyDescriptorDataAccessor propertyDataAccessor, object target, PropertyDescriptor propertyDescriptor) {
				lock (instanceLock) {
					if ((propertyDataAccessor != null) && (target != null) && (propertyDescriptor != null) && (propertyDescriptor.SupportsChangeEvents)) {
						return new PropertyDescriptorChangeNotifier(propertyDataAccessor, target, propertyDescriptor);
					}
					return null;
				}
			}

			#endregion

			#region OnPropertyDescriptorChanged

			/// <summary>
			/// Called when a value is changed on the <see cref="System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see>'s <see cref="TypeDescriptionProvider"/>.
			/// </summary>
			/// <param name="sender">The source of the event.</param>
			/// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "target")]
			private void OnPropertyDescriptorChanged(object sender, EventArgs e) {
				PropertyDescriptorDataAccessor propertyDataAccessor = (this.weakPropertyDataAccessor.Target as PropertyDescriptorDataAccessor);
				if (propertyDataAccessor != null)
					propertyDataAccessor.OnPropertyDescriptorChanged(sender, e);
				else
					this.Dispose();
			}

			#endregion

		}

	}

}
