using System;
using System.ComponentModel;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A type descriptor context whose container, instance and property descriptor are set by the caller.</summary>
	internal class CustomTypeDescriptorContext : ITypeDescriptorContext {

		public IContainer Container { get; set; }

		public object Instance { get; set; }

		public PropertyDescriptor PropertyDescriptor { get; set; }

		public object GetService(Type serviceType) {
			return null;
		}

		public void OnComponentChanged() {
		}

		public bool OnComponentChanging() {
			return true;
		}
	}
}
