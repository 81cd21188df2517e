using System;
using System.Composition;
using System.Linq;

namespace FenveZa.Devices
{
	/// <summary>
	/// Metadata for <see cref="IDeviceMethodExtension"/> compositions used when collecting methods for devices.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DeviceMethodMetadataAttributes : ExportAttribute, IExtensionMetadata
	{
		/// <summary>
		/// Keeps Products non-null, so IsProductSpecific can be read without a null check.
		/// </summary>
		public DeviceMethodMetadataAttributes()
		{
			Products = Array.Empty<int>();
		}

		/// <summary>
		/// Family-wide form: the null becomes an empty product list.
		/// </summary>
		public DeviceMethodMetadataAttributes(string name, int family) : this(name, family, null) { }

		// Name only: the family stays 0, the GT8 family, as the GT8 plug-ins (FenveZa.DeviceSupport.GT8Plugins) register.
		public DeviceMethodMetadataAttributes(string name) : this(name, FenveZa.Devices.Products.GT8Family, null) { }

		public DeviceMethodMetadataAttributes(string name, int family, params int[] products) : base(typeof(IDeviceMethodExtension))
		{
			Name = name;
			Family = family;
			Products = products ?? Array.Empty<int>();

			// Validation:

			if (Products.Any(product => FenveZa.Devices.Products.GetFamily(product) != Family))
			{
				// Every product must map to Family through Products.GetFamily, or construction
				// throws.
				throw new Exception("Products must all belong to the same family");
			}
		}

		/// <summary>
		/// The device family.
		/// </summary>
		public int Family { get; set; }

		/// <summary>
		/// Whether the method is specific to a specific product by checking if product is present.
		/// </summary>
		public bool IsProductSpecific => Products.Any();

		/// <summary>
		/// The identifying name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Product Ids.
		/// </summary>
		public int[] Products { get; set; }
	}
}
