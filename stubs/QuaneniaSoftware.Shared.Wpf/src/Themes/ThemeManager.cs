// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the theme manager (part 171) calls.
namespace QuaneniaSoftware.Windows.Themes {

	/// <summary>Selects the theme of the vendor's controls; the stand-in only keeps the name.</summary>
	public static class ThemeManager {

		public static string CurrentTheme { get; set; }
	}
}
