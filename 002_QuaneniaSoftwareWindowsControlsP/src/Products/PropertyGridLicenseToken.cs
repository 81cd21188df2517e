// Stand-in for the vendor's PropertyGrid product licence token: a QuaneniaLicenseToken (see stubs/QuaneniaSoftware.Shared.Wpf)
// for this product, which never reports a valid licence. The part holds no AssemblyInfo of this product, so none is given.
using System.Windows;

namespace QuaneniaSoftware.Products.PropertyGrid {

	/// <summary>The runtime licence token of the PropertyGrid product.</summary>
	public sealed class PropertyGridLicenseToken : QuaneniaSoftware.Products.QuaneniaLicenseToken {

		/// <summary>Initializes a new instance of the <see cref="PropertyGridLicenseToken"/> class for <paramref name="owner"/>.</summary>
		public PropertyGridLicenseToken(DependencyObject owner) : base(null, owner) { }
	}
}
