using System;
using System.ComponentModel.Composition;
using FenveZa.Devices;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Exports a dashboard (homepage) view model as an <see cref="IDashboardDeviceView"/>, with the
    /// activities it shows in ("QDT,Project") and the kind of device it is for as metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportDashboardDeviceViewAttribute : ExportAttribute
    {
        public ExportDashboardDeviceViewAttribute(string activities, DeviceType deviceType)
            : base(typeof(IDashboardDeviceView))
        {
            this.Activities = activities;
            this.DeviceType = deviceType;
        }

        public string Activities { get; private set; }

        public DeviceType DeviceType { get; private set; }

        /// <summary>
        /// The metadata name the dashboards' view finder (FenveZa.Virgo.Views.Common.SharedDashboard ViewCreator) reads.
        /// </summary>
        public string SupportedActivities => this.Activities;
    }
}
