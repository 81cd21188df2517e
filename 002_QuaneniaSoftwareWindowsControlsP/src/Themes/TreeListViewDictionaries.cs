using System;
using System.Windows;
using QuaneniaSoftware.Windows.Themes;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes {
	#region TreeListViewBaseDictionary

	/// <summary>
	/// Represents an abstract base class for tree list view resources that can be shared across different theme types.
	/// </summary>
	public abstract class TreeListViewBaseDictionary : ThemedResourceDictionary {

		/// <summary>
		/// The group name for sibling editors.
		/// </summary>
		public const string GroupName = "TreeListView";

		/// <summary>
		/// Returns the group name with which related themed resource dictionaries are associated.
		/// </summary>
		public override string Group {
			get { return TreeListViewBaseDictionary.GroupName; }
		}
	}

	#endregion

	#region Common

	/// <summary>
	/// Represents an abstract base class for common tree list view resources that can be shared across different theme types.
	/// </summary>
	public abstract class TreeListViewCommonDictionary : TreeListViewBaseDictionary {
	}

	#endregion

	#region TreeListViewAeroNormalColorDictionary

	/// <summary>
	/// Represents the tree list view resources for the Aero Normal Color theme.
	/// </summary>
	public sealed class TreeListViewAeroNormalColorDictionary : TreeListViewCommonDictionary {
		static private TreeListViewAeroNormalColorDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static TreeListViewAeroNormalColorDictionary Instance {
			get {
				if (instance == null) instance = new TreeListViewAeroNormalColorDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return new Uri(String.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0};component/Resources/ColorDictionaries/AeroNormalColor.xaml", System.Reflection.Assembly.GetExecutingAssembly()), UriKind.Relative);
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.AeroNormalColor.ToString(); }
		}
	}

	#endregion

	#region TreeListViewClassicDictionary

	/// <summary>
	/// Represents the tree list view resources for the Classic theme.
	/// </summary>
	public sealed class TreeListViewClassicDictionary : TreeListViewCommonDictionary {
		static private TreeListViewClassicDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static TreeListViewClassicDictionary Instance {
			get {
				if (instance == null) instance = new TreeListViewClassicDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return new Uri(String.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0};component/Resources/ColorDictionaries/Classic.xaml", System.Reflection.Assembly.GetExecutingAssembly()), UriKind.Relative);
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Classic.ToString(); }
		}
	}

	#endregion

	#region TreeListViewLunaHomesteadDictionary

	/// <summary>
	/// Represents the tree list view resources for the Luna Homestead theme.
	/// </summary>
	public sealed class TreeListViewLunaHomesteadDictionary : TreeListViewCommonDictionary {
		static private TreeListViewLunaHomesteadDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static TreeListViewLunaHomesteadDictionary Instance {
			get {
				if (instance == null) instance = new TreeListViewLunaHomesteadDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return new Uri(String.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0};component/Resources/ColorDictionaries/LunaHomestead.xaml", System.Reflection.Assembly.GetExecutingAssembly()), UriKind.Relative);
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.LunaHomestead.ToString(); }
		}
	}

	#endregion

	#region TreeListViewLunaMetallicDictionary

	/// <summary>
	/// Represents the tree list view resources for the Luna Metallic theme.
	/// </summary>
	public sealed class TreeListViewLunaMetallicDictionary : TreeListViewCommonDictionary {
		static private TreeListViewLunaMetallicDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static TreeListViewLunaMetallicDictionary Instance {
			get {
				if (instance == null) instance = new TreeListViewLunaMetallicDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return new Uri(String.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0};component/Resources/ColorDictionaries/LunaMetallic.xaml", System.Reflection.Assembly.GetExecutingAssembly()), UriKind.Relative);
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.LunaMetallic.ToString(); }
		}
	}

	#endregion
	
}
