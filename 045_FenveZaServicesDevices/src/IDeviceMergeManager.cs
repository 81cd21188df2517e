/*
 * Declares the merge operations. CanMerge checks any pair of objects under a device-type
 * restriction, the Merge overloads pair devices, parameter sets and files, and MergeProperties and
 * MergeCustomMenus handle property collections and custom menus.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Merges parameters, properties and custom menus between devices and parameter files (exported by 055's
    /// MergeManager over FenveZa.Parameters.ParameterManager).
    /// </summary>
    public interface IDeviceMergeManager
    {
        /// <summary>
        /// Target comes before source here and in every Merge overload.
        /// </summary>
        MergeResults CanMerge(object target, object source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family);

        MergeResults Merge(MergeOptions options, IDevice target, IDevice source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family);

        /// <summary>
        /// This overload takes no type restriction and defaults to drive-only options, while the
        /// custom-menu overloads default to drive and options.
        /// </summary>
        MergeResults Merge(IParameters target, IParameters source, MergeOptions options = MergeOptions.DriveOnly);

        MergeResults Merge(MergeOptions options, IParameterFile target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family);

        MergeResults Merge(MergeOptions options, IDevice target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.Family);

        MergeResults MergeProperties(MergeOptions options, IPropertyCollection target, IPropertyCollection source);

        MergeResults MergeCustomMenus(IDevice target, IFileValueProvider source, MergeOptions options = MergeOptions.DriveAndOptions);

        MergeResults MergeCustomMenus(IParameterFile target, IDevice source, MergeOptions options = MergeOptions.DriveAndOptions);
    }
}
