using System.Collections.Generic;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>Creates the data accessors a <see cref="PropertyGrid"/> shows for a set of objects.</summary>
	public interface IDataFactory {

		/// <summary>Returns the data accessors (properties, grouped in categories as <paramref name="options"/> ask) for <paramref name="values"/>.</summary>
		IList<IDataAccessor> GetDataAccessors(object[] values, DataFactoryOptions options);

		/// <summary>Returns the property data accessors of <paramref name="values"/>, merged when there is more than one value.</summary>
		IList<IPropertyDataAccessor> GetProperties(object[] values, DataFactoryOptions options);
	}
}
