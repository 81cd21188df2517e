using System.Collections.Generic;
using System.Linq;
using NLog;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.UICommon.WPFCustomControls.Converters;
using System.Windows.Data;
using System.Globalization;

namespace FenveZa.Connect.Views.ProjectOverview.Firmware
{
    /// <summary>
    /// Firmware summary data object for a single ProductName.
    /// </summary>
    public class ProductSummary : ViewModelBase
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Each segment appears at most once. Its firmware is read from the segment on every
        /// rebuild, not stored here.
        /// </summary>
        private readonly List<FirmwareSummarySegment> _firmwareSummarySegments;
        /// <summary>
        /// Firmware 0 converts to an empty caption, not to a zero version string.
        /// </summary>
        private readonly IValueConverter _converter = new VersionNumberToStringConverter { ZeroString = "" };

        internal ProductSummary(DeviceProduct product)
        {
            this.Product = product;
            this.LogDescription = string.Format("'{0}'", product);
            this._firmwareSummarySegments = new List<FirmwareSummarySegment>();
            Logger.Debug("Created product summary " + this.LogDescription);
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName
        {
            get
            {
                return this.Product.ProductName;
            }
        }

        /// <summary>
        /// Gets an array containing firmware summaries per firmware.
        /// </summary>
        public FirmwareSummary[] FirmwareSummaries { get; private set; }

        internal DeviceProduct Product { get; }

        internal int FirmwareCount
        {
            get
            {
                // This is zero before the first rebuild, when FirmwareSummaries is still null.
                return (this.FirmwareSummaries != null) ? this.FirmwareSummaries.Length : 0;
            }
        }

        internal string LogDescription { get; }

        /// <summary>
        /// Update the product summary with a new firmware value.
        /// </summary>
        /// <param name="firmwareSummarySegment">Firmware segment connected to a drive of this product with the updated firmware.</param>
        /// <param name="firmware">The updated firmware number.</param>
        public void Update(FirmwareSummarySegment firmwareSummarySegment, int firmware)
        {
            // A segment already in the list is not added twice. The rebuild still runs, so a
            // changed firmware on a known segment is picked up.
            if (!this._firmwareSummarySegments.Contains(firmwareSummarySegment))
            {
                Logger.Debug(string.Format("Adding firmware {0} to product summary {1}.", firmware, this.LogDescription));
                this._firmwareSummarySegments.Add(firmwareSummarySegment);
            }

            // The rebuild happens before the segment is linked, so the segment never sees this
            // summary with stale counts.
            this.BuildFirmwareSummaries();
            firmwareSummarySegment.ProductSummary = this;

            // Force all the firmware summary segments in this product summary to refresh.
            // This is required to get the singular and plural caption wording correct.
            foreach (var segment in this._firmwareSummarySegments.ToArray())
            {
                // Every segment of the product reads FirmwareCount for its caption and visibility,
                // so one change affects them all. ToArray makes the loop iterate over a copy.
                segment.Refresh();
            }

            var logText = string.Join(", ", this.FirmwareSummaries.Select(fs => fs.Caption));
            Logger.Debug(string.Format("Product summary {0} contains {1} firmware versions: {2}.", this.LogDescription, this.FirmwareCount, logText));
        }

        /// <summary>
        /// Remove a firmware segment from the product summary.
        /// </summary>
        /// <param name="firmwareSummarySegment">Firmware segment to be removed.</param>
        /// <param name="firmware">The firmware number.</param>
        public void Remove(FirmwareSummarySegment firmwareSummarySegment, int firmware)
        {
            if (this._firmwareSummarySegments.Contains(firmwareSummarySegment))
            {
                Logger.Debug(string.Format("Removing firmware {0} from product summary {1}.", firmware, this.LogDescription));
                this._firmwareSummarySegments.Remove(firmwareSummarySegment);
            }

            this.BuildFirmwareSummaries();
            // The removed segment is no longer in the list, so the loop below does not refresh it.
            // Its own caption and visibility change on its next Refresh.
            firmwareSummarySegment.ProductSummary = null;

            // Force all the firmware summary segments in this product summary to refresh.
            // This is required to get the singular and plural caption wording correct.
            foreach (var segment in this._firmwareSummarySegments.ToArray())
            {
                segment.Refresh();
            }

            var logText = string.Join(", ", this.FirmwareSummaries.Select(fs => fs.Caption));
            Logger.Debug(string.Format("Product summary {0} contains {1} firmware versions: {2}.", this.LogDescription, this.FirmwareCount, logText));
        }

        private void BuildFirmwareSummaries()
        {
            Logger.Debug("Rebuilding firwmare summaries for product " + this.LogDescription + ".");
            var summaries = new List<FirmwareSummary>();

            // Only segments with active comms count, grouped by firmware, and a null firmware
            // group is skipped below. For example, active segments on 5, 5 and 7 plus an inactive
            // one give two summaries: 7 with one device and 5 with two.
            var groups = this._firmwareSummarySegments.ToArray().Where(s => s.HasActiveComms).GroupBy(s => s.ConnectedValue.Firmware);

            foreach (var group in groups)
            {
                var firmwareNullable = group.Key;
                if (firmwareNullable != null)
                {
                    var firmware = firmwareNullable.Value;
                    // The invariant culture keeps the caption format independent of the user's
                    // locale.
                    var caption = (string)this._converter.Convert(firmware, null, null, CultureInfo.InvariantCulture);
                    var deviceCount = group.Count();
                    var fs = new FirmwareSummary(firmware, caption, deviceCount);
                    Logger.Trace(string.Format("Created firmware summary for {0}: firmware {1} ({2}), devices={3}", this.LogDescription, firmware, caption, deviceCount));
                    summaries.Add(fs);
                }
            }

            // The highest firmware comes first.
            this.FirmwareSummaries = summaries.OrderByDescending(fs => fs.Firmware).ToArray();
            this.RaisePropertyChanged("FirmwareSummaries");
        }
    }
}
