using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>An item shown by a <see cref="PropertyGrid"/>: a property, a category or a category editor.</summary>
	public interface IDataAccessor : INotifyPropertyChanged {

		/// <summary>Gets the description of the item.</summary>
		string Description { get; }

		/// <summary>Gets the name shown for the item.</summary>
		string DisplayName { get; }

		/// <summary>Gets where the item is sorted among its siblings.</summary>
		PropertyGridSortImportance SortImportance { get; }
	}

	/// <summary>An <see cref="IDataAccessor"/> that raises the routed events of its item through <see cref="Notify"/>.</summary>
	public interface IDataAccessorNotifier {

		/// <summary>Occurs when the item raises one of the property grid's routed events.</summary>
		event RoutedEventHandler Notify;
	}

	/// <summary>A property shown by a <see cref="PropertyGrid"/>.</summary>
	public interface IPropertyDataAccessor : IDataAccessor {
		void AddChild();
		bool CanAddChild { get; }
		bool CanRemove { get; }
		bool CanReset { get; }
		string Category { get; }
		TypeConverter Converter { get; }
		bool IsLimitedToStandardValues { get; }
		bool IsMergable { get; }
		bool IsModified { get; }
		bool IsReadOnly { get; }
		DataTemplate NameTemplate { get; }
		object NameTemplateKey { get; }
		DataTemplateSelector NameTemplateSelector { get; }
		void OnRemoved(IPropertyDataAccessor propertyDataAccessor);
		IPropertyDataAccessor Parent { get; }
		void Refresh();
		void Remove();
		void Reset();
		IEnumerable StandardValues { get; }
		IEnumerable<string> StandardValuesAsStrings { get; }
		object Target { get; }
		object Value { get; set; }
		string ValueAsString { get; set; }
		string ValueName { get; }
		object[] Values { get; }
		DataTemplate ValueTemplate { get; }
		object ValueTemplateKey { get; }
		DataTemplateSelector ValueTemplateSelector { get; }
		Type ValueType { get; }
	}

	/// <summary>A category shown by a <see cref="PropertyGrid"/>, holding the accessors filed under it.</summary>
	public interface ICategoryDataAccessor : IDataAccessor {

		/// <summary>Gets the accessors in the category.</summary>
		IList<IDataAccessor> Accessors { get; }
	}

	/// <summary>A category editor shown by a <see cref="PropertyGrid"/> within its category.</summary>
	public interface ICategoryEditorDataAccessor : IDataAccessor {

		/// <summary>Gets the properties of the category that the editor took over.</summary>
		IList<IPropertyDataAccessor> Properties { get; }
	}
}
