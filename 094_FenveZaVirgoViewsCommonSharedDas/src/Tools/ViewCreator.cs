/*
 * Selects a dashboard view for a device from the views exported to the MEF container, by matching
 * each export's metadata against an activity name and the device's type, family and product.
 * FindRealView walks the exports in the order the container yields them. It checks the activity
 * first and then IsViewFound, and returns the first match. Each matched export is kept so
 * ReleaseViews can hand it back to the container. Being NonShared, each import of this class gets
 * its own tracking list.
 */
namespace FenveZa.Virgo.Views.Common.SharedDashboard.Tools
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;

    /// <summary>
    /// A tool to create a views.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class ViewCreator
    {
        #region Not shared ids
        /// <summary>
        /// Exports whose views were handed out. The list is only ever added to, and ReleaseViews
        /// passes all of it back to the container.
        /// </summary>
        private List<Lazy<IDashboardDeviceView, IDictionary<string, object>>> TrackedObjects { get; } =
            new List<Lazy<IDashboardDeviceView, IDictionary<string, object>>>();
        #endregion

        #region Metadata ids
        private const string SupportedActivitiesMetadataName = "SupportedActivities";
        private const string DeviceTypeMetadataName = "DeviceType";
        private const string DeviceFamilyIdMetadataName = "SupportedFamilyId";
        private const string DeviceProductIdsMetadataName = "SupportedProductIds";
        #endregion

        public void ReleaseViews()
        {
            // Releasing through the container lets it let go of the non-shared view parts that
            // were created when each tracked export's Value was read.
            SystemInstances.MEFContainer.ReleaseExports(TrackedObjects);
        }

        /// <summary>
        /// Finds the real view to display on view region.
        /// </summary>
        /// <param name="activityName">Name of the activity.</param>
        /// <param name="device">The device.</param>
        /// <returns>An view if unique result found otherwise null</returns>
        public IDashboardDeviceView FindRealView(string activityName, IDevice device)
        {
            // GetExports yields lazy wrappers, so no view is built here; only the one whose Value
            // is read below gets created.
            var views = SystemInstances.MEFContainer.GetExports<IDashboardDeviceView, IDictionary<string, object>>();

            foreach (var lz in views)
            {
                if (IsSupportedActivity(activityName, lz) && IsViewFound(lz, device))
                {
                    // Tracked before Value is read, so the part it creates can later be released.
                    TrackedObjects.Add(lz);
                    return lz.Value;
                }
            }

            return null;
        }

        private bool IsSupportedActivity(string activityName, Lazy<IDashboardDeviceView, IDictionary<string, object>> lz)
        {
            object supportedActivities;
            // True only when the metadata has a SupportedActivities entry whose string form
            // contains activityName, so an export without that entry is never chosen.
            return lz.Metadata.TryGetValue(SupportedActivitiesMetadataName, out supportedActivities) &&
                   supportedActivities.ToString().Contains(activityName);
        }

        private static bool IsViewFound(Lazy<IDashboardDeviceView, IDictionary<string, object>> lz, IDevice device)
        {
            if (IsCorrectDeviceType(lz, device))
            {
                var deviceFamilyIds = GetDeviceFamilyIds(lz);

                // No family list, or an empty one, means the view serves every family of the
                // matching device type.
                if (deviceFamilyIds == null || deviceFamilyIds.Length == 0)
                    return true;

                for (var i = 0; i < deviceFamilyIds.Length; i++)
                {
                    if (deviceFamilyIds[i] == device.Classifier.Family.Value)
                    {
                        // Product lists are indexed in step with the family ids. With families {3,
                        // 7} and product lists {null, {1, 2}}, a family 3 device passes with any
                        // product, while a family 7 device is checked against {1, 2}.
                        var deviceProductIds = GetDeviceProductIdArray(lz);

                        // Without product metadata, every product of the matched family is
                        // accepted.
                        if (deviceProductIds == null)
                            return true;

                        var productIds = deviceProductIds[i];
                        // Only the first matching family index is checked; a null entry means all
                        // products of that family are accepted. A product is named by its number in the
                        // family or, above 255, by its product id (Products.CommanderS100 = 513), compared
                        // as Products.IsOneOf compares it.
                        return productIds == null || productIds.Contains(device.Classifier.Product.Value)
                            || device.Classifier.IsOneOf(productIds.Where(id => id > Products.DerivativeMask).ToArray());
                    }
                }
            }

            return false;
        }

        private static bool IsCorrectDeviceType(Lazy<IDashboardDeviceView, IDictionary<string, object>> lz,
            IDevice device)
        {
            object deviceType;
            // A missing entry, or one not holding a DeviceType, rejects the view, so a view must
            // declare its device type to be found.
            if (lz.Metadata.TryGetValue(DeviceTypeMetadataName, out deviceType))
            {
                if (deviceType is DeviceType)
                {
                    var devType = (DeviceType)deviceType;
                    return devType == device.Classifier.DeviceType;
                }

                return false;
            }

            return false;
        }

        private static int[] GetDeviceFamilyIds(Lazy<IDashboardDeviceView, IDictionary<string, object>> lz)
        {
            object deviceFamilyId;
            if (lz.Metadata.TryGetValue(DeviceFamilyIdMetadataName, out deviceFamilyId))
            {
                // A value of any other type is treated as absent, which makes the view accept
                // every family.
                var familyId = deviceFamilyId as int[];
                if (familyId != null)
                    return familyId;
            }

            return null;
        }

        private static int[][] GetDeviceProductIdArray(Lazy<IDashboardDeviceView, IDictionary<string, object>> lz)
        {
            object supportedProductIds;
            if (lz.Metadata.TryGetValue(DeviceProductIdsMetadataName, out supportedProductIds))
            {
                // A value not typed int[][] is treated as absent, which accepts every product of
                // the matched family.
                var dpArray = supportedProductIds as int[][];
                if (dpArray != null)
                    return dpArray;
            }

            return null;
        }
    }
}
