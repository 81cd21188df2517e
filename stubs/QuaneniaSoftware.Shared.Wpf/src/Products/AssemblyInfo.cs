// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
namespace QuaneniaSoftware.Products {

	/// <summary>The licence type an assembly was built for.</summary>
	public enum AssemblyLicenseType {
		Full,
		LimitedDeveloper
	}

	/// <summary>The platform an assembly was built for.</summary>
	public enum AssemblyPlatform {
		Wpf
	}

	/// <summary>Version and product information of a product assembly.</summary>
	public abstract class AssemblyInfo {

		public abstract AssemblyLicenseType LicenseType { get; }

		public abstract AssemblyPlatform Platform { get; }

		public abstract string ProductCode { get; }

		public abstract int ProductId { get; }
	}
}
