// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon control
// shown in one of several sizes.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>The size a ribbon control is shown in.</summary>
	public enum VariantSize {
		Large,
		Small
	}
}

namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives {

	/// <summary>A ribbon control that can be shown in another size.</summary>
	public interface IVariantControl {

		VariantSize VariantSize { get; set; }
	}
}
