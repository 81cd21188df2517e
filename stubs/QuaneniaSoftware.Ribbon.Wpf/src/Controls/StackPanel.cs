// Stand-in for the vendor's ribbon library (QuaneniaSoftware.Ribbon.Wpf), which cannot be had: a ribbon panel
// that stacks its children, shown large or small.
namespace QuaneniaSoftware.Windows.Controls.Ribbon.Controls {

	/// <summary>A panel of ribbon controls.</summary>
	public class StackPanel : System.Windows.Controls.StackPanel, Primitives.IVariantControl {

		public VariantSize VariantSize { get; set; }

		public StackPanelItemVariantBehavior ItemVariantBehavior { get; set; }
	}

	/// <summary>How a ribbon panel sizes its children.</summary>
	public enum StackPanelItemVariantBehavior {
		InferFromAssignedSizeClass
	}
}
