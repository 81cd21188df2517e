// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
// The licence check itself is not stood in: this token never reports a valid licence and makes no key.
using System;
using System.Windows;

namespace QuaneniaSoftware.Products {

	/// <summary>The runtime licence token a licensed control takes while it is loaded.</summary>
	public abstract class QuaneniaLicenseToken : IDisposable {

		private readonly AssemblyInfo assemblyInfo;
		private DependencyObject owner;

		protected QuaneniaLicenseToken(AssemblyInfo assemblyInfo, DependencyObject owner) {
			this.assemblyInfo = assemblyInfo;
			this.owner = owner;
		}

		public AssemblyInfo AssemblyInfo {
			get { return this.assemblyInfo; }
		}

		/// <summary>Always false: the stand-in has no licence to check against.</summary>
		public bool IsValid {
			get { return false; }
		}

		/// <summary>Always false: the product is a licensed one.</summary>
		public bool IsUnlicensedProduct {
			get { return false; }
		}

		/// <summary>The stand-in has no About window; nothing is shown.</summary>
		public void ShowAboutWindow() {
		}

		public void Dispose() {
			this.owner = null;
			GC.SuppressFinalize(this);
		}
	}
}
