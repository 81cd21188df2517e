namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {

	/// <summary>Boxed values shared by dependency property metadata, so that they are boxed once.</summary>
	internal static class Boxes {

		public static readonly object True = true;
	}
}
