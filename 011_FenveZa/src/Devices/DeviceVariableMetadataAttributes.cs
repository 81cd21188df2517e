using System;
using System.Composition;
using System.Linq;

namespace FenveZa.Devices
{
	/// <summary>
	/// Metadata for <see cref="IDeviceVariableExtension"/> compositions used when collecting variables for device loaders.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DeviceVariableMetadataAttributes : ExportAttribute, IExtensionMetadata
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceVariableMetadataAttributes" /> class.
		/// </summary>
		public DeviceVariableMetadataAttributes()
		{
			// Keeps Products non-null, so IsProductSpecific can be read without a null check.
			Products = Array.Empty<int>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceVariableMetadataAttributes" /> class.
		/// </summary>
		/// <param name="name">The name used to group variables into a list.</param>
		/// <param name="family">The device family.</param>
		public DeviceVariableMetadataAttributes(string name, int family) : this(name, family, null) { }

		// Name only: the family stays 0, the GT8 family, as the GT8 plug-ins (FenveZa.DeviceSupport.GT8Plugins) register.
		public DeviceVariableMetadataAttributes(string name) : this(name, FenveZa.Devices.Products.GT8Family, null) { }

		/// <summary>
		/// A null products array, as passed by the two-argument form, becomes empty, giving a
		/// family-wide variable. Each listed product must map to Family through Products.GetFamily,
		/// or construction throws.
		/// </summary>
		public DeviceVariableMetadataAttributes(string name, int family, params int[] products) : base(typeof(IDeviceVariableExtension))
		{
			Name = name;
			Family = family;
			Products = products ?? Array.Empty<int>();

			// Validation:

			if (Products.Any(product => FenveZa.Devices.Products.GetFamily(product) != Family))
			{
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
