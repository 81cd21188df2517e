namespace QuaneniaSoftware.Products.Gauge {
	/// <summary>
	/// Provides version and copyright information for the assembly.
	/// </summary>
	public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo {
		
		private static AssemblyInfo _instance = null;

		/// <summary>
		/// Initializes a new instance of the AssemblyInfo class.
		/// </summary>
		private AssemblyInfo() {}

		/// <summary>
		/// Gets a singleton AssemblyInfo instance.
		/// </summary>
		public static AssemblyInfo Instance {
			get {
				if (_instance == null)
					_instance = new AssemblyInfo();
				return _instance;
			}
		}
		
		/// <summary>
		/// Gets the license type of the current assembly.
		/// </summary>
		public override AssemblyLicenseType LicenseType {
			get { return AssemblyLicenseType.LimitedDeveloper; }
		}
		
		/// <summary>
		/// Gets the platform of the current assembly.
		/// </summary>
		public override AssemblyPlatform Platform {
			get { return AssemblyPlatform.Wpf; }
		}
		
		/// <summary>
		/// Gets the product code of the current assembly.
		/// </summary>
		public sealed override string ProductCode {
			get { return "gaugewpf"; }
		}

		/// <summary>
		/// Gets the product ID of the current assembly.
		/// </summary>
		public sealed override int ProductId {
			get { return 64; }
		}
	}
} //namespace
