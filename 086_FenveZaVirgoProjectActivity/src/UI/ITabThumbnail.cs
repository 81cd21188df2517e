namespace FenveZa.Virgo.ProjectActivity.UI
{
    using System;
    using System.Collections.Generic;

     using FenveZa.Devices;

    /// <summary>
    /// Provides facilities for a visual preview of a tab.
    /// </summary>
    public interface ITabThumbnail
    {
        /// <summary>
        /// Gets the object views.
        /// </summary>
        Dictionary<object, List<Guid>> ObjectViews { get; }

        /// <summary>
        /// Gets the devices with views.
        /// </summary>
        IEnumerable<IDevice> DrivesWithViews { get; }

        /// <summary>
        /// Updates the object views.
        /// </summary>
        /// <param name="objectViews">The object views.</param>
        void Update(Dictionary<object, List<Guid>> objectViews);
    }
}
