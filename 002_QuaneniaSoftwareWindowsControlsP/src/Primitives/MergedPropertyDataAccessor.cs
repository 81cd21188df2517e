using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>
	/// One property of several selected objects: the accessors of the same property (same name and type) of each object,
	/// shown as one. Its value is the common value, or null when the values differ; setting it sets every object's value.
	/// </summary>
	public class MergedPropertyDataAccessor : CachedPropertyDataAccessorBase {

		private readonly IPropertyDataAccessor parent;
		private readonly IPropertyDataAccessor[] accessors;

		/// <summary>Initializes a new instance of the <see cref="MergedPropertyDataAccessor"/> class.</summary>
		/// <param name="parent">The parent accessor, or null for a property of the selected objects.</param>
		/// <param name="propertyDataAccessors">The accessors of the same property of each object.</param>
		public MergedPropertyDataAccessor(IPropertyDataAccessor parent, IList<IPropertyDataAccessor> propertyDataAccessors) {
			if ((propertyDataAccessors == null) || (propertyDataAccessors.Count == 0))
				throw new ArgumentNullException("propertyDataAccessors");
			this.parent = parent;
			this.accessors = new IPropertyDataAccessor[propertyDataAccessors.Count];
			propertyDataAccessors.CopyTo(this.accessors, 0);
		}

		private IPropertyDataAccessor First {
			get { return this.accessors[0]; }
		}

		/// <summary>Gets whether every merged property can be reset.</summary>
		public override bool CanReset {
			get {
				foreach (IPropertyDataAccessor accessor in this.accessors)
					if (!accessor.CanReset) return false;
				return true;
			}
		}

		protected override string CategoryInternal {
			get { return this.First.Category; }
		}

		protected override TypeConverter ConverterInternal {
			get { return this.First.Converter; }
		}

		protected override string DescriptionInternal {
			get { return this.First.Description; }
		}

		protected override string DisplayNameInternal {
			get { return this.First.DisplayName; }
		}

		/// <summary>Releases the merged accessors.</summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				foreach (IPropertyDataAccessor accessor in this.accessors) {
					IDisposable disposable = accessor as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override bool IsLimitedToStandardValuesInternal {
			get { return this.First.IsLimitedToStandardValues; }
		}

		protected override bool IsMergableInternal {
			get { return true; }
		}

		protected override bool IsModifiedInternal {
			get {
				foreach (IPropertyDataAccessor accessor in this.accessors)
					if (accessor.IsModified) return true;
				return false;
			}
		}

		protected override bool IsReadOnlyInternal {
			get {
				foreach (IPropertyDataAccessor accessor in this.accessors)
					if (accessor.IsReadOnly) return true;
				return false;
			}
		}

		protected override DataTemplate NameTemplateInternal {
			get { return this.First.NameTemplate; }
		}

		protected override object NameTemplateKeyInternal {
			get { return this.First.NameTemplateKey; }
		}

		protected override DataTemplateSelector NameTemplateSelectorInternal {
			get { return this.First.NameTemplateSelector; }
		}

		/// <summary>Gets the parent accessor.</summary>
		public override IPropertyDataAccessor Parent {
			get { return this.parent; }
		}

		/// <summary>Resets every merged property.</summary>
		public override void Reset() {
			foreach (IPropertyDataAccessor accessor in this.accessors)
				accessor.Reset();
			this.Refresh();
		}

		protected override IEnumerable StandardValuesInternal {
			get { return this.First.StandardValues; }
		}

		/// <summary>Gets the objects whose property is merged.</summary>
		public override object Target {
			get {
				object[] targets = new object[this.accessors.Length];
				for (int index = 0; index < this.accessors.Length; index++)
					targets[index] = this.accessors[index].Target;
				return targets;
			}
		}

		protected override object ValueInternal {
			get {
				object value = this.First.Value;
				for (int index = 1; index < this.accessors.Length; index++) {
					if (!Equals(value, this.accessors[index].Value))
						return null;
				}
				return value;
			}
			set {
				foreach (IPropertyDataAccessor accessor in this.accessors)
					accessor.Value = value;
			}
		}

		protected override string ValueNameInternal {
			get { return this.First.ValueName; }
		}

		protected override object[] ValuesInternal {
			get {
				object[] values = new object[this.accessors.Length];
				for (int index = 0; index < this.accessors.Length; index++)
					values[index] = this.accessors[index].Value;
				return values;
			}
		}

		protected override DataTemplate ValueTemplateInternal {
			get { return this.First.ValueTemplate; }
		}

		protected override object ValueTemplateKeyInternal {
			get { return this.First.ValueTemplateKey; }
		}

		protected override DataTemplateSelector ValueTemplateSelectorInternal {
			get { return this.First.ValueTemplateSelector; }
		}

		protected override Type ValueTypeInternal {
			get { return this.First.ValueType; }
		}
	}
}
