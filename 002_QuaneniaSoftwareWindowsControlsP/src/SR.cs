/*
 * Looks up localized strings from the assembly's compiled resources on behalf of the PropertyGrid
 * code. SR.GetString takes an entry name, normally one of the SRName constants, and returns its
 * text for the current UI culture. SRName holds those entry names as compile-time constants. A
 * mistyped name therefore fails to build instead of failing a lookup at run time. The constants
 * are grouped by prefix, for example CProp_, Command_, Event_, Prop_ and UIPropertyGrid, and the
 * two classes share no state beyond the resource names.
 */
using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {

	/// <summary>Reads the PropertyGrid assembly's string resources (SR.resx beside this file).</summary>
	internal static class SR {

		/// <summary>
		/// Created on the first call to GetString and reused by every later call.
		/// </summary>
		private static ResourceManager resourceManager;

		/// <summary>Returns the string resource named <paramref name="name"/> (one of the <see cref="SRName"/> names).</summary>
		public static string GetString(string name) {
			// The base name must match the embedded resource's full name, which is this namespace
			// plus "SR", and the resources are read from the assembly that contains SR.
			if (resourceManager == null)
				resourceManager = new ResourceManager("QuaneniaSoftware.Windows.Controls.PropertyGrid.SR", typeof(SR).Assembly);
			// CurrentUICulture is read on every call, so a culture change takes effect for later
			// lookups. ResourceManager falls back to parent cultures and returns null when no
			// entry has the name.
			return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
		}
	}

	/// <summary>The names of the entries in SR.resx.</summary>
	internal static class SRName {
		/// <summary>
		/// Each constant's value equals its own identifier, so a constant can be found in SR.resx
		/// by that exact text.
		/// </summary>
		public const string CProp_AreAttachedPropertiesBrowsable = "CProp_AreAttachedPropertiesBrowsable";
		public const string CProp_AreCategoriesAutoExpanded = "CProp_AreCategoriesAutoExpanded";
		public const string CProp_AreEmptyAccessorsFiltered = "CProp_AreEmptyAccessorsFiltered";
		public const string CProp_AreInheritedPropertiesBrowsable = "CProp_AreInheritedPropertiesBrowsable";
		public const string CProp_BrowsableAttributes = "CProp_BrowsableAttributes";
		public const string CProp_CollectionDisplayMode = "CProp_CollectionDisplayMode";
		public const string CProp_DataFactory = "CProp_DataFactory";
		public const string CProp_DataFilter = "CProp_DataFilter";
		public const string CProp_IsAsynchronous = "CProp_IsAsynchronous";
		public const string CProp_IsItemDefaultContextMenuEnabled = "CProp_IsItemDefaultContextMenuEnabled";
		public const string CProp_IsReadOnly = "CProp_IsReadOnly";
		public const string CProp_PropertyExpandability = "CProp_PropertyExpandability";
		public const string CProp_SortComparer = "CProp_SortComparer";
		/// <summary>
		/// The Command_ group of entries.
		/// </summary>
		public const string Command_AddPropertyChild = "Command_AddPropertyChild";
		public const string Command_RemovePropertyChild = "Command_RemovePropertyChild";
		public const string Command_ResetPropertyValue = "Command_ResetPropertyValue";
		public const string Command_ShowPropertyDialog = "Command_ShowPropertyDialog";
		public const string Command_ToggleSummaryVisibility = "Command_ToggleSummaryVisibility";
		/// <summary>
		/// The Event_ group of entries, one for each named event of the grid.
		/// </summary>
		public const string Event_ItemContextMenuOpening = "Event_ItemContextMenuOpening";
		public const string Event_PropertyChanged = "Event_PropertyChanged";
		public const string Event_PropertyChanging = "Event_PropertyChanging";
		public const string Event_PropertyChildAdded = "Event_PropertyChildAdded";
		public const string Event_PropertyChildAdding = "Event_PropertyChildAdding";
		public const string Event_PropertyChildRemoved = "Event_PropertyChildRemoved";
		public const string Event_PropertyChildRemoving = "Event_PropertyChildRemoving";
		public const string Event_SelectedObjectsChanged = "Event_SelectedObjectsChanged";
		/// <summary>
		/// The Prop_ group of entries, one for each named property of the grid.
		/// </summary>
		public const string Prop_AreDefaultColumnsResizable = "Prop_AreDefaultColumnsResizable";
		public const string Prop_AreDefaultSortDescriptionsEnabled = "Prop_AreDefaultSortDescriptionsEnabled";
		public const string Prop_AreNestedCategoriesSupported = "Prop_AreNestedCategoriesSupported";
		public const string Prop_EmptyTemplate = "Prop_EmptyTemplate";
		public const string Prop_EmptyTemplateSelector = "Prop_EmptyTemplateSelector";
		public const string Prop_IsCategorized = "Prop_IsCategorized";
		public const string Prop_IsItemsSourceAutoUpdated = "Prop_IsItemsSourceAutoUpdated";
		public const string Prop_IsSummaryResizable = "Prop_IsSummaryResizable";
		public const string Prop_IsSummaryVisible = "Prop_IsSummaryVisible";
		public const string Prop_MiscCategoryTitle = "Prop_MiscCategoryTitle";
		public const string Prop_ModifiedPropertyDisplayMode = "Prop_ModifiedPropertyDisplayMode";
		public const string Prop_NameCellContainerStyle = "Prop_NameCellContainerStyle";
		public const string Prop_NameTemplateSelector = "Prop_NameTemplateSelector";
		public const string Prop_SelectedObject = "Prop_SelectedObject";
		public const string Prop_SelectedObjects = "Prop_SelectedObjects";
		public const string Prop_SummaryCanAutoSize = "Prop_SummaryCanAutoSize";
		public const string Prop_SummaryHeight = "Prop_SummaryHeight";
		public const string Prop_SummaryTemplate = "Prop_SummaryTemplate";
		public const string Prop_SummaryTemplateSelector = "Prop_SummaryTemplateSelector";
		public const string Prop_SummaryTransitionDuration = "Prop_SummaryTransitionDuration";
		public const string Prop_SummaryTransitionSelector = "Prop_SummaryTransitionSelector";
		public const string Prop_ValueCellContainerStyle = "Prop_ValueCellContainerStyle";
		public const string Prop_ValueTemplateSelector = "Prop_ValueTemplateSelector";
		/// <summary>
		/// The UIPropertyGrid group holds text shown in the grid itself, such as menu item text,
		/// column headers and the misc category title.
		/// </summary>
		public const string UIPropertyGridCategoryNameMember = "UIPropertyGridCategoryNameMember";
		public const string UIPropertyGridContextMenuResetPropertyValueText = "UIPropertyGridContextMenuResetPropertyValueText";
		public const string UIPropertyGridContextMenuToggleSummaryVisibilityText = "UIPropertyGridContextMenuToggleSummaryVisibilityText";
		public const string UIPropertyGridDefaultColumnNameHeader = "UIPropertyGridDefaultColumnNameHeader";
		public const string UIPropertyGridDefaultColumnValueHeader = "UIPropertyGridDefaultColumnValueHeader";
		public const string UIPropertyGridMiscCategoryTitle = "UIPropertyGridMiscCategoryTitle";
		public const string UIPropertyGridPropertyNameMember = "UIPropertyGridPropertyNameMember";
	}
}
