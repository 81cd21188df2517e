using QuaneniaSoftware.Windows.Themes;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes {

	/// <summary>
	/// Represents an abstract base class for property grid resources that can be shared across different theme types.
	/// </summary>
	public abstract class PropertyGridBaseDictionary : ThemedResourceDictionary {

		/// <summary>
		/// The group name for sibling editors.
		/// </summary>
		public const string GroupName = "PropertyGrid";

		/// <summary>
		/// Returns the group name with which related themed resource dictionaries are associated.
		/// </summary>
		public override string Group {
			get { return PropertyGridBaseDictionary.GroupName; }
		}
	}
}
