// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace QuaneniaSoftware.Windows.Themes {

	/// <summary>The theme names of the vendor's controls.</summary>
	public enum CommonThemeName {
		AeroNormalColor,
		Classic,
		LunaHomestead,
		LunaMetallic,
		LunaNormalColor,
		Office2007Black,
		Office2007Blue,
		Office2007Silver,
		Office2010Black,
		Office2010Blue,
		Office2010Silver,
		RoyaleNormalColor
	}

	/// <summary>A resource dictionary for one theme of a group of controls, loaded from <see cref="LocationUri"/>.</summary>
	public abstract class ThemedResourceDictionary : ResourceDictionary {

		/// <summary>The group name the related themed dictionaries share.</summary>
		public abstract string Group { get; }

		/// <summary>The location of the dictionary's XAML.</summary>
		public abstract Uri LocationUri { get; }

		/// <summary>The theme name.</summary>
		public abstract string Theme { get; }

		/// <summary>
		/// Returns the location held under <paramref name="resourceKey"/> in the assembly's string resources
		/// (<c>&lt;AssemblyName&gt;.Properties.Resources</c>), or null when the assembly holds none.
		/// </summary>
		protected static Uri GetLocationUri(Assembly assembly, string resourceKey) {
			if (assembly == null) throw new ArgumentNullException("assembly");
			string name = assembly.GetName().Name + ".Properties.Resources";
			if (Array.IndexOf(assembly.GetManifestResourceNames(), name + ".resources") < 0)
				return null;
			string location = new ResourceManager(name, assembly).GetString(resourceKey, CultureInfo.InvariantCulture);
			return (location == null) ? null : new Uri(location, UriKind.RelativeOrAbsolute);
		}
	}
}
