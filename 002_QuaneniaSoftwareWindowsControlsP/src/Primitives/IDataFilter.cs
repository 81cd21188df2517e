using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>A filter that decides which data accessors a <see cref="PropertyGrid"/> hides.</summary>
	public interface IDataFilter {

		/// <summary>Returns whether <paramref name="dataAccessor"/> is filtered out (hidden).</summary>
		bool Filter(IDataAccessor dataAccessor);

		/// <summary>Gets whether the filter takes part in filtering.</summary>
		bool IsEnabled { get; }

		/// <summary>Occurs when the filter has changed and it should be reapplied.</summary>
		event EventHandler<RoutedEventArgs> FilterChanged;
	}
}
