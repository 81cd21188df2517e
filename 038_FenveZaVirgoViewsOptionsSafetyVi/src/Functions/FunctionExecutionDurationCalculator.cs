/*
 * Estimates the worst-case execution time of a safety module's configured logic by adding up
 * per-item timings looked up in the module's safetytimingdata.json resource. GetWorstCaseExecution
 * first loads the housekeeping table and looks up one entry keyed by the active encoder layout. It
 * then loads the functions table and adds the timings for the active functions, boundary inputs
 * and boundary outputs, each looked up by type. Both tables are held in instance properties, so
 * the resource is read again only while a table is still null. A missing resource, table or key
 * adds zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenveZa.DeviceSupport;
using FenveZa.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
using Newtonsoft.Json;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Functions
{
    internal class FunctionExecutionDurationCalculator
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fixed one-millisecond bound shared as a static field; the methods of this class produce
        /// a duration but do not compare it with this value.
        /// </summary>
        public static readonly TimeSpan ExecutionDurationLimit = TimeSpan.FromMilliseconds(1);

        /// <summary>
        /// Option whose resources hold the timing data; it is set once in the constructor and
        /// passed to the resource provider on every read.
        /// </summary>
        private IOption _safetyModule;

        /// <summary>
        /// Per instance, so the timing data is read once for this calculator's module; a failed read
        /// leaves it null and the read is tried again on the next call.
        /// </summary>
        private IDictionary<string, OperationTimeData> HousekeepingMetadata { get; set; }

        /// <summary>
        /// Timing entries keyed by function, input or output type, taken from the Functions section
        /// of the same resource; it is loaded separately from HousekeepingMetadata, so each section
        /// is retried on its own while it stays null.
        /// </summary>
        private IDictionary<string, OperationTimeData> FunctionMetaData { get; set; }

        public FunctionExecutionDurationCalculator(IOption safetyOption)
        {
            _safetyModule = safetyOption;
        }

        /// <summary>
        /// Returns zero instead of a partial sum when either the housekeeping time or the combined
        /// function time is zero, so zero means no estimate could be formed; for example 300 µs of
        /// housekeeping with no matching function entries gives zero, not 300 µs. Each Ensure call
        /// sits directly before the lookups that need its table.
        /// </summary>
        public TimeSpan GetWorstCaseExecution(IEnumerable<EncoderChannelViewModel> encoders, IEnumerable<FunctionBase> msfs, IEnumerable<BoundaryInput> inputs, IEnumerable<BoundaryOutput> outputs)
        {
            EnsureHousekeepingMetadataIsPopulated();

            TimeSpan housekeeping = GetWorstCaseHousekeeping(encoders);

            // On the first call this reads and parses the resource a second time, because the
            // housekeeping load keeps only its own section of the parsed data.
            EnsureFunctionMetadataIsPopulated();

            TimeSpan functions = GetWorstCaseExecution(msfs);
            TimeSpan inputFunctions = GetWorstCaseExecution(inputs);
            TimeSpan outputFunctions = GetWorstCaseExecution(outputs);

            if(housekeeping == TimeSpan.Zero || ((functions + inputFunctions + outputFunctions) == TimeSpan.Zero))
            {
                return TimeSpan.Zero;
            }
            
            return housekeeping + functions + inputFunctions + outputFunctions;
        }

        private void EnsureHousekeepingMetadataIsPopulated()
        {
            if(HousekeepingMetadata == null)
            {
                var data = ReadMetaData();

                HousekeepingMetadata = data?.HouseKeeping;
            }
        }

        private TimeSpan GetWorstCaseHousekeeping(IEnumerable<EncoderChannelViewModel> encoders)
        {
            var hkMetadata = GetMetadataForHousekeeping(encoders);

            return hkMetadata?.WorstCaseExecution ?? TimeSpan.Zero;
        }

        /// <summary>
        /// Builds the lookup key from channels that have a source selected and an encoder type
        /// other than None, in enumeration order; with no such channels, or null encoders, the key
        /// stays string.Empty and a match depends on the timing data having that key.
        /// </summary>
        private OperationTimeData GetMetadataForHousekeeping(IEnumerable<EncoderChannelViewModel> encoders)
        {
            string encoderDescription = string.Empty;
            List<EncoderChannelViewModel> activeEncoders = encoders != null
                                                               ? encoders
                                                                     .Where(channel => channel.IsSourceSelected)
                                                                     .Where(channel => channel.EncoderType != SafetyViews.Parameters.Values.EncoderType.None)
                                                                     .ToList()
                                                               : null;

            string ChannelEncoderDescriptor(EncoderChannelViewModel ch, int index)
            {
                // The index counts only active channels, so a drive encoder followed by a
                // non-drive one gives "P1:<type>, S2:<type>" even if an inactive channel sat
                // between them; the type part is the enum member's name.
                return $"{(ch.IsDriveEncoder ? "P" : "S")}{index + 1}:{ch.EncoderType}";
            }

            if (activeEncoders != null && activeEncoders.Any())
            {
                encoderDescription = string.Join(", ", activeEncoders.Select(ChannelEncoderDescriptor));
            }

            OperationTimeData data = null;

            // A null table, left by a failed read, leaves data null, and GetWorstCaseHousekeeping
            // turns that into zero.
            HousekeepingMetadata?.TryGetValue(encoderDescription, out data);

            return data;
        }

        private void EnsureFunctionMetadataIsPopulated()
        {
            if(FunctionMetaData == null)
            {
                var data = ReadMetaData();

                FunctionMetaData = data?.Functions;
            }
        }

        private TimeSpan GetWorstCaseExecution(IEnumerable<FunctionBase> msfs)
        {
            if(msfs == null)
            {
                return TimeSpan.Zero;
            }

            // Every function counts whether used or not, and several functions of one type each
            // add their own time; Select binds to the single-FunctionBase overload below.
            return msfs.Select(GetWorstCaseExecution).Sum();
        }

        private TimeSpan GetWorstCaseExecution(FunctionBase msf)
        {
            var meta = GetMetadataForFunction(msf);

            // Unused functions take the deactivated worst case instead of being skipped; a missing
            // entry gives zero in either case.
            var execution = msf.IsUsed ? meta?.WorstCaseExecution : meta?.DeactivatedWorstCaseExecution;

            return execution ?? TimeSpan.Zero;
        }

        private OperationTimeData GetMetadataForFunction(FunctionBase msf)
        {
            OperationTimeData data = null;

            FunctionMetaData?.TryGetValue(msf.Type, out data);

            return data;
        }

        /// <summary>
        /// Inputs whose output parameter has no selected input parameters add nothing. SHIS inputs
        /// add their timing once per instance, and every other type is added only for its first
        /// counted occurrence, so three inputs of one non-SHIS type cost one entry's time. Inputs
        /// use WorstCaseExecution only, with no deactivated variant.
        /// </summary>
        private TimeSpan GetWorstCaseExecution(IEnumerable<BoundaryInput> inputs)
        {
            var worstCaseExecution = TimeSpan.Zero;
            var switchedInputFunctionTypesAccountedFor = new List<string>();

            foreach (var input in inputs)
            {
                //If the Pref is not used, then the subsequent Fref was not used as well, and hence it can be skipped
                if(input.OutputParameter.SelectedInputParameters.Count <= 0)
                {
                    continue;
                }

                if(input.Type == "SHIS")
                {
                    //Speed uncertainty is instance code dependant
                    worstCaseExecution += GetWorstCaseExecution(input);
                }
                else if(switchedInputFunctionTypesAccountedFor.Contains(input.Type))
                {
                    //Each fref only called once on Dx5
                    continue;
                }
                else
                {
                    switchedInputFunctionTypesAccountedFor.Add(input.Type);
                    worstCaseExecution += GetWorstCaseExecution(input);
                }
            }

            return worstCaseExecution;
        }

        private TimeSpan GetWorstCaseExecution(BoundaryInput input)
        {
            var meta = GetMetadataForFunction(input);

            return meta?.WorstCaseExecution ?? TimeSpan.Zero;
        }

        private OperationTimeData GetMetadataForFunction(BoundaryInput input)
        {
            OperationTimeData data = null;

            FunctionMetaData?.TryGetValue(input.Type, out data);

            return data;
        }

        /// <summary>
        /// Outputs with null SafetyConnections are skipped; each remaining type is counted once
        /// however many outputs share it, and only WorstCaseExecution is used.
        /// </summary>
        private TimeSpan GetWorstCaseExecution(IEnumerable<BoundaryOutput> outputs)
        {
            var worstCaseExecution = TimeSpan.Zero;
            var switchedFunctionTypesAccountedFor = new List<string>();

            foreach (var output in outputs)
            {
                if (output.InputParameter.SafetyConnections == null)
                {
                    continue;
                }

                if(switchedFunctionTypesAccountedFor.Contains(output.Type))
                {
                    //Each fref only called once on Dx5
                    continue;
                }

                switchedFunctionTypesAccountedFor.Add(output.Type);
                worstCaseExecution += GetWorstCaseExecution(output);
            }

            return worstCaseExecution;
        }

        private TimeSpan GetWorstCaseExecution(BoundaryOutput output)
        {
            var meta = GetMetadataForFunction(output);

            return meta?.WorstCaseExecution ?? TimeSpan.Zero;
        }

        private OperationTimeData GetMetadataForFunction(BoundaryOutput output)
        {
            OperationTimeData data = null;

            FunctionMetaData?.TryGetValue(output.Type, out data);

            return data;
        }

        /// <summary>
        /// Any exception while opening or reading the resource is logged as a warning and gives a
        /// null result; otherwise Json.NET parses the whole text into a DataRoot.
        /// </summary>
        private DataRoot ReadMetaData()
        {
            string content = null;

            try
            {
                using (Stream stream = DeviceSupportProvider.ResourceProvider.GetResource(_safetyModule, "safetytimingdata.json"))
                using (var reader = new StreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Could not read file safetytimingdata.json - " + ex.Message);
            }

            if (content == null)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<DataRoot>(content);
        }

        /// <summary>
        /// Shape of the JSON root: a HouseKeeping object keyed by encoder description and a
        /// Functions object keyed by type name.
        /// </summary>
        private class DataRoot
        {
            public IDictionary<string, OperationTimeData> HouseKeeping { get; set; }

            public IDictionary<string, OperationTimeData> Functions { get; set; }
        }

        /// <summary>
        /// One timing record; MeanExecution is read from the data, but only the two worst-case
        /// values feed the calculation.
        /// </summary>
        private class OperationTimeData
        {
            public TimeSpan MeanExecution { get; set; }

            public TimeSpan WorstCaseExecution { get; set; }

            public TimeSpan DeactivatedWorstCaseExecution { get; set; }
        }
    }
}
