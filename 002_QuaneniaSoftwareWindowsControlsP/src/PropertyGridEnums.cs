namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {

	/// <summary>Where an item is sorted among its siblings, before its display name is compared.</summary>
	public enum PropertyGridSortImportance {
		/// <summary>Category editors come first.</summary>
		CategoryEditors,
		/// <summary>Categories come after category editors.</summary>
		Categories,
		/// <summary>Properties come last.</summary>
		Properties
	}

	/// <summary>How properties whose values are collections are shown.</summary>
	public enum PropertyGridCollectionDisplayMode {
		/// <summary>Collections are shown as expandable properties whose children are the collection's items.</summary>
		Default,
		/// <summary>Collections are shown as ordinary properties.</summary>
		None
	}

	/// <summary>Whether properties can be expanded to show the properties of their values.</summary>
	public enum PropertyGridPropertyExpandability {
		/// <summary>The value's type converter decides.</summary>
		Default,
		/// <summary>No property is expandable.</summary>
		None,
		/// <summary>Values whose converter is missing or a plain <see cref="System.ComponentModel.TypeConverter"/> are expandable as well.</summary>
		ForceSimple,
		/// <summary>Every non-primitive value is expandable.</summary>
		ForceAlways
	}

	/// <summary>How a property whose value differs from its default is shown.</summary>
	public enum ModifiedPropertyDisplayMode {
		/// <summary>Modified properties are shown like the others.</summary>
		None,
		/// <summary>The value of a modified property is shown in bold.</summary>
		BoldValue
	}

	/// <summary>What a <see cref="TreeListViewCell"/> shows.</summary>
	public enum CellContentType {
		/// <summary>The column's display member when it has one, else the row's content.</summary>
		Auto,
		/// <summary>Only the column's display member.</summary>
		DisplayMemberOnly,
		/// <summary>Only the row's content, with the column's cell template.</summary>
		PresenterContentOnly
	}

	/// <summary>How a <see cref="DataFilterGroup"/> combines its filters.</summary>
	public enum DataFilterGroupOperation {
		/// <summary>An item is filtered out when every enabled filter filters it out.</summary>
		And,
		/// <summary>An item is filtered out when any enabled filter filters it out.</summary>
		Or
	}

	/// <summary>How a boolean filter compares the source value with its own value.</summary>
	public enum BooleanFilterOperation {
		Equals,
		NotEquals,
		And,
		Or,
		Xor
	}

	/// <summary>The property data accessor value a <see cref="PropertyBooleanFilter"/> tests.</summary>
	public enum PropertyBooleanFilterSource {
		CanReset,
		IsLimitedToStandardValues,
		IsMergable,
		IsModified,
		IsReadOnly
	}

	/// <summary>The property data accessor value a <see cref="PropertyStringFilter"/> tests.</summary>
	public enum PropertyStringFilterSource {
		Category,
		DisplayName,
		Description,
		ValueName,
		ValueType
	}
}
