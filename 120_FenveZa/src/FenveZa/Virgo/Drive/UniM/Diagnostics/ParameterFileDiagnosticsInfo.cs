/*
 * Adds drive diagnostics to a parameter file once a successful read of a drive into that file
 * completes. Finished picks a table of named parameter numbers by device family, reads them over
 * the live connection in batches, and builds a comma-separated "name=value" text. That text is
 * stored on the parameter file as the "DiagnosticData" property. Starting does nothing.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Transfers;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text;

namespace FenveZa.Virgo.Drive.UniM.Diagnostics
{
    /// <summary>
    /// Collect additional drive diagnostics data when Parameter File is downloaded.
    /// </summary>
    [Export(typeof(IParameterFileTransferListener))]
    public class ParameterFileDiagnosticsInfo : IParameterFileTransferListener
    {
        // Too many params and Connection.Read fails
        private const int MaxParamsPerRequest = 10;
        /// <summary>
        /// Shared NLog logger for this class, used for the debug trace of how many items are
        /// collected.
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Implements IParameterFileTransferListener
        /// </summary>
        public void Starting(ITransferJob job, ParameterFileTransferEventArgs args)
        {
            // Noop
        }

        /// <summary>
        /// Implements IParameterFileTransferListener
        /// </summary>
        public void Finished(ITransferJob job, ParameterFileTransferEventArgs args)
        {
            // Read back drive
            if (job.Direction != TransferDirection.FromConnectionToParameterFile ||
                args.Slot != DeviceSlot.Default || args.Result != TransferResult.Success ||
                args.ParameterFile == null || args.Connection == null || !args.Connection.IsOnline ||
                job.Device == null || job.Device.Classifier == null)
            {
                // Only a successful read from an online connection into the default slot of a
                // parameter file, for a device with a classifier, gets diagnostics.
                return;
            }

            // Maps the key written to the output text to the drive parameter read for it. It stays
            // null for families without a table.
            Dictionary<String, ParameterNumber> diagnosticsData = null;
            switch (job.Device.Classifier.Family.Value)
            {
                // Families 0 and 1 share their first nine entries and differ in the rest; family 3
                // has its own short table.
                case 0:
                    diagnosticsData = new Dictionary<String, ParameterNumber>
                    {
                        { "RD", new ParameterNumber(98, 50) },
                        { "RT", new ParameterNumber(98, 51) },
                        { "PUD", new ParameterNumber(98, 52) },
                        { "PUT", new ParameterNumber(98, 53) },
                        { "PMID", new ParameterNumber(98, 61) },
                        { "PMVer", new ParameterNumber(98, 62) },
                        { "PMCodeTableVer", new ParameterNumber(98, 63) },
                        { "NumRectifiers", new ParameterNumber(98, 66) },
                        { "RectifierID", new ParameterNumber(98, 67) },
                        { "CodeTableVer", new ParameterNumber(98, 68) },
                        { "RectifierVer", new ParameterNumber(98, 69) },
                        { "ParallelIfVer", new ParameterNumber(98, 70) },
                    };
                    break;
                case 1:
                    diagnosticsData = new Dictionary<String, ParameterNumber>
                    {
                        { "RD", new ParameterNumber(98, 50) },
                        { "RT", new ParameterNumber(98, 51) },
                        { "PUD", new ParameterNumber(98, 52) },
                        { "PUT", new ParameterNumber(98, 53) },
                        { "PMID", new ParameterNumber(98, 61) },
                        { "PMVer", new ParameterNumber(98, 62) },
                        { "PMCodeTableVer", new ParameterNumber(98, 63) },
                        { "NumRectifiers", new ParameterNumber(98, 66) },
                        { "RectifierID", new ParameterNumber(98, 67) },
                        { "PBID", new ParameterNumber(97, 28) },
                        { "RatingVer", new ParameterNumber(97, 39) },
                        { "PwrTblVer", new ParameterNumber(97, 40) },
                        { "BlVer", new ParameterNumber(97, 46) }
                    };
                    break;
                case 3:
                    diagnosticsData = new Dictionary<String, ParameterNumber>
                    {
                        { "PMID", new ParameterNumber(97, 28) },
                        { "PMVer", new ParameterNumber(98, 62) },
                        { "PMCodeTableVer", new ParameterNumber(97, 39) },
                        { "PBID", new ParameterNumber(97, 28) }
                    };
                    break;
            }

            // Any family other than 0, 1 or 3 gets no diagnostics, and the parameter file is left
            // unchanged.
            if (diagnosticsData == null)
            {
                return;
            }

            Logger.Debug("Collecting diagnostics data ({0} items)", diagnosticsData.Count);
            var dataCollected = new StringBuilder();
            // The text always starts with a UTC round-trip ("O") timestamp, even if no parameter
            // value is read successfully.
            dataCollected.Append("Timestamp=").Append(DateTime.UtcNow.ToString("O")).Append(",");

            var count = 0;
            // paramsToGo counts down to zero so the last, partly filled batch is still sent. For
            // the 13 entries of family 1 this gives a request of 10, then one of 3. Family 0 gives
            // 10, then 2, and family 3 gives one request of 4.
            var paramsToGo = diagnosticsData.Count;
            var paramsToAskFor = new List<ParameterNumber>(MaxParamsPerRequest);
            // A second enumerator over the same dictionary walks in step with the returned values
            // to recover each key. This relies on GetValues returning one value per requested
            // number, in request order, and on the dictionary not changing during the loop.
            var keysEnumerator = diagnosticsData.GetEnumerator();
            foreach (var kv in diagnosticsData)
            {
                paramsToAskFor.Add(kv.Value);
                count++;
                paramsToGo--;
                if (count == MaxParamsPerRequest || paramsToGo == 0)
                {
                    foreach (var val in args.Connection.GetValues(paramsToAskFor))
                    {
                        // The key enumerator advances for every returned value, including failed
                        // ones, so later keys stay matched to their values.
                        keysEnumerator.MoveNext();
                        if (val.StatusOk)
                        {
                            // Values with a bad status are left out entirely rather than written
                            // as empty entries.
                            dataCollected.AppendFormat("{0}={1},", keysEnumerator.Current.Key, val);
                        }
                    }

                    // Reset counter
                    count = 0;
                    // The list is cleared only after GetValues has returned, so the next batch
                    // starts empty.
                    paramsToAskFor.Clear();
                }
            }

            // Save data in parameter file
            args.ParameterFile.SetProperty(new PropertyItem("DiagnosticData", dataCollected.ToString().TrimEnd(','), true, true));
        }
    }
}
