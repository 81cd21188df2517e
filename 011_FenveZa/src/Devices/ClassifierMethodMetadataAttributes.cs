using System;
using System.Composition;
using System.Linq;

namespace FenveZa.Devices
{
	/// <summary>
	/// Metadata for <see cref="IClassifierMethodExtension"/> compositions used when collecting methods for device loaders.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class ClassifierMethodMetadataAttributes : ExportAttribute, IExtensionMetadata
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClassifierMethodMetadataAttributes" /> class.
		/// </summary>
		public ClassifierMethodMetadataAttributes()
		{
			// Keeps Products non-null, so IsProductSpecific can be read without a null check.
			Products = Array.Empty<int>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClassifierMethodMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">Observer name.</param>
		/// <param name="family">Device family.</param>
		public ClassifierMethodMetadataAttributes(string name, int family) : this(name, family, null) { }

		// Name only: the family stays 0, the GT8 family, as the GT8 plug-ins (FenveZa.DeviceSupport.GT8Plugins) register.
		public ClassifierMethodMetadataAttributes(string name) : this(name, FenveZa.Devices.Products.GT8Family, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ClassifierMethodMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">Observer name.</param>
		/// <param name="family">Device family.</param>
		/// <param name="products">Applies to these products. If more than one product is given, all products must be in the same family.</param>
		/// <exception cref="System.Exception">A product does not belong to the given family.</exception>
		public ClassifierMethodMetadataAttributes(string name, int family, params int[] products) : base(typeof(IClassifierMethodExtension))
		{
			Name = name;
			Family = family;
			// The two-argument form passes null, which becomes an empty list. The method then
			// applies to the whole family, and IsProductSpecific is false.
			Products = products ?? Array.Empty<int>();

			// Validation:

			if (Products.Any(product => FenveZa.Devices.Products.GetFamily(product) != Family))
			{
				// Each product's family is found with Products.GetFamily. For example,
				// UnidriveM100 (0x0101) is in family 1, so it is accepted only with family 1.
				throw new Exception("Products must all belong to the same family");
			}
		}

		#region IExtensionMetadata Implementation

		/// <summary>
		/// The device family.
		/// </summary>
		public int Family { get; set; }

		/// <summary>
		/// Whether the method is specific to a specific product by checking if product is present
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
