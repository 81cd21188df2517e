using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// Identifies a device model; equality is by Family, Product and Version only, and DeviceType,
    /// name, image and firmware version never affect it.
    /// </summary>
    internal class DatabaseClassifier : IClassifier, IEquatable<IClassifier>
    {
        /// <summary>
        /// Leaves every property at its default, so both equality checks return false until Family
        /// and Product are assigned.
        /// </summary>
        internal DatabaseClassifier()
        {
        }

        /// <summary>
        /// The classifier of a product (no version yet) of a family.
        /// </summary>
        internal DatabaseClassifier(IFamily family, IProduct product)
            : this(family, product, null, DeviceType.Unknown, string.Empty, string.Empty, 0)
        {
        }

        internal DatabaseClassifier(IFamily family, IProduct product, IVersion version, DeviceType deviceType, string deviceName, string imagePath, int firmwareVersion)
        {
            Family = family;
            Product = product;
            Version = version;
            DeviceType = deviceType;
            DeviceName = deviceName;
            Image = imagePath;
            FirmwareVersion = firmwareVersion;
        }

        /// <summary>
        ///     <para>The Family classifier.</para>
        /// </summary>
        public IFamily Family { get; internal set; }

        /// <summary>
        ///     <para>The Product classifier.</para>
        /// </summary>
        public IProduct Product { get; internal set; }

        /// <summary>
        ///     <para>The Version classifier. If not specified, is empty.</para>
        /// </summary>
        public IVersion Version { get; set; }

        /// <summary>
        ///     <para>The DeviceType.</para>
        /// </summary>
        public DeviceType DeviceType { get; internal set; }

        /// <summary>
        ///     The English device name.  Family and Product may be abbreviations whereas device name here is
        ///     as it would appear in English word sentences.
        /// </summary>
        public string DeviceName { get; internal set; }

        /// <summary>
        ///     <para>The device image where '/' and '\' in the path have been replaced by '$'.</para>
        /// </summary>
        public string Image { get; internal set; }

        /// <summary>
        ///     <para>The firmware version compatible with this essential classifier [FOR LEGACY NV APPS ONLY]. If no value, this is zero.</para>
        /// </summary>
        public int FirmwareVersion { get; internal set; }

        public bool EqualsIgnoreVersion(IClassifier other)
        {
            // Version is not compared, so two classifiers with the same Family and Product match
            // even when one has a null Version.
            if (other == null ||
                Family == null || !Family.Equals(other.Family) ||
                Product == null || !Product.Equals(other.Product))
            {
                return false;
            }
            return true;
        }

        public bool Equals(IClassifier other)
        {
            // A null Family, Product or Version on this side always gives false, even against an
            // identical classifier, so an instance is not equal to itself unless all three are
            // set.
            if (other == null ||
                Family == null || !Family.Equals(other.Family) ||
                Product == null || !Product.Equals(other.Product) ||
                Version == null || !Version.Equals(other.Version))
            {
                return false;
            }
            return true;
        }

        public ClassifierFamilies Families => ClassifierFamilies.Known;

        public ClassifierProducts Products => ClassifierProducts.Known;
    }
}
