using FenveZa.Devices;
using FenveZa.Virgo.Views.Common.ProjectDashboard.Strings;
using System;

namespace FenveZa.Virgo.Views.Common.ProjectDashboard.Models
{
    /// <summary>
    /// Generic class to be used when there is no IClassifier.
    /// </summary>
    internal class NullClassifier : IClassifier
    {
        /// <summary>
        /// The symbolic name of the device.
        /// </summary>
        public string DeviceName
        {
            // The name comes from the SR strings, so an empty slot still shows readable text.
            get { return SR.NoOptionModule; }
        }

        /// <summary>
        /// Gets the type of the device controlled by inverters. 
        /// </summary>
        public DeviceType DeviceType
        {
            get { return DeviceType.Unspecified; }
        }

        /// <summary>
        /// Associate family property to a family (IFamily type)
        /// </summary>
        public IFamily Family
        {
            // Callers must handle a null Family, Product, Version and Image, since an empty slot
            // has none of them.
            get { return null; }
        }

        /// <summary>
        /// Associate product property to a family (IProduct type).
        /// </summary>
        public IProduct Product
        {
            get { return null; }
        }

        /// <summary>
        /// Associate version property to a family (IVersion type).
        /// </summary>
        public IVersion Version
        {
            get { return null; }
            // Assigned values are discarded, and reading Version afterwards still gives null.
            set { }
        }

        /// <summary>
        /// Gets the image associated to the device.
        /// </summary>
        public string Image
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the version of the firmware.
        /// </summary>
        public int FirmwareVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// Determines whether the specified classifier is equal to the current <see cref="T:IClassifier"/>.
        /// </summary>
        /// <param name="other">IClassifier instance to compare equality.</param>
        /// <returns>True if other classifier is equal.</returns>
        public bool Equals(IClassifier other)
        {
            // Never equal to any classifier, not even itself or another NullClassifier, so
            // comparisons always treat an empty slot as different.
            return false;
        }

        /// <summary>
        /// Determines whether the specified classifier is equal to the current <see cref="FenveZa.Devices.IClassifier"/> attributes ignoring version.
        /// </summary>
        /// <param name="other">IClassifier instance to compare equality.</param>
        /// <returns>True if other classifier is equal.</returns>
        public bool EqualsIgnoreVersion(IClassifier other)
        {
            // Same rule with version ignored: the result is always false.
            return false;
        }

        public ClassifierFamilies Families => ClassifierFamilies.Known;

        public ClassifierProducts Products => ClassifierProducts.Known;
    }
}
