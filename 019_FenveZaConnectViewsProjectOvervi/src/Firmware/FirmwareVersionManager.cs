using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Core;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Services.Devices;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Firmware
{
    /// <summary>
    /// Creates and manages the ProductSummary objects for the firmware summary control.
    /// </summary>
    internal class FirmwareVersionManager
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// There is one summary per product. An entry is created on the first connected drive of
        /// that product and removed when its firmware count drops to zero.
        /// </summary>
        private readonly Dictionary<DeviceProduct, ProductSummary> _productSummaryDict;

        [Import]
#pragma warning disable 649
        private IDeviceManager _deviceManager;
#pragma warning restore 649

        public FirmwareVersionManager()
        {
            // This fills the [Import] field from the container. It must run before any member uses
            // _deviceManager.
            IoC.SatisfyImports(this);
            this._productSummaryDict = new Dictionary<DeviceProduct, ProductSummary>();
        }

        /// <summary>
        /// Creates and updates the product summaries.
        /// </summary>
        /// <param name="firmwareSummarySegment">Updated firmware summary segment.</param>
        internal void Update(FirmwareSummarySegment firmwareSummarySegment)
        {
            try
            {
                ProductFirmware connectedValue = firmwareSummarySegment.ConnectedValue;
                ProductFirmware oldConnectedValue = firmwareSummarySegment.OldConnectedValue;

                // On disconnect the current value is empty, so removal uses OldConnectedValue.
                // That holds the last value that was not partial.
                if (oldConnectedValue.IsDefined && connectedValue.IsEmpty)
                {
                    // Firmware segment changing from connected to a drive to disconnected.
                    // Product may not have been recognised when connected so may still be undefined.

                    DeviceProduct? oldProduct = oldConnectedValue.Product;
                    int? oldFirmware = oldConnectedValue.Firmware;

                    ProductSummary summary;
                    // Nothing is removed if the product or firmware was never known, or if no
                    // summary exists for that product.
                    if (oldProduct != null && oldFirmware != null && this._productSummaryDict.TryGetValue(oldProduct.Value, out summary))
                    {
                        // Remove this firmware from the summary associated with its product.
                        summary.Remove(firmwareSummarySegment, oldFirmware.Value);

                        // FirmwareCount counts only segments with active comms and a known
                        // firmware. So zero means no such segment remains for this product.
                        if (summary.FirmwareCount == 0)
                        {
                            // Remove this product summary since there are no connected drives of this product.
                            this._productSummaryDict.Remove(summary.Product);
                        }
                    }
                }
                else if (connectedValue.IsDefined)
                {
                    // Segment is newly or already connected to a drive.
                    Logger.Debug(string.Format("Updating firmware summaries for {0} (was empty).", connectedValue));

                    DeviceProduct? product = connectedValue.Product;
                    int? firmware = connectedValue.Firmware;

                    // A value missing either its product or its firmware is ignored until both are
                    // known.
                    if (product != null && firmware != null)
                    {
                        ProductSummary summary;
                        if (!this._productSummaryDict.TryGetValue(product.Value, out summary))
                        {
                            // Create the product summary for a newly detected, connected product.
                            summary = new ProductSummary(product.Value);
                            this._productSummaryDict[product.Value] = summary;
                        }

                        // Update product summary with new firmware number.
                        summary.Update(firmwareSummarySegment, firmware.Value);
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing summary update never reaches
                // the caller.
                Logger.Warn("Failed to update firmware summary: " + ex.Message);
            }
        }

    }
}
