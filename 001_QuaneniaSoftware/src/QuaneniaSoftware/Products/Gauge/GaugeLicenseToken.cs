// Stand-in for the vendor's Gauge product licence token: a QuaneniaLicenseToken (see stubs/QuaneniaSoftware.Shared.Wpf)
// for this product, which never reports a valid licence.
using System.Windows;

namespace QuaneniaSoftware.Products.Gauge {

	/// <summary>The runtime licence token of the Gauge product.</summary>
	public sealed class GaugeLicenseToken : QuaneniaSoftware.Products.QuaneniaLicenseToken {

		/// <summary>Initializes a new instance of the <see cref="GaugeLicenseToken"/> class for <paramref name="owner"/>.</summary>
		public GaugeLicenseToken(DependencyObject owner) : base(QuaneniaSoftware.Products.Gauge.AssemblyInfo.Instance, owner) { }
	}
}
