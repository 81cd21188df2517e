using System;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Metadata of a dashboard view: the device family (an option family is a multiple of 100, see
    /// FenveZa.Devices.Products) and the product numbers within it that the view is for.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class SupportedDeviceAttribute : Attribute
    {
        public SupportedDeviceAttribute(int family, params int[] products)
        {
            this.Family = family;
            this.Products = products;
        }

        public SupportedDeviceAttribute(DeviceGroup group, params int[] products)
            : this((int)group, products)
        {
        }

        /// <summary>
        /// The drive homepages (FenveZa.Virgo.Views.GT8.ProjectHomepage) name the family by a device type whose
        /// value is the family number (DeviceType.Drive / Gt8 = 0, the GT8 family; DeviceType.Helium = 2).
        /// </summary>
        public SupportedDeviceAttribute(DeviceType family, params int[] products)
            : this((int)family, products)
        {
        }

        public SupportedDeviceAttribute(ProductFamily family, params int[] products)
            : this((int)family, products)
        {
        }

        public SupportedDeviceAttribute(ModelIdentity family, params ModelIdentity[] products)
            : this((int)family, products.Select(p => (int)p).ToArray())
        {
        }

        public int Family { get; private set; }

        public int[] Products { get; private set; }

        /// <summary>
        /// The metadata names the dashboards' view finder (FenveZa.Virgo.Views.Common.SharedDashboard ViewCreator) reads;
        /// MEF gathers them from every SupportedDevice attribute of a view into arrays (int[] and int[][]).
        /// </summary>
        public int SupportedFamilyId => this.Family;

        /// <remarks>Null when the attribute names only the family: the finder then takes every product of it.</remarks>
        public int[] SupportedProductIds => this.Products.Length == 0 ? null : this.Products;
    }

    /// <summary>
    /// Option families by name; the values are those of FenveZa.Devices.Products.
    /// </summary>
    public enum DeviceGroup
    {
        /// <summary>Applications options (MCi...), Products.ApplicationFamily.</summary>
        Option = 300
    }

    /// <summary>
    /// Drive families by name; the values are those of FenveZa.Devices.Products.
    /// </summary>
    public enum ProductFamily
    {
        /// <summary>Products.GT8Family.</summary>
        Unidrive = 0
    }

    /// <summary>
    /// Option models by their type name: the fieldbus family and the product numbers in it.
    /// </summary>
    public enum ModelIdentity
    {
        /// <summary>UF707 fieldbus interface, Products.FieldBusFamily.</summary>
        UF707EI01 = 400,
        /// <summary>DeviceNet option module, Products.SiDeviceNet.</summary>
        OM707DIN = 447
    }
}
