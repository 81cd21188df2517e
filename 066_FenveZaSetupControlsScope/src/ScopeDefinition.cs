/*
 * Holds an editable scope setup and converts it to and from the ScopeData form. The setup covers
 * analog, digital and math channel collections, plot and recording settings, start and stop
 * triggers, a note and a style. ToScopeData copies each channel by slot, menu and parameter
 * number, along with its display settings and trace arrays, and stores the recorder rate as a
 * multiple of 250 µs. FromScopeData rebuilds everything against a given IDevice: stored references
 * are resolved back to live parameters, channels without a visible parameter are dropped, and each
 * collection is padded with disabled placeholders. Analog and digital channels must be loaded
 * before math channels and triggers, because math sources and trigger sources are found by their
 * 1-based position in Channels. Most property setters call OnPropertyChanged, and a few clamp or
 * ignore out-of-range values.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using FenveZa.Common;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Scope;
using FenveZa.Slots;

namespace FenveZa.Setup.Controls.Scope
{
    public class ScopeDefinition : ViewModels.PropertyChangedBase
    {
        /// <summary>
        /// Member values are the sample period in multiples of 250 µs, e.g. Rate5ms = 20 because 20
        /// × 250 µs = 5 ms. Rate250us is the exception at 0 rather than 1, which is why
        /// RecorderRateInMultiplesOf250us and LoadRecorderRate treat it separately. These values
        /// differ from RecorderRateIndex, which counts 0 to 10 through the same members in
        /// declaration order.
        /// </summary>
        public enum ScopeRecorderRate
        {
            Rate250us = 0,
            Rate500us = 2,
            Rate1ms = 4,
            Rate2ms = 8,
            Rate4ms = 16,
            Rate5ms = 20,
            Rate10ms = 40,
            Rate20ms = 80,
            Rate30ms = 120,
            Rate40ms = 160,
            Rate50ms = 200
        }

        /// <summary>
        /// Capacity passed to the analog and digital collections; the math collection is built with
        /// 2.
        /// </summary>
        private const int NumberOfChannels = 8;
        /// <summary>
        /// Upper bound applied by the NumberOfDataPoints setter.
        /// </summary>
        internal const int NumDataPointsCap = 1000000;

        public Tools.IToolInfo ParentToolInfo { get; set; }
        public ChannelCollection DigitalChannels { get; set; } = new ChannelCollection(NumberOfChannels);
        public ChannelCollection AnalogChannels { get; set; } = new ChannelCollection(NumberOfChannels);
        public ChannelCollection MathChannels { get; set; } = new ChannelCollection(2);

        /// <summary>
        /// Order is analog, then digital, then math. ChannelForIndex and DetermineChannelIndex
        /// count 1-based positions in this sequence, so with 8 analog channels the first digital
        /// channel is position 9.
        /// </summary>
        public IEnumerable<ChannelViewModel> Channels =>
            AnalogChannels.Concat(DigitalChannels).Concat(MathChannels);

        private decimal _plotWidthSecs = 1.0M;
        public decimal PlotWidthSecs
        {
            get => _plotWidthSecs;
            set
            {
                if (value == _plotWidthSecs) return;
                // Values outside the range from 0.001 up to but not including 100 seconds are
                // ignored: the old width stays and no notification is raised, so 100.0 itself is
                // rejected. LoadMiscData goes through this setter, so a stored out-of-range width
                // leaves the current one in place.
                if (value >= 0.001M && value < 100.0M)
                {
                    _plotWidthSecs = value;
                    OnPropertyChanged("PlotWidthSecs");
                }
            }
        }

        private bool _fillPlots;

        private int _numberOfDataPoints = 100000;
        public int NumberOfDataPoints
        {
            get => _numberOfDataPoints;
            set
            {
                if (value == _numberOfDataPoints) return;
                // The equality test runs before clamping, so any value above the cap is stored as
                // 1,000,000 (e.g. 1,500,000 becomes 1,000,000). It still raises a notification
                // even when the stored value was already the cap. Values at or below the cap are
                // stored as given.
                if (value > NumDataPointsCap)
                {
                    value = NumDataPointsCap;
                }
                _numberOfDataPoints = value;
                OnPropertyChanged("NumberOfDataPoints");
            }
        }

        private bool _autoRearmTriggers = true;

        public bool AutoRearmTriggers
        {
            get => _autoRearmTriggers;
            set
            {
                if (value == _autoRearmTriggers) return;
                _autoRearmTriggers = value;
                OnPropertyChanged("AutoRearmTriggers");
            }
        }

        public bool HideTuningPanel;

        /// <summary>
        /// Backing field for RecorderRateIndex, not for a ScopeRecorderRate value; the default 2
        /// maps to Rate1ms.
        /// </summary>
        private int _recorderRateValue = 2;

        public int RecorderRateIndex
        {
            get => _recorderRateValue;
            set
            {
                // Clamped to 0 through 12 and notified on every assignment, even when unchanged.
                // Only 0 to 10 have cases in the RecorderRate getter; 11 and 12 fall through to
                // its Rate1ms default.
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 12)
                {
                    value = 12;
                }
                _recorderRateValue = value;
                OnPropertyChanged("RecorderRateIndex");
            }
        }

        /// <summary>
        /// Converts the current index to the sample period in units of 250 µs by way of
        /// RecorderRate; e.g. index 6 gives Rate10ms, then 40. SaveMiscData stores this value, so
        /// it has to stay the inverse of the parse in LoadRecorderRate.
        /// </summary>
        public int RecorderRateInMultiplesOf250us
        {
            get
            {
                // This initial 4 is not returned, since the RecorderRate getter yields only
                // members that each have a case below.
                var result = 4;

                switch (RecorderRate)
                {
                    case ScopeRecorderRate.Rate250us:
                        result = 1;
                        break;
                    case ScopeRecorderRate.Rate500us:
                        result = 2;
                        break;
                    case ScopeRecorderRate.Rate1ms:
                        result = 4;
                        break;
                    case ScopeRecorderRate.Rate2ms:
                        result = 8;
                        break;
                    case ScopeRecorderRate.Rate4ms:
                        result = 16;
                        break;
                    case ScopeRecorderRate.Rate5ms:
                        result = 20;
                        break;
                    case ScopeRecorderRate.Rate10ms:
                        result = 40;
                        break;
                    case ScopeRecorderRate.Rate20ms:
                        result = 80;
                        break;
                    case ScopeRecorderRate.Rate30ms:
                        result = 120;
                        break;
                    case ScopeRecorderRate.Rate40ms:
                        result = 160;
                        break;
                    case ScopeRecorderRate.Rate50ms:
                        result = 200;
                        break;
                }
                return result;
            }
        }

        public ScopeRecorderRate RecorderRate
        {
            get
            {
                var result = ScopeRecorderRate.Rate1ms;
                // Maps the position held in RecorderRateIndex to a member; any index without a
                // case keeps the Rate1ms set above.
                switch (RecorderRateIndex)
                {
                    case 0:
                        result = ScopeRecorderRate.Rate250us;
                        break;
                    case 1:
                        result = ScopeRecorderRate.Rate500us;
                        break;
                    case 2:
                        result = ScopeRecorderRate.Rate1ms;
                        break;
                    case 3:
                        result = ScopeRecorderRate.Rate2ms;
                        break;
                    case 4:
                        result = ScopeRecorderRate.Rate4ms;
                        break;
                    case 5:
                        result = ScopeRecorderRate.Rate5ms;
                        break;
                    case 6:
                        result = ScopeRecorderRate.Rate10ms;
                        break;
                    case 7:
                        result = ScopeRecorderRate.Rate20ms;
                        break;
                    case 8:
                        result = ScopeRecorderRate.Rate30ms;
                        break;
                    case 9:
                        result = ScopeRecorderRate.Rate40ms;
                        break;
                    case 10:
                        result = ScopeRecorderRate.Rate50ms;
                        break;
                }
                return result;
            }
            // Writing through RecorderRateIndex raises that property's notification as well. A
            // value that is not a declared member matches no case, leaves the index as it was, and
            // still raises RecorderRate.
            set
            {
                switch (value)
                {
                    case ScopeRecorderRate.Rate250us:
                        RecorderRateIndex = 0;
                        break;
                    case ScopeRecorderRate.Rate500us:
                        RecorderRateIndex = 1;
                        break;
                    case ScopeRecorderRate.Rate1ms:
                        RecorderRateIndex = 2;
                        break;
                    case ScopeRecorderRate.Rate2ms:
                        RecorderRateIndex = 3;
                        break;
                    case ScopeRecorderRate.Rate4ms:
                        RecorderRateIndex = 4;
                        break;
                    case ScopeRecorderRate.Rate5ms:
                        RecorderRateIndex = 5;
                        break;
                    case ScopeRecorderRate.Rate10ms:
                        RecorderRateIndex = 6;
                        break;
                    case ScopeRecorderRate.Rate20ms:
                        RecorderRateIndex = 7;
                        break;
                    case ScopeRecorderRate.Rate30ms:
                        RecorderRateIndex = 8;
                        break;
                    case ScopeRecorderRate.Rate40ms:
                        RecorderRateIndex = 9;
                        break;
                    case ScopeRecorderRate.Rate50ms:
                        RecorderRateIndex = 10;
                        break;
                }
                OnPropertyChanged("RecorderRate");
            }
        }

        private bool _showYAxisLabel = true;

        public bool ShowYAxisLabel
        {
            get => _showYAxisLabel;
            set
            {
                if (value == _showYAxisLabel) return;
                _showYAxisLabel = value;
                OnPropertyChanged("ShowYAxisLabel");
            }
        }

        private int _selectedCompressionType;
        public int SelectedCompressionType
        {
            get => _selectedCompressionType;
            set
            {
                if (value == _selectedCompressionType)
                {
                    return;
                }
                _selectedCompressionType = value;
                OnPropertyChanged("SelectedCompressionType");
            }
        }

        private StartTrigger _startTrigger = new StartTrigger();
        public StartTrigger StartTrigger
        {
            get => _startTrigger;
            set
            {
                // Compared with object.Equals, so whether an equal-looking new instance skips
                // notification depends on StartTrigger's Equals. Loading a definition sets
                // properties on the existing object instead of replacing it, so this setter is not
                // used then.
                if (object.Equals(value, _startTrigger)) return;
                _startTrigger = value;
                OnPropertyChanged("StartTrigger");
            }
        }

        private StopTrigger _stopTrigger = new StopTrigger();
        public StopTrigger StopTrigger
        {
            get => _stopTrigger;
            set
            {
                if (object.Equals(value, _stopTrigger)) return;
                _stopTrigger = value;
                OnPropertyChanged("StopTrigger");
            }
        }

        private string _note = string.Empty;

        /// <summary>
        /// Replacing the list raises no notification. FromScopeData assigns a new list, so anything
        /// holding the earlier list does not see loaded times.
        /// </summary>
        private List<double> _startTriggerTimes = new List<double>();
        public List<double> StartTriggerTimes
        {
            get => _startTriggerTimes;
            set => _startTriggerTimes = value;
        }

        private List<double> _stopTriggerTimes = new List<double>();
        public List<double> StopTriggerTimes
        {
            get => _stopTriggerTimes;
            set => _stopTriggerTimes = value;
        }

        private ScopeStyle _scopeScopeStyle;
        public bool DataRecording;

        public string Note
        {
            get => _note;
            set
            {
                if (value == _note)
                {
                    return;
                }
                _note = value;
                OnPropertyChanged("Note");
            }
        }

        public ScopeStyle ScopeStyle
        {
            get => _scopeScopeStyle;
            set
            {
                // Notifies on every assignment, with no equality check; the value is saved and
                // loaded as an int cast.
                _scopeScopeStyle = value;
                OnPropertyChanged("ScopeStyle");
            }
        }

        /// <summary>
        /// Builds a new ScopeData from the current state, writing channel lists in analog, digital,
        /// math order. Trace arrays are copied into new arrays, and trigger time values are
        /// appended, so the result does not share those arrays or lists with this object.
        /// </summary>
        public ScopeData ToScopeData()
        {
            var data = new ScopeData();
            SaveChannels(AnalogChannels, data.AnalogChannels);
            SaveChannels(DigitalChannels, data.DigitalChannels);
            SaveChannels(MathChannels, data.MathChannels);
            // Triggers are stored as plain values, including the selected channel index but not
            // the resolved series id. LoadStartTrigger and LoadStopTrigger resolve that id again
            // from the index on load.
            data.SetStartTrigger(StartTrigger.TriggerMode,
                                 StartTrigger.StartOnSeriesValue,
                                 StartTrigger.StartOnSeriesRisingToValue,
                                 StartTrigger.StartDateTime,
                                 StartTrigger.SelectedChannelIndex);
            data.SetStopTrigger(StopTrigger.TriggerMode,
                                StopTrigger.StopOnSeriesValue,
                                StopTrigger.StopOnSeriesRisingToValue,
                                StopTrigger.StopAfterDuration,
                                StopTrigger.SelectedChannelIndex);
            SaveMiscData(data);
            data.StartTriggerTimes.AddRange(StartTriggerTimes);
            data.StopTriggerTimes.AddRange(StopTriggerTimes);

            return data;
        }

        /// <summary>
        /// Rebuilds this definition from scopeData, resolving every stored parameter reference
        /// against device. Order matters: analog and digital first, math next, then triggers,
        /// because math source indexes and trigger channels are found by position in the freshly
        /// loaded Channels.
        /// </summary>
        public void FromScopeData(IDevice device, ScopeData scopeData)
        {
            LoadChannels<ChannelViewModel>(device, scopeData.AnalogChannels, AnalogChannels);
            LoadChannels<ChannelViewModel>(device, scopeData.DigitalChannels, DigitalChannels);
            LoadChannels<MathChannelViewModel>(device, scopeData.MathChannels, MathChannels);
            LoadTriggers(scopeData);
            LoadMiscData(scopeData);
            // Fresh lists are assigned rather than appended to, so times from the previous
            // definition are discarded.
            StartTriggerTimes = new List<double>();
            StartTriggerTimes.AddRange(scopeData.StartTriggerTimes);
            StopTriggerTimes = new List<double>();
            StopTriggerTimes.AddRange(scopeData.StopTriggerTimes);
        }

        /// <summary>
        /// Appends one Channel per view model, in sourceCollection order. destinationCollection is
        /// not cleared first, so a non-empty list gets the new entries after its existing ones.
        /// </summary>
        public void SaveChannels(ChannelCollection sourceCollection,
                                 List<Channel> destinationCollection)
        {
            foreach (var item in sourceCollection)
            {
                var channel = new Channel();

                // Only ParameterChannelItem items carry a parameter reference; for other items
                // only the display settings and trace data below are written.
                if (item.Item is ParameterChannelItem parameterChannelItem)
                {
                    // Slot 0 is written when the parameter or any link to its device is missing;
                    // GetParameter reads a slot of 0 or less as the main device.
                    var slot = 0;
                    if (parameterChannelItem.Parameter != null &&
                        parameterChannelItem.Parameter.ParentMenu != null &&
                        parameterChannelItem.Parameter.ParentMenu.ParentDevice != null)
                    {
                        slot = parameterChannelItem.Parameter.ParentMenu.ParentDevice.SlotNumber;
                    }
                    channel.Slot = slot;
                    // With no left parameter, Menu, Parameter and Bit keep the values a new
                    // Channel starts with.
                    if (parameterChannelItem.Parameter != null)
                    {
                        channel.Menu = parameterChannelItem.Parameter.MenuNumber;
                        channel.Parameter = parameterChannelItem.Parameter.Number;
                        channel.Bit = parameterChannelItem.Bit;
                    }

                    // The right-hand fields are written only when a right parameter exists;
                    // otherwise they keep the values of a new Channel.
                    if (parameterChannelItem.ParameterRight != null)
                    {
                        slot = 0;
                        if (parameterChannelItem.ParameterRight.ParentMenu != null &&
                            parameterChannelItem.ParameterRight.ParentMenu.ParentDevice != null)
                        {
                            slot = parameterChannelItem.ParameterRight.ParentMenu.ParentDevice.SlotNumber;
                        }
                        channel.SlotR = slot;
                        channel.MenuR = parameterChannelItem.ParameterRight.MenuNumber;
                        channel.ParameterR = parameterChannelItem.ParameterRight.Number;
                        channel.BitR = parameterChannelItem.BitR;
                    }

                    channel.Operator = parameterChannelItem.SeriesOperator;
                }

                channel.Enabled = item.Enabled;
                channel.ViewIndex = item.ViewIndex;
                channel.Offset = item.Offset;
                channel.ScalingFactor = item.ScalingFactor;
                channel.Color = item.ViewColor;
                channel.Autoscale = item.Autoscale;
                channel.Fill = item.Fill;
                channel.YAxisMax = item.YAxisMax;
                channel.YAxisMin = item.YAxisMin;
                channel.LineThickness = item.PlotLineThickness;

                // Trace arrays are copied into new arrays only when both exist and have equal
                // length. Otherwise an empty ScopeTraceData is saved.
                channel.TraceData = new ScopeTraceData();
                if (item.TraceData != null)
                {
                    if (item.TraceData.Xs != null && item.TraceData.Ys != null && item.TraceData.Xs.Length == item.TraceData.Ys.Length)
                    {
                        channel.TraceData.Xs = new double[item.TraceData.Xs.Length];
                        channel.TraceData.Ys = new double[item.TraceData.Ys.Length];
                        Array.Copy(item.TraceData.Xs, channel.TraceData.Xs, item.TraceData.Xs.Length);
                        Array.Copy(item.TraceData.Ys, channel.TraceData.Ys, item.TraceData.Ys.Length);
                    }
                }

                destinationCollection.Add(channel);
            }
        }

        /// <summary>
        /// Returns a RecorderRateIndex, not a ScopeRecorderRate value, chosen from the connection
        /// protocol. For example, RTU at 57600 baud gives 9 (40 ms), RTU at 115200 or more gives 8
        /// (30 ms), Ethernet gives 10 and USB gives 6.
        /// </summary>
        public int DetermineRecommendedRecordingRate()
        {
            if (ParentToolInfo != null)
            {
                var setting = ParentToolInfo.WorkspaceDrive.ConnectionSettings;
                if (setting != null)
                {
                    switch (setting.Protocol)
                    {
                        case Protocol.RTU:
                            if (setting.BaudRate < 115200)
                                return 9; // 40ms
                            else
                                return 8; // 30ms
                        case Protocol.Ethernet:
                            return 10; // 50ms
                        case Protocol.USB:
                            return 6; // 10ms
                    }
                }
            }
            // Reached with no tool info, no connection settings or any other protocol. Index 0 is
            // the fastest rate, so SetRecommendedRecordingRate leaves the index alone in these
            // cases.
            return 0; // 250us
        }

        /// <summary>
        /// Resolves a parameter by menu and number. A slot of 0 or less uses the main device;
        /// otherwise the first entry of device.Slots whose Device has that SlotNumber is used.
        /// Returns null for a null device, null Slots or no matching slot; a missing menu or
        /// parameter gives whatever device.Parameter returns.
        /// </summary>
        private IParameter GetParameter(IDevice device, int slot, int menu, int parameterNumber)
        {
            IParameter result = null;
            if (device != null)
            {
                if (slot <= 0)
                {
                    result = device.Parameter(menu, parameterNumber);
                }
                else if (device.Slots != null)
                {
                    foreach (var currentSlot in device.Slots)
                    {
                        if (currentSlot.Device != null && currentSlot.Device.SlotNumber == slot)
                        {
                            result = currentSlot.Device.Parameter(menu, parameterNumber);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies stored channel settings to the existing channels of targetCollection without
        /// recreating them. Every channel is cleared first, so channels left over when scopeData
        /// runs out stay cleared.
        /// </summary>
        public void LoadChannelData(List<Channel> scopeData, ChannelCollection targetCollection)
        {
            foreach (var channel in targetCollection)
            {
                channel.Clear();
            }

            var iterationValue = default(int);
            // Channels and stored entries are walked together; iterationValue is the next unused
            // entry in scopeData.
            foreach (var channel in targetCollection)
            {
                if (iterationValue >= scopeData.Count)
                {
                    return;
                }

                // A channel without a Device applies nothing but still consumes one entry through
                // the increment at the end of the loop.
                if (channel.Device != null)
                {
                    // Entries that fail ValidateChannel are skipped, not applied. With entries [A
                    // invalid, B valid, C valid] and two channels, the first channel gets B and
                    // the second gets C.
                    while (!ValidateChannel(channel.Device, scopeData[iterationValue]) &&
                           iterationValue < scopeData.Count)
                    {
                        iterationValue += 1;
                        if (iterationValue >= scopeData.Count)
                        {
                            break;
                        }
                    }
                    if (iterationValue >= scopeData.Count)
                    {
                        return;
                    }

                    var data = scopeData[iterationValue];
                    // When the right-hand menu and parameter are both other than -1, the channel's
                    // item is replaced with a new two-parameter ParameterChannelItem. Otherwise
                    // only the left parameter and the bits are written into the current item, and
                    // only when it is already a ParameterChannelItem.
                    if (data.MenuR != -1 && data.ParameterR != -1)
                    {
                        var parameter = GetParameter(channel.Device, data.Slot, data.Menu, data.Parameter);
                        var parameterRight = GetParameter(channel.Device, data.SlotR, data.MenuR, data.ParameterR);
                        channel.Item = new ParameterChannelItem(channel.Device,
                                                                parameter, data.Bit, 
                                                                parameterRight, data.BitR, data.Operator);
                    }
                    else
                    {
                        var parameter = GetParameter(channel.Device, data.Slot, data.Menu, data.Parameter);
                        if (channel.Item is ParameterChannelItem parameterChannelItem)
                        {
                            parameterChannelItem.Parameter = parameter;
                            parameterChannelItem.Bit = data.Bit;
                            parameterChannelItem.BitR = data.BitR;
                        }
                    }
                    channel.Enabled = data.Enabled;
                    channel.ViewIndex = data.ViewIndex;
                    channel.Autoscale = data.Autoscale;
                    channel.PlotLineThickness = data.LineThickness;
                    channel.Offset = data.Offset;
                    channel.ScalingFactor = data.ScalingFactor;
                    channel.YAxisMax = data.YAxisMax;
                    channel.YAxisMin = data.YAxisMin;
                    channel.Fill = data.Fill;
                }
                iterationValue += 1;
            }
        }

        /// <summary>
        /// Moves to the recommended index only when the current one is lower, that is, faster. Over
        /// USB (recommended 6), index 2 becomes 6 while index 8 stays, so a rate already slower
        /// than recommended is kept.
        /// </summary>
        public void SetRecommendedRecordingRate()
        {
            var recommendedRecordingRate = DetermineRecommendedRecordingRate();
            if (RecorderRateIndex < recommendedRecordingRate)
            {
                RecorderRateIndex = recommendedRecordingRate;
            }
        }

        /// <summary>
        /// Writes the scalar settings. The recorder rate goes out as a multiple of 250 µs (1 ms is
        /// written as 4), not as the index, and the style as its integer value.
        /// </summary>
        private void SaveMiscData(ScopeData data)
        {
            data.PlotWidthSecs = PlotWidthSecs;
            data.NumberOfDataPoints = NumberOfDataPoints;
            data.AutoRearmTriggers = AutoRearmTriggers;
            data.RecorderRateValue = RecorderRateInMultiplesOf250us;
            data.ShowYAxisLabel = ShowYAxisLabel;
            data.CompressionType = SelectedCompressionType;
            data.Note = Note;
            data.ScopeStyle = (int)ScopeStyle;
        }

        /// <summary>
        /// Replaces destinationCollection with channels built from sourceCollection and resolved
        /// against device. T selects ChannelViewModel or MathChannelViewModel, and for any other T
        /// no channel is created. Each channel is numbered by the collection count when it is
        /// built, so kept channels get contiguous numbers even when others are dropped.
        /// </summary>
        public void LoadChannels<T>(IDevice device, List<Channel> sourceCollection, ChannelCollection destinationCollection)
        {
            destinationCollection.Clear();
            foreach (var sourceChannel in sourceCollection)
            {
                ChannelViewModel channel = null;
                IParameter parameter = null;
                // A disabled entry with menu 0 and parameter 0 marks an empty slot and is not
                // looked up. Its parameter stays null, so ValidateChannel drops it and the padding
                // at the end takes its place. Any other entry is looked up, and a failed lookup
                // also gives null.
                if (sourceChannel.Menu == 0 && sourceChannel.Parameter == 0 &&
                    !sourceChannel.Enabled)
                {
                    parameter = null;
                }
                else
                {
                    parameter = GetParameter(device, sourceChannel.Slot, sourceChannel.Menu, sourceChannel.Parameter);
                }
                IParameter parameterRight = null;
                // Same rule for the right-hand reference, checked independently of the left.
                if (sourceChannel.MenuR == 0 && sourceChannel.ParameterR == 0 &&
                    !sourceChannel.Enabled)
                {
                    parameterRight = null;
                }
                else
                {
                    parameterRight = GetParameter(device, sourceChannel.SlotR, sourceChannel.MenuR, sourceChannel.ParameterR);
                }

                if (typeof(T) == typeof(ChannelViewModel))
                {
                    channel = new ChannelViewModel(destinationCollection.Count,
                                                   device,
                                                   parameter, sourceChannel.Bit,
                                                   parameterRight, sourceChannel.BitR,
                                                   sourceChannel.Operator);
                }

                if (typeof(T) == typeof(MathChannelViewModel))
                {
                    channel = new MathChannelViewModel(destinationCollection.Count,
                                                       device,
                                                       parameter, sourceChannel.Bit,
                                                       parameterRight, sourceChannel.BitR,
                                                       sourceChannel.Operator);
                }

                if (channel != null)
                {
                    channel.Enabled = sourceChannel.Enabled;
                    channel.ViewIndex = sourceChannel.ViewIndex;
                    channel.Offset = sourceChannel.Offset;
                    channel.ScalingFactor = sourceChannel.ScalingFactor;
                    channel.ViewColor = sourceChannel.Color;
                    channel.Autoscale = sourceChannel.Autoscale;
                    channel.Fill = sourceChannel.Fill;
                    channel.YAxisMax = sourceChannel.YAxisMax;
                    channel.YAxisMin = sourceChannel.YAxisMin;
                    channel.PlotLineThickness = sourceChannel.LineThickness;

                    // Math sources are stored as parameters but shown as 1-based positions in
                    // Channels. DetermineChannelIndex finds them among the analog and digital
                    // channels, so those collections must already be loaded; a parameter that
                    // matches no channel gives 0.
                    if (channel is MathChannelViewModel mathChannel)
                    {
                        if (mathChannel.Item is ParameterChannelItem channelItem)
                        {
                            mathChannel.LeftChannelIndex = DetermineChannelIndex(channelItem.Parameter);
                            mathChannel.RightChannelIndex = DetermineChannelIndex(channelItem.ParameterRight);
                        }
                    }

                    // Same copy rule as in SaveChannels: new arrays only when both exist and have
                    // equal length.
                    channel.TraceData = new ScopeTraceData();
                    if (sourceChannel.TraceData != null)
                    {
                        if (sourceChannel.TraceData.Xs != null && sourceChannel.TraceData.Ys != null && sourceChannel.TraceData.Xs.Length == sourceChannel.TraceData.Ys.Length)
                        {
                            channel.TraceData.Xs = new double[sourceChannel.TraceData.Xs.Length];
                            channel.TraceData.Ys = new double[sourceChannel.TraceData.Ys.Length];
                            Array.Copy(sourceChannel.TraceData.Xs, channel.TraceData.Xs, sourceChannel.TraceData.Xs.Length);
                            Array.Copy(sourceChannel.TraceData.Ys, channel.TraceData.Ys, sourceChannel.TraceData.Ys.Length);
                        }
                    }

                    // Only channels whose left parameter resolves and is visible are kept; the
                    // right parameter is not checked by this overload.
                    if (ValidateChannel(device, channel))
                    {
                        destinationCollection.Add(channel);
                    }
                }
            }
            // Pads with disabled placeholders up to destinationCollection.MaxChannels.
            FillToMinimumChannels<T>(device, destinationCollection, destinationCollection.MaxChannels);
        }

        /// <summary>
        /// Checks a stored Channel against device. The left reference needs a non-negative menu and
        /// parameter and must resolve to a visible parameter. The right reference is checked only
        /// when both its menu and parameter are non-negative, and then it too must resolve and be
        /// visible; anything else gives false.
        /// </summary>
        private bool ValidateChannel(IDevice device, Channel channel)
        {
            var valid = false;
            if (channel.Menu > -1 && channel.Parameter > -1)
            {
                var parameter = GetParameter(device, channel.Slot, channel.Menu, channel.Parameter);
                if (parameter != null)
                {
                    valid = parameter.Visible;
                    if (valid && channel.MenuR > -1 && channel.ParameterR > -1)
                    {
                        var parameterR = GetParameter(device, channel.SlotR, channel.MenuR, channel.ParameterR);
                        if (parameterR != null)
                        {
                            valid = parameterR.Visible;
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Checks a built view model. A ParameterChannelItem with a left parameter is valid when
        /// that parameter is visible, and an item that is itself an IParameter is valid when
        /// visible; anything else, including a null item, is invalid.
        /// </summary>
        private bool ValidateChannel(IDevice device, ChannelViewModel channel)
        {
            if (channel.Item is ParameterChannelItem parameterChannelItem && parameterChannelItem.Parameter != null)
            {
                return parameterChannelItem.Parameter.Visible;
            }
            if (channel.Item is IParameter parameter)
            {
                return parameter.Visible;
            }
            return false;
        }

        /// <summary>
        /// Maps a 1-based trigger channel index to a channel, accepting only analog and digital
        /// positions, so math channels cannot be trigger sources. 0, negatives and larger numbers
        /// give null. With 8 analog and 8 digital channels, 9 returns the first digital channel.
        /// </summary>
        private ChannelViewModel ChannelForIndex(int index)
        {
            ChannelViewModel result = null;
            if (index >= 1 && index <= AnalogChannels.Count + DigitalChannels.Count)
            {
                result = Channels.ElementAt(index - 1); // index - 1 because the index starts with 0
            }
            return result;
        }

        /// <summary>
        /// 1-based position of the non-math channel whose left parameter is itemParameter. A null
        /// parameter gives 0. If no channel matches, the result is also 0. Math channels are
        /// counted but never matched.
        /// </summary>
        private int DetermineChannelIndex(IParameter itemParameter)
        {
            var result = 0;
            var found = false;
            if (itemParameter != null && Channels != null)
            {
                foreach (var channel in Channels)
                {
                    // The counter rises before the test, so a match on the first channel gives 1
                    // and 0 stays free to mean not found.
                    result += 1;
                    if (channel is MathChannelViewModel == false)
                    {
                        if (channel.Item is ParameterChannelItem channelItem)
                        {
                            if (channelItem.Parameter == itemParameter)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            return found ? result : 0;
        }

        /// <summary>
        /// Appends disabled placeholder channels, with no parameters and bit -1, until
        /// channelCollection holds minNumberOfChannels.
        /// </summary>
        private void FillToMinimumChannels<T>(IDevice device, ChannelCollection channelCollection, int minNumberOfChannels)
        {
            while (channelCollection.Count < minNumberOfChannels)
            {
                if (typeof(T) == typeof(ChannelViewModel))
                {
                    channelCollection.Add(new ChannelViewModel(channelCollection.Count, device, null, -1, null, -1));
                }

                if (typeof(T) == typeof(MathChannelViewModel))
                {
                    // Math placeholders get source indexes of 0, the same value
                    // DetermineChannelIndex gives for no match.
                    var channel = new MathChannelViewModel(channelCollection.Count, device, null, -1, null, -1);
                    channel.LeftChannelIndex = 0;
                    channel.RightChannelIndex = 0;
                    channelCollection.Add(channel);
                }
                // Applies to the placeholder just added, so each padding channel starts disabled.
                channelCollection[channelCollection.Count - 1].Enabled = false;
            }
        }

        /// <summary>
        /// Called after all channel collections are loaded, since both triggers look up their
        /// channel by position.
        /// </summary>
        private void LoadTriggers(ScopeData scopeData)
        {
            LoadStartTrigger(scopeData);
            LoadStopTrigger(scopeData);
        }

        /// <summary>
        /// Copies the stored start trigger onto the existing StartTrigger object, then resolves its
        /// series id from the channel at SelectedChannelIndex.
        /// </summary>
        private void LoadStartTrigger(ScopeData scopeData)
        {
            scopeData.GetStartTrigger(out StartTriggerMode triggerMode,
                                      out double startOnSeriesValue,
                                      out bool startOnSeriesRisingToValue,
                                      out DateTime startDateTime,
                                      out int selectedChannelIndex);

            StartTrigger.TriggerMode = triggerMode;
            StartTrigger.StartOnSeriesValue = startOnSeriesValue;
            StartTrigger.StartOnSeriesRisingToValue = startOnSeriesRisingToValue;
            StartTrigger.StartDateTime = startDateTime;
            StartTrigger.SelectedChannelIndex = selectedChannelIndex;

            // The id is assigned only when ChannelForIndex returns an analog or digital channel.
            var channel = ChannelForIndex(StartTrigger.SelectedChannelIndex);
            if (channel != null)
            {
                StartTrigger.StartOnSeriesDataId = channel.SeriesDefinitionFromChannel()?.DataId;
            }
            // A series-value trigger that is left without a series id is switched to Continuous.
            if (StartTrigger.TriggerMode == StartTriggerMode.StartOnSeriesValue && StartTrigger.StartOnSeriesDataId == null)
            {
                StartTrigger.TriggerMode = StartTriggerMode.Continuous;
            }
        }

        private void LoadStopTrigger(ScopeData scopeData)
        {
            scopeData.GetStopTrigger(out StopTriggerMode triggerMode,
                                     out double stopOnSeriesValue,
                                     out bool stopOnSeriesRisingToValue,
                                     out TimeSpan stopAfterDuration,
                                     out int selectedChannelIndex);

            StopTrigger.TriggerMode = triggerMode;
            StopTrigger.StopOnSeriesValue = stopOnSeriesValue;
            StopTrigger.StopOnSeriesRisingToValue = stopOnSeriesRisingToValue;
            StopTrigger.StopAfterDuration = stopAfterDuration;
            StopTrigger.SelectedChannelIndex = selectedChannelIndex;

            // As with the start trigger, the id is assigned only when the position names an analog
            // or digital channel.
            var channel = ChannelForIndex(StopTrigger.SelectedChannelIndex);
            if (channel != null)
            {
                StopTrigger.StopOnSeriesDataID = channel.SeriesDefinitionFromChannel()?.DataId;
            }
            // Same fallback as the start trigger: no resolvable series means no stop trigger.
            if (StopTrigger.TriggerMode == StopTriggerMode.StopOnSeriesValue && StopTrigger.StopOnSeriesDataID == null)
            {
                StopTrigger.TriggerMode = StopTriggerMode.DoNotStop;
            }
        }

        /// <summary>
        /// Goes through the public setters, so their rules apply. An out-of-range PlotWidthSecs is
        /// ignored, NumberOfDataPoints is capped at 1,000,000, and each assignment notifies as its
        /// setter allows.
        /// </summary>
        private void LoadMiscData(ScopeData scopeData)
        {
            PlotWidthSecs = scopeData.PlotWidthSecs;
            NumberOfDataPoints = scopeData.NumberOfDataPoints;
            AutoRearmTriggers = scopeData.AutoRearmTriggers;
            // The stored rate is a multiple of 250 µs, not an index, so it is converted by
            // LoadRecorderRate rather than assigned to RecorderRateIndex.
            LoadRecorderRate(scopeData.RecorderRateValue);
            ShowYAxisLabel = scopeData.ShowYAxisLabel;
            SelectedCompressionType = scopeData.CompressionType;
            Note = scopeData.Note;
            ScopeStyle = (ScopeStyle)scopeData.ScopeStyle;
        }

        /// <summary>
        /// A stored 20 parses to Rate5ms, whose setter case sets RecorderRateIndex to 5; a stored
        /// 40 gives Rate10ms and index 6.
        /// </summary>
        private void LoadRecorderRate(int recorderRateValue)
        {
            try
            {
                // The stored value is the multiple of 250 µs written by SaveMiscData, parsed here
                // as an enum number, except 1, which is Rate250us (member value 0). Numeric strings
                // parse even when no member has that value. In that case the RecorderRate setter
                // matches no case, RecorderRateIndex is left unchanged, and only a parse failure
                // falls back to 1 ms.
                RecorderRate = recorderRateValue == 1
                    ? ScopeRecorderRate.Rate250us
                    : (ScopeRecorderRate)Enum.Parse(typeof(ScopeRecorderRate), recorderRateValue.ToString());
            }
            catch
            {
                RecorderRate = ScopeRecorderRate.Rate1ms;
            }
        }
    }
}
