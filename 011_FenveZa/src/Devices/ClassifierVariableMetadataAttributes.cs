using System;
using System.Composition;
using System.Linq;

namespace FenveZa.Devices
{
	/// <summary>
	/// Metadata for <see cref="IClassifierVariableExtension"/> compositions used when collecting variables for device loaders.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class ClassifierVariableMetadataAttributes : ExportAttribute, IExtensionMetadata
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClassifierVariableMetadataAttributes" /> class.
		/// </summary>
		public ClassifierVariableMetadataAttributes()
		{
			// Keeps Products non-null, so IsProductSpecific can be read without a null check.
			Products = Array.Empty<int>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClassifierVariableMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">Observer name.</param>
		/// <param name="family">Device family.</param>
		public ClassifierVariableMetadataAttributes(string name, int family) : this(name, family, null) { }

		// Name only: the family stays 0, the GT8 family, as the GT8 plug-ins (FenveZa.DeviceSupport.GT8Plugins) register.
		public ClassifierVariableMetadataAttributes(string name) : this(name, FenveZa.Devices.Products.GT8Family, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ClassifierVariableMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">Observer name.</param>
		/// <param name="family">Device family.</param>
		/// <param name="products">Applies to these products. If more than one product is given, all products must be in the same family.</param>
		/// <exception cref="System.Exception">A product does not belong to the given family.</exception>
		public ClassifierVariableMetadataAttributes(string name, int family, params int[] products) : base(typeof(IClassifierVariableExtension))
		{
			Name = name;
			Family = family;
			// A null from the two-argument form becomes an empty list. The variable then covers
			// the whole family, and IsProductSpecific is false.
			Products = products ?? Array.Empty<int>();

			// Validation:

			if (Products.Any(product => FenveZa.Devices.Products.GetFamily(product) != Family))
			{
				// Products.GetFamily decides membership. For example, SiEtherCat (0x10000 + 431)
				// is in family 400, so it is accepted only with FieldBusFamily.
				throw new Exception("Products must all belong to the same family");
			}
		}


		#region IExtensionMetadata Implementation

		/// <summary>
		/// The device family.
		/// </summary>
		public int Family { get; set; }

		/// <summary>
		/// Whether the variable is specific to a specific product by checking if product is present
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
