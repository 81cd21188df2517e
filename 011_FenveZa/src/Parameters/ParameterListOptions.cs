using System;
namespace FenveZa.Parameters
{
    /// <summary>
    /// Flags that can be combined to choose how a parameter list is built.
    /// </summary>
    [Flags]
    public enum ParameterListOptions
    {
        /// <summary>
        /// No flags set: plain IParameter objects, refresh is not tied to device updates, and
        /// setters are created.
        /// </summary>
        None = 0,

        /// <summary>
        /// Create an ICachedParameter collection rather than the default IParameter collection
        /// </summary>
        CreateCachedParameters = 1 << 0,

        /// <summary>
        /// Call IParameter.Refresh() if the device triggers event DeviceUpdatedParameter
        /// </summary>
        RefreshOnDeviceUpdate = 1 << 1,

        // The opposite behaviour is the default: i.e. create all Set() methods too.
        IndexersOnlyGet = 1 << 2
    }
}
