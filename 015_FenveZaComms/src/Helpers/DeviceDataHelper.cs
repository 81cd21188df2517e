using FenveZa.Comms.Discovery;
using FenveZa.Comms.DeviceData;
using FenveZa.Connection;

namespace FenveZa.Comms.Helpers
{
    /// <summary>
    /// Provides drive device names.
    /// 
    /// Checks extended provider first, and goes back to default provider if no 
    /// extended data can be obtained.
    /// </summary>
    internal class DeviceDataHelper
    {
        /// <summary>
        /// Default provider to use as fallback
        /// </summary>
        private static readonly IDeviceDataProvider FallbackProvider = new FallbackDeviceDataProvider();

        /// <summary>
        /// Private extended provider
        /// </summary>
        private static IDeviceDataProvider ClientProvider { get; set; }

        /// <summary>
        /// Is the extended provider enabled
        /// </summary>
        private static bool IsExtendedProvider { get { return ClientProvider != null; } }
        
        /// <summary>
        /// Set an extended provider to obtain device data
        /// </summary>
        /// <param name="provider"></param>
        internal static void SetProvider(IDeviceDataProvider provider)
        {
            // Passing null switches back to the fallback provider alone; the setting is static and
            // shared by every caller.
            ClientProvider = provider;
        }

        /// <summary>
        /// Provide a type name for the given drive type.
        /// </summary>
        /// <param name="productId">Product ID of the drive</param>
        /// <param name="derivativeId">Derivative ID of the devie</param>
        /// <returns></returns>
        internal static string GetDriveTypeName(int productId, int derivativeId)
        {
            // An extended provider answer wins only when non-empty; null or empty falls through to
            // the fallback name.
            if (IsExtendedProvider)
            {
                var extName = ClientProvider.GetDriveTypeName(productId, derivativeId);
                if (!string.IsNullOrEmpty(extName))
                {
                    return extName;
                }
            }

            return FallbackProvider.GetDriveTypeName(productId, derivativeId);
        }

        /// <summary>
        /// Provide a type name for the given slot type.
        /// </summary>
        /// <param name="slotId"></param>
        /// <param name="optionId"></param>
        /// <returns></returns>
        internal static string GetOptionTypeName(int slotid, int optionId)
        {
            if (IsExtendedProvider)
            {
                var extName = ClientProvider.GetOptionTypeName(slotid, optionId);
                if (!string.IsNullOrEmpty(extName))
                {
                    return extName;
                }
            }

            return FallbackProvider.GetOptionTypeName(slotid, optionId);
        }

        /// <summary>
        /// Get the number of drive slots paramater for the given drive type. 
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="derivativeId"></param>
        /// <returns></returns>
        internal static int GetDriveSlotCount(int productId, int derivativeId)
        {
            // A null count from both providers yields 0, so callers cannot tell "unknown" from "no
            // slots".
            if (IsExtendedProvider)
            {
                var extInt = ClientProvider.GetDriveSlotCount(productId, derivativeId);
                if (extInt != null)
                {
                    return (int)extInt;
                }
            }

            var fallbackInt = FallbackProvider.GetDriveSlotCount(productId, derivativeId);
            if (fallbackInt != null)
            {
                return (int)fallbackInt;
            }
            
            return 0;    
        }

        /// <summary>
        /// Get the 'internal slot' option The ID of specific Option module slot for internal drives.
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="derivativeId"></param>
        /// <returns></returns>
        internal static int GetInternalSlotId(int productId, int derivativeId)
        {
            // Here the final default is -1, not 0, so -1 is the value that means no internal slot
            // was found.
            if (IsExtendedProvider)
            {
                var extInt = ClientProvider.GetInternalSlotId(productId, derivativeId);
                if (extInt != null)
                {
                    return (int)extInt;
                }
            }

            var fallbackInt = FallbackProvider.GetInternalSlotId(productId, derivativeId);
            if (fallbackInt != null)
            {
                return (int)fallbackInt;
            }

            return -1;
        }
    }
}
