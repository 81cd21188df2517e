using FenveZa.Common.Utils;
using FenveZa.Common.Utils.EndianExtensions;
using FenveZa.Devices;
using FenveZa.Parameters.Internal;
using FenveZa.Parameters.Internal.Compare;
using FenveZa.Parameters.Internal.Merge;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using System.Collections.Generic;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Static class used for the creation of ParameterDatabase instances and for comparing and merging device
    /// parameters.
    /// </summary>
    public static class ParameterManager
    {
        #region Methods

        /// <summary>
        /// Determines whether two objects of Device or ParameterFile type may be compared.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="typeRestriction">A type restriction - Exact, or Compatible.</param>
        /// <returns>True or false.</returns>
        public static bool CanCompare(object source, object target, CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            return CompareHelper.CanCompare(source, target, typeRestriction);
        }

        /// <summary>
        /// Determines whether two objects of Device or ParameterFile type may be merged.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="typeRestriction">A type restriction - Exact, or Compatible.</param>
        /// <returns>A MergeResults enum value indicating if the devices may be merged or not, and if not, why not.</returns>
        public static MergeResults CanMerge(object source, object target, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch)
        {
            // The helper takes the target before the source, which is the reverse of this method's
            // parameter order.
            return MergeHelper.CanMerge(target, source, typeRestriction);
        }

        /// <summary>
        /// Compares two devices for parameter differences. Only the source file is used for the
        /// device base information.
        /// </summary>
        /// <param name="source">Source parameter device.</param>
        /// <param name="target">Target parameter device.</param>
        /// <param name="parameters">Out list of differences.</param>
        /// <param name="options">Compare options.</param>
        /// <param name="typeRestriction">Enables the forcing of the compare type.</param>
        /// <returns>A CompareResults value representing whether a compare could be executed, and if not, why not.</returns>
        public static CompareResults Compare(IDevice source, IDevice target,
            out List<CompareDifference> parameters,
            CompareOptions options = CompareOptions.None,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            return CompareHelper.Compare(source, target, out parameters, options, typeRestriction);
        }

        /// <summary>
        /// Compares an IDevice to a ParameterFile. Source is the device.
        /// </summary>
        /// <param name="source">Source IDevice</param>
        /// <param name="target">Target ParameterFile</param>
        /// <param name="parameters">Out list of differences</param>
        /// <param name="options">Compare options</param>
        /// <param name="typeRestriction">Enables the forcing of the compare type.</param>
        /// <returns></returns>
        public static CompareResults Compare(IDevice source, IParameterFile target,
            out List<CompareDifference> parameters,
            CompareOptions options,
            IDeviceProvider deviceProvider,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            return CompareHelper.Compare(source, target, out parameters, options, deviceProvider, typeRestriction);
        }

        /// <summary>
        /// Compares two parameter files.
        /// </summary>
        /// <param name="source">Source ParameterFile.</param>
        /// <param name="target">Target ParameterFile.</param>
        /// <param name="parameters">Out list of differences.</param>
        /// <param name="options">Compare options.</param>
        /// <param name="typeRestriction">Enables the forcing of the compare type.</param>
        /// <returns></returns>
        public static CompareResults Compare(IParameterFile source, IParameterFile target,
            out List<CompareDifference> parameters,
            CompareOptions options,
            IDeviceProvider deviceProvider,
            CompareRestrictions typeRestriction = CompareRestrictions.FullMatch)
        {
            return CompareHelper.Compare(source, target, out parameters, options, deviceProvider, typeRestriction);
        }

        public static ParameterDatabase CreateParameterDatabase(byte[] coreDatabase, byte[] coreMenuCustomisationDatabase = null)
        {
            // The CRC covers the header-declared size starting at byte 6, after the stored CRC
            // field.
            const int HeaderCrcOffset = 6;

            DatabaseHeader header = DatabaseHeader.FromBytes(coreDatabase);

            // A CRC mismatch returns null instead of throwing, so callers must check for null.
            if (CRC32.Calculate(coreDatabase, HeaderCrcOffset, (int)header.Size, CRC32.CrcDirection.Reverse) != header.Crc)
            {
                return null;
            }

            return new ParameterDatabase(coreDatabase, header, coreMenuCustomisationDatabase);
        }

        /// <summary>
        /// Merges parameter values from the source device into the target device.
        /// </summary>
        /// <param name="source">Source device.</param>
        /// <param name="target">Target device.</param>
        /// <param name="options">Options - merge all, differences only, or control and option drive only.</param>
        /// <param name="typeRestriction">Enables the forcing of the merge type.</param>
        /// <param name="deviceProvider">if required, extra details necessary for the merge procedure if required.</param>
        /// <returns>A MergeResults value representing whether a merge could be executed, and if not, why not.</returns>
        public static MergeResults Merge(IDevice source, IDevice target, MergeOptions options,
            MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch,
            IDeviceProvider deviceProvider = null)
        {
            // The helper takes the options first and then the target before the source.
            return MergeHelper.Merge(options, target, source, deviceProvider, typeRestriction);
        }

        /// <summary>
        /// Merges parameter file values from the source file into an IDevice.
        /// </summary>
        /// <param name="source">Source IParameterFile.</param>
        /// <param name="target">Target IDevice.</param>
        /// <param name="options">Options - merge all, differences only, or control and option drive only.</param>
        /// <param name="typeRestriction">Enables the forcing of the merge type.</param>
        /// <param name="deviceProvider">DeviceProvider object required to be passed in.</param>
        /// <returns>A MergeResults value representing whether a merge could be executed, and if not, why not.</returns>
        public static MergeResults Merge(IParameterFile source, IDevice target, MergeOptions options,
            MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch,
            IDeviceProvider deviceProvider = null)
        {
            return MergeHelper.Merge(options, target, source, deviceProvider, typeRestriction);
        }

        /// <summary>
        /// Merges the contents of two IParameterFiles.
        /// </summary>
        /// <param name="source">Source parameter file.</param>
        /// <param name="target">Target parameter file.</param>
        /// <param name="options">Options - merge all, differences only, or control and option drive only.</param>
        /// <param name="typeRestriction">Enables the forcing of the merge type.</param>
        /// <returns></returns>
        public static MergeResults Merge(IParameterFile source, IParameterFile target, MergeOptions options,
            MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch)
        {
            return MergeHelper.Merge(options, target, source, typeRestriction);
        }

        /// <summary>
        /// Merges the contents of two IParameters objects.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="options">The merge options.</param>
        /// <returns></returns>
        public static MergeResults Merge(IParameters source, IParameters target, MergeOptions options = MergeOptions.DriveOnly)
        {
            // This overload's default merge option is DriveOnly, while the custom-menu merges
            // default to DriveAndOptions.
            return MergeHelper.Merge(target, source, options);
        }

        public static MergeResults MergeCustomMenus(IDevice source, IParameterFile target, MergeOptions options = MergeOptions.DriveAndOptions)
        {
            return MergeHelper.MergeCustomMenus(target, source, options);
        }

        public static MergeResults MergeCustomMenus(IFileValueProvider source, IDevice target, MergeOptions options = MergeOptions.DriveAndOptions)
        {
            return MergeHelper.MergeCustomMenus(target, source, options);
        }

        public static MergeResults MergeProperties(IPropertyCollection source, IPropertyCollection target, MergeOptions options)
        {
            return MergeHelper.MergeProperties(options, target, source);
        }

        #endregion Methods
    }
}
