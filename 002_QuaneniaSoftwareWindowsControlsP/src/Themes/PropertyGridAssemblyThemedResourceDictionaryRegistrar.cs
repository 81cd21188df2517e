using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes {

	/// <summary>
	/// Registers this assembly's themed resource dictionaries with the application, for hosts (XBAPs) where the
	/// theme dictionaries are not found on their own.
	/// </summary>
	public class PropertyGridAssemblyThemedResourceDictionaryRegistrar {

		/// <summary>
		/// Merges the tree list view and property grid dictionaries of the default (Aero normal color) theme into the
		/// application's resources, once.
		/// </summary>
		public void Register() {
			Application application = Application.Current;
			if (application == null)
				return;

			ResourceDictionary[] dictionaries = new ResourceDictionary[] {
				TreeListViewAeroNormalColorDictionary.Instance,
				PropertyGridAeroNormalColorDictionary.Instance
			};
			foreach (ResourceDictionary dictionary in dictionaries) {
				if (!application.Resources.MergedDictionaries.Contains(dictionary))
					application.Resources.MergedDictionaries.Add(dictionary);
			}
		}
	}
}
