/*
 * Describes a device by family, product, version, type, name, image path and firmware number, all
 * stored in data contract fields. The constructor routes every argument through the property
 * setters. Two comparisons are provided: one matches classifiers on family and product alone, the
 * other on family, product and version.
 */
using System;
using FenveZa.Devices;
using System.Runtime.Serialization;

namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class Classifier:IClassifier
    {
        [DataMember(Name = "Family")]
        Family _family;
        [DataMember(Name = "Product")]
        Product _product;
        [DataMember(Name = "Version")]
        Version _version;
        [DataMember(Name = "DeviceType")]
        int _deviceType;
        [DataMember(Name = "DeviceName")]
        string _deviceName;
        [DataMember(Name = "Image")]
        string _image;
        [DataMember(Name = "FirmwareVersion")]
        int _firmware;

        internal Classifier(Family family, Product product, Version version, DeviceType deviceType, string deviceName, string imagePath, int firmwareVersion)
        {
            Family = family;
            Product = product;
            Version = version;
            DeviceType = deviceType;
            DeviceName = deviceName;
            Image = imagePath;
            FirmwareVersion = firmwareVersion;
        }
        #region IClassifier Members

        public IFamily Family
        {
            get { return _family; }
            // The cast means that assigning any IFamily that is not a Family throws
            // InvalidCastException; the Product and Version setters behave the same way. The
            // constructor's parameters are the concrete types, so this cannot happen there.
            internal set { _family = (Family)value; }
        }

        public IProduct Product
        {
            get { return _product; }
            internal set { _product = (Product)value; }
        }

        public IVersion Version
        {
            get { return _version; }
            set { _version = (Version)value; }
        }

        public DeviceType DeviceType
        {
            // The type is kept as an int in the serialized field and cast back on read, so a
            // stored number with no named DeviceType member still comes back as that number.
            get { return (DeviceType)_deviceType; }
            internal set { _deviceType = (int)value; }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            internal set { _deviceName = value; }
        }

        public string Image
        {
            get { return _image; }
            internal set { _image = value; }
        }

        public int FirmwareVersion
        {
            get { return _firmware; }
            internal set { _firmware = value; }
        }
        #endregion

        #region IEquatable<IClassifier>
        /// <summary>
        /// Returns false when this classifier's Family or Product is null, even if the other's is
        /// null too. Each part is compared with that part's own Equals.
        /// </summary>
        public bool EqualsIgnoreVersion(IClassifier other)
        {
            if (other == null)
            {
                return false;
            }
            if (Family == null || Family.Equals(other.Family) == false || Product == null || Product.Equals(other.Product) == false)
            {
                return false;
            }
            return true;
        }

        public bool Equals(IClassifier other)
        {
            if (other == null)
            {
                return false;
            }
            // Adds the version to the EqualsIgnoreVersion test, so two classifiers with matching
            // family and product but different versions are unequal here and equal there.
            if (Family == null || Family.Equals(other.Family) == false 
                || Product == null || Product.Equals(other.Product) == false
                || Version == null || Version.Equals(other.Version) == false
                )
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// This property and the next carry no DataMember attribute, so they are not part of the
        /// serialized form.
        /// </summary>
        public ClassifierFamilies Families => ClassifierFamilies.Known;

        public ClassifierProducts Products => ClassifierProducts.Known;
    }
}
