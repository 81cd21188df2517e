using System;
using System.Composition;
using System.Linq;

namespace FenveZa.Devices
{
	/// <summary>
	/// Metadata for <see cref="IDevicePropertyExtension"/> compositions used when collecting properties for device loaders.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DevicePropertyMetadataAttributes : ExportAttribute, IExtensionMetadata
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="DevicePropertyMetadataAttributes" /> class.
		/// </summary>
		public DevicePropertyMetadataAttributes()
		{
			// Keeps Products non-null, so IsProductSpecific can be read without a null check.
			Products = Array.Empty<int>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DevicePropertyMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">Observer name.</param>
		/// <param name="family">Device family.</param>
		public DevicePropertyMetadataAttributes(string name, int family) : this(name, family, null) { }

		// Name only: the family stays 0, the GT8 family, as the GT8 plug-ins (FenveZa.DeviceSupport.GT8Plugins) register.
		public DevicePropertyMetadataAttributes(string name) : this(name, FenveZa.Devices.Products.GT8Family, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DevicePropertyMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">Observer name.</param>
		/// <param name="family">Device family.</param>
		/// <param name="products">Applies to these products. If more than one product is given, all products must be in the same family.</param>
		/// <exception cref="System.Exception">A product does not belong to the given family.</exception>
		public DevicePropertyMetadataAttributes(string name, int family, params int[] products) : base(typeof(IDevicePropertyExtension))
		{
			Name = name;
			Family = family;
			// A null from the two-argument form becomes an empty list. The property then applies
			// to every product of the family, and IsProductSpecific is false.
			Products = products ?? Array.Empty<int>();

			// Validation:

			if (Products.Any(product => FenveZa.Devices.Products.GetFamily(product) != Family))
			{
				// Membership is checked with Products.GetFamily. For example, CommanderS100
				// (0x0201) is in family 2 and is rejected with any other family.
				throw new Exception("Products must all belong to the same family");
			}
		}


		#region IExtensionMetadata Implementation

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

		#endregion
	}
}
