using System;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Firmware;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Segments.Base
{
    /// <summary>
    /// Abstract base class for overview segments which are used in the firmware summary control.
    /// </summary>
    public abstract class FirmwareSummarySegment : OverviewSegment, IConnectedSegment<ProductFirmware>
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private ProductFirmware _connectedValue;
        private ProductSummary _productSummary;

        /// <summary>
        /// Invoked when the connected value changes.
        /// </summary>
        internal event EventHandler ConnectedValueChanged;

        protected FirmwareSummarySegment()
        {
            // The image path is resolved relative to this assembly.
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/FirmwareSummary.png");
        }

        /// <summary>
        /// Gets the product and firmware numbers for the connected drive.
        /// </summary>
        public ProductFirmware ConnectedValue
        {
            get
            {
                return this._connectedValue;
            }
            internal set
            {
                if (this._connectedValue != value)
                {
                    FirmwareSummarySegment.Logger.Trace(string.Format("Changing connected property from '{0}' to '{1}' in {2}", new object[]
                    {
                        this._connectedValue,
                        value,
                        this.LogDescription
                    }));
                    // Partial values are never stored here, so OldConnectedValue keeps the last
                    // value that was not partial. The manager uses it to find the product and
                    // firmware this segment was counted under.
                    if (!this._connectedValue.IsPartial)
                    {
                        this.OldConnectedValue = this._connectedValue;
                    }
                    this._connectedValue = value;
                    // This event is raised before Refresh, so listeners see the new value before
                    // the caption and visibility are recomputed.
                    EventHandler connectedValueChanged = this.ConnectedValueChanged;
                    if (connectedValueChanged != null)
                    {
                        connectedValueChanged(this, new EventArgs());
                    }
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets the previous value of the Connected Value property, which is undefined if the segment is not connected to a drive.
        /// </summary>
        internal ProductFirmware OldConnectedValue { get; private set; }

        /// <summary>
        /// Gets the URI of the image shown in the firmware summary control (if the device has mixed firmware).
        /// </summary>
        public Uri ImageUri { get; }

        /// <summary>
        /// Gets a summary of the firmware found on connected products currently being displayed by the same
        /// segment type as this one.
        /// </summary>
        public ProductSummary ProductSummary
        {
            get
            {
                return this._productSummary;
            }
            internal set
            {
                if (this._productSummary != value)
                {
                    this._productSummary = value;
                    this.RaisePropertyChanged("ProductSummary");
                }
            }
        }

        public abstract void UpdateConnectedValue(IConnectedProperty connectedProperty);

        /// <summary>
        /// Product and firmware arrive separately. This call replaces only the product and keeps
        /// the current firmware. A null classifier clears the product.
        /// </summary>
        protected void UpdateConnectedValue(IClassifier classifier)
        {
            DeviceProduct? nullable = new DeviceProduct?();
            if (classifier != null)
            {
                nullable = new DeviceProduct?(new DeviceProduct(classifier));
            }
            int? firmware = this.ConnectedValue.Firmware;
            this.ConnectedValue = new ProductFirmware(nullable, firmware);
        }

        /// <summary>
        /// This call replaces only the firmware and keeps the current product.
        /// </summary>
        protected void UpdateConnectedValue(int firmware)
        {
            DeviceProduct? product = this.ConnectedValue.Product;
            this.ConnectedValue = new ProductFirmware(product, new int?(firmware));
        }

        /// <summary>
        /// The lifted comparison is false when ProductSummary is null. So with no summary, or a
        /// single firmware, the caption is null.
        /// </summary>
        protected override void RefreshCaption()
        {
            // If there's only one firmware version, don't show a caption.
            this.Caption = this.ProductSummary?.FirmwareCount > 1 ? 
                string.Format(Strings.SR.FirmwareSummary_Caption, this.ProductSummary.FirmwareCount) : null;
        }

        /// <summary>
        /// The segment shows only when this product has at least two distinct firmware numbers and
        /// comms are active. For example, drives on firmware 5 and 7 show it, but drives all on 5
        /// do not.
        /// </summary>
        protected override void RefreshSundries()
        {
            // If there's only one firmware version, hide this segment.
            this.IsVisible = this.ProductSummary?.FirmwareCount > 1 && this.HasActiveComms;
        }
        
        /// <summary>
        /// A null message makes CreateToolTip return no tooltip.
        /// </summary>
        protected override string CreateToolTipMessage()
        {
            return this.ProductSummary?.FirmwareCount > 1 ? string.Format(Strings.SR.FirmwareSummary_ToolTip,
                this.ProductSummary.FirmwareCount, this.ProductSummary.ProductName) : null;
        }
    }
}
