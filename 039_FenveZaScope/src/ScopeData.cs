using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace FenveZa.Scope
{
    /// <summary>
    /// Holds a single coordinate
    /// </summary>
    public class ScopeCoordinate
    {
        /// <summary>
        /// X-coordinate
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// Y-coordinate
        /// </summary>
        public double Y { get; set; }
        /// <summary>
        /// Standard CTOR
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public ScopeCoordinate(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

    }

    /// <summary>
    /// Represents data captured by the Recorder and internal oscilloscope
    /// of Menu 67+
    /// </summary>
    public class ScopeData
    {
        /// <summary>
        /// There is one logger for the class, shared by all instances. Only serialisation failures
        /// in ToXml are logged.
        /// </summary>
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Maximum number of analog channels allowed by V3 specifications
        /// </summary>
        public const int MAX_NUM_ANALOG_CHANNELS = 8;
        /// <summary>
        /// Maximum number of digital channels allowed by V3 specifications
        /// </summary>
        public const int MAX_NUM_DIGITAL_CHANNELS = 8;
        /// <summary>
        /// Maximum number of math channels allowed
        /// </summary>
        public const int MAX_NUM_MATH_CHANNELS = 2;
        /// <summary>
        /// Maximum total number of channels (CTNETWORK limit)
        /// </summary>
        public const int MAX_CHANNELS = 18;

        /// <summary>
        /// The total width of the plot in seconds
        /// </summary>
        private decimal _plotWidthSecs = Convert.ToDecimal(1.0);
        /// <summary>
        /// The total width of the plot in seconds
        /// </summary>
        public decimal PlotWidthSecs
        {
            // No range check is done, so zero or negative widths are stored as given.
            get { return _plotWidthSecs; }
            set { _plotWidthSecs = value; }
        }

        /// <summary>
        /// The number of data points to be plotted on the graph
        /// </summary>
        private int _numberOfDataPoints = 100000;
        /// <summary>
        /// The number of data points to be plotted on the graph
        /// </summary>
        public int NumberOfDataPoints
        {
            // The default of 100000 is also the floor for the maximum search in FromCTScopeData.
            get { return _numberOfDataPoints; }
            set { _numberOfDataPoints = value; }
        }
        /// <summary>
        /// Set to true if the triggers automatically rearm after a data
        /// capture session
        /// </summary>
        private bool _autoRearmTriggers = false;
        /// <summary>
        /// Set to true if the triggers automatically rearm after a data
        /// capture session
        /// </summary>
        public bool AutoRearmTriggers
        {
            get { return _autoRearmTriggers; }
            set { _autoRearmTriggers = value; }
        }

        /// <summary>
        /// Recorder Rate Value. Can be between 1 and 5.
        /// </summary>
        private int _recorderRateValue = 2;
        /// <summary>
        /// Recorder Rate Value. Can be between 1 and 5.
        /// </summary>
        public int RecorderRateValue
        {
            get { return _recorderRateValue; }
            // The stated range of 1 to 5 is not enforced; any int is stored.
            set { _recorderRateValue = value; }
        }

        /// <summary>
        /// The selected index of the compression type. Currently unimplemented.
        /// </summary>
        private int _selectedCompressionType = 0;
        /// <summary>
        /// The selected index of the compression type. Currently unimplemented.
        /// </summary>
        public int CompressionType
        {
            get { return _selectedCompressionType; }
            set { _selectedCompressionType = value; }
        }

        /// <summary>
        /// Set to true if the data plots should be filled
        /// </summary>
        private bool _fillPlots = false;
        /// <summary>
        /// Set to true if the data plots should be filled
        /// </summary>
        public bool FillPlots
        {
            get { return _fillPlots; }
            set { _fillPlots = value; }
        }
        /// <summary>
        /// Set to true if the thumbnails' Y axis labels should be displayed.
        /// </summary>
        private bool _showYAxisLabel = true;
        /// <summary>
        /// Set to true if the thumbnails' Y axis labels should be displayed.
        /// </summary>
        public bool ShowYAxisLabel
        {
            get { return _showYAxisLabel; }
            set { _showYAxisLabel = value; }
        }
        /// <summary>
        /// List of analog channel data sets
        /// </summary>
        private List<Channel> _analogChannels = new List<Channel>();
        /// <summary>
        /// List of analog channel data sets
        /// </summary>
        public List<Channel> AnalogChannels
        {
            get { return _analogChannels; }
            // Assigning a list replaces the held reference, so a null assignment leaves the
            // property null and FromCTScopeData, which adds to these lists, relies on the default
            // instances.
            set { _analogChannels = value; }
        }

        /// <summary>
        /// List of digital channel data sets
        /// </summary>
        private List<Channel> _digitalChannels = new List<Channel>();
        /// <summary>
        /// List of digital channel data sets
        /// </summary>
        public List<Channel> DigitalChannels
        {
            get { return _digitalChannels; }
            set { _digitalChannels = value; }
        }
        /// <summary>
        /// List of math channel data sets
        /// </summary>
        private List<Channel> _mathChannels = new List<Channel>();
        /// <summary>
        /// List of math channel data sets
        /// </summary>
        public List<Channel> MathChannels
        {
            get { return _mathChannels; }
            set { _mathChannels = value; }
        }

        /// <summary>
        /// Sets the start trigger of the scope
        /// </summary>
        /// <param name="startTrigger"></param>
        /// <param name="startTriggerValue"></param>
        /// <param name="startTriggerRisingToValue"></param>
        /// <param name="startTriggerDateTime"></param>
        /// <param name="startTriggerValueChannel"></param>
        public void SetStartTrigger(StartTriggerMode startTrigger, double startTriggerValue, bool startTriggerRisingToValue, DateTime startTriggerDateTime, int startTriggerValueChannel)
        {
            // This writes the same fields that the individual StartTrigger properties expose, so
            // the two ways of setting the start trigger stay interchangeable.
            this._startTriggerType = startTrigger;
            this._startTriggerValue = startTriggerValue;
            this._startTriggerRisingToValue = startTriggerRisingToValue;
            this._startTriggerDateTime = startTriggerDateTime;
            this._startTriggerValueChannel = startTriggerValueChannel;
        }
        /// <summary>
        /// Gets the start trigger of the scope
        /// </summary>
        /// <param name="startTrigger"></param>
        /// <param name="startTriggerValue"></param>
        /// <param name="startTriggerRisingToValue"></param>
        /// <param name="startTriggerDateTime"></param>
        /// <param name="startTriggerValueChannel"></param>
        public void GetStartTrigger(out StartTriggerMode startTrigger, out double startTriggerValue, out bool startTriggerRisingToValue, out DateTime startTriggerDateTime, out int startTriggerValueChannel)
        {
            startTrigger = this._startTriggerType;
            startTriggerValue = this._startTriggerValue;
            startTriggerRisingToValue = this._startTriggerRisingToValue;
            startTriggerDateTime = this._startTriggerDateTime;
            startTriggerValueChannel = this._startTriggerValueChannel;
        }
        /// <summary>
        /// Sets the stop trigger of the scope
        /// </summary>
        /// <param name="stopTrigger"></param>
        /// <param name="stopTriggerValue"></param>
        /// <param name="stopTriggerRisingToValue"></param>
        /// <param name="stopTriggerTimeSpan"></param>
        /// <param name="stopTriggerValueChannel"></param>
        public void SetStopTrigger(StopTriggerMode stopTrigger, double stopTriggerValue, bool stopTriggerRisingToValue, TimeSpan stopTriggerTimeSpan, int stopTriggerValueChannel)
        {
            // The time span is stored as a TimeSpan here, while the StopTriggerTimeSpan property
            // reads and writes it as milliseconds.
            this._stopTriggerType = stopTrigger;
            this._stopTriggerValue = stopTriggerValue;
            this._stopTriggerRisingToValue = stopTriggerRisingToValue;
            this._stopTriggerTimeSpan = stopTriggerTimeSpan;
            this._stopTriggerValueChannel = stopTriggerValueChannel;
        }

        /// <summary>
        /// Gets the stop trigger of the scope
        /// </summary>
        /// <param name="stopTrigger"></param>
        /// <param name="stopTriggerValue"></param>
        /// <param name="stopTriggerRisingToValue"></param>
        /// <param name="stopTriggerTimeSpan"></param>
        /// <param name="stopTriggerValueChannel"></param>
        public void GetStopTrigger(out StopTriggerMode stopTrigger, out double stopTriggerValue, out bool stopTriggerRisingToValue,out TimeSpan stopTriggerTimeSpan, out int stopTriggerValueChannel)
        {
            stopTrigger = this._stopTriggerType;
            stopTriggerValue = this._stopTriggerValue;
            stopTriggerRisingToValue = this._stopTriggerRisingToValue;
            stopTriggerTimeSpan = this._stopTriggerTimeSpan;
            stopTriggerValueChannel = this._stopTriggerValueChannel;
        }

        /// <summary>
        /// Start trigger type
        /// </summary>
        private StartTriggerMode _startTriggerType;
        /// <summary>
        /// Trigger value (level)
        /// </summary>
        private double _startTriggerValue;
        /// <summary>
        /// Trigger type (rising or falling)
        /// </summary>
        private bool _startTriggerRisingToValue;
        /// <summary>
        /// The time to trigger .
        /// </summary>
        private DateTime _startTriggerDateTime;
        /// <summary>
        /// The channel number on which to trigger
        /// </summary>
        private int _startTriggerValueChannel;
        /// <summary>
        /// Stop trigger type
        /// </summary>
        private StopTriggerMode _stopTriggerType;
        /// <summary>
        /// Trigger value (level)
        /// </summary>
        private double _stopTriggerValue;
        /// <summary>
        /// Trigger type (rising or falling)
        /// </summary>
        private bool _stopTriggerRisingToValue;
        /// <summary>
        /// The time span after which to stop capturing data
        /// </summary>
        private TimeSpan _stopTriggerTimeSpan;
        /// <summary>
        /// The channel number on which to trigger
        /// </summary>
        private int _stopTriggerValueChannel;
                
        /// <summary>
        /// Start trigger type
        /// </summary>
        public StartTriggerMode StartTriggerType
        {
            get
            {
                return this._startTriggerType;
            }
            set
            {
                this._startTriggerType = value;
            }
        }
        /// <summary>
        /// Trigger value (level)
        /// </summary>
        public double StartTriggerValue
        {
            get
            {
                return this._startTriggerValue;
            }
            set
            {
                this._startTriggerValue = value;
            }
        }

        /// <summary>
        /// Trigger type (rising or falling)
        /// </summary>
        public bool StartTriggerRisingToValue
        {
            get
            {
                return this._startTriggerRisingToValue;
            }
            set
            {
                this._startTriggerRisingToValue = value;
            }
        }

        /// <summary>
        /// The time to trigger .
        /// </summary>
        public DateTime StartTriggerDateTime
        {
            get
            {
                return this._startTriggerDateTime;
            }
            set
            {
                this._startTriggerDateTime = value;
            }
        }

        /// <summary>
        /// The channel number on which to trigger
        /// </summary>
        public int StartTriggerValueChannel
        {
            get
            {
                return this._startTriggerValueChannel;
            }
            set
            {
                this._startTriggerValueChannel = value;
            }
        }

        /// <summary>
        /// Stop trigger type
        /// </summary>
        public StopTriggerMode StopTriggerType
        {
            get
            {
                return this._stopTriggerType;
            }
            set
            {
                this._stopTriggerType = value;
            }
        }
        /// <summary>
        /// Trigger value (level)
        /// </summary>
        public double StopTriggerValue
        {
            get
            {
                return this._stopTriggerValue;
            }
            set
            {
                this._stopTriggerValue = value;
            }
        }

        /// <summary>
        /// Trigger type (rising or falling)
        /// </summary>
        public bool StopTriggerRisingToValue
        {
            get
            {
                return this._stopTriggerRisingToValue;
            }
            set
            {
                this._stopTriggerRisingToValue = value;
            }
        }

        /// <summary>
        /// The time span after which to stop capturing data
        /// </summary>
        public double StopTriggerTimeSpan
        {
            get
            {
                // The stored TimeSpan is exposed as a double of milliseconds, so a 2.5 second span
                // reads as 2500. Assigning 1500 stores 1.5 seconds.
                return this._stopTriggerTimeSpan.TotalMilliseconds;
            }
            set
            {
                // TimeSpan.FromMilliseconds throws for NaN or for values beyond the TimeSpan
                // range, so such a value never reaches the field.
                this._stopTriggerTimeSpan = TimeSpan.FromMilliseconds(value);
            }
        }

        /// <summary>
        /// The channel number on which to trigger
        /// </summary>
        public int StopTriggerValueChannel
        {
            get
            {
                return this._stopTriggerValueChannel;
            }
            set
            {
                this._stopTriggerValueChannel = value;
            }
        }

        private List<double> _startTriggerTimes = new List<double>();
        /// <summary>
        /// List of times for all start triggers
        /// </summary>
        public List<double> StartTriggerTimes
        {
            get { return _startTriggerTimes; }
            set { _startTriggerTimes = value; }
        }

        private List<double> _stopTriggerTimes = new List<double>();
        /// <summary>
        /// List of times for all stop triggers
        /// </summary>
        public List<double> StopTriggerTimes
        {
            get { return _stopTriggerTimes; }
            set { _stopTriggerTimes = value; }
        }

        private string _note;

        /// <summary>
        /// To store notes about this data capture
        /// </summary>
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        private int _scopeStyle;

        /// <summary>
        /// Indicate the data capture application
        /// </summary>
        public int ScopeStyle
        {
            get { return _scopeStyle; }
            set { _scopeStyle = value; }
        }

        private string _driveData;

        /// <summary>
        /// Stores the drive configuration in XML drive option format.
        /// </summary>
        public string DriveData
        {
            get
            {
                return _driveData;
            }
            set
            {
                // The value is assigned only when it differs from the current one. A plain
                // assignment would end in the same stored value.
                if(value != _driveData)
                {
                    _driveData = value;
                }
            }
        }

        /// <summary>
        /// Serialise this class to XML format as a string.
        /// </summary>
        /// <returns>
        /// string - XML string of this class, or an empty string if serialisation fails.
        /// </returns>
        public string ToXml()
        {
            try
            {
                // Any exception from serialisation is logged and turned into an empty string, so
                // callers must check for an empty result rather than catch.
                return XmlSerialiser.ToXml(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Serialisation failed, return an empty string.
                return String.Empty;
            }
        }

        // Start Static Functionality
        /// <summary>
        /// Deserialise an XML string to this class.
        /// </summary>
        /// <param name="xml">
        /// string - An XML string in the format of this class.
        /// </param>
        /// <returns>
        /// ScopeData - A new ScopeData object if deserialisation succeeds,
        /// or null if it fails.
        /// </returns>
        public static ScopeData FromXml(string xml)
        {
            try
            {
                // Any failure here returns null without logging, so callers must test the result
                // for null.
                return XmlSerialiser.FromXml<ScopeData>(xml);
            }
            catch (Exception)
            {
                // Deserialisation failed, return null.
                return null;
            }
        }

        /// <summary>
        /// Converts older capture data into a new ScopeData. Only analog and digital channels,
        /// trace points, buffer size and the note are taken over; trigger, plot and math channel
        /// settings keep their defaults.
        /// </summary>
        public static ScopeData FromCTScopeData(CTScopeData ctScopeData)
        {
            ScopeData data = new ScopeData();

            if (ctScopeData != null)
            {
                List<CTScopeChannel> analogChannels = ctScopeData.AnalogChannels;
                List<CTScopeChannel> digitalChannels = ctScopeData.DigitalChannels;

                // Analog channels get view index 1 only when both analog and digital channels are
                // present; otherwise they share index 0. Digital channels are always given view
                // index 0.
                int viewIndex = 0;

                // For digital and analog, we need to be careful with view index.
                // Some thumbnails are 'hidden' and shouldn't count towards the
                // view index.
                if (analogChannels.Count > 0 && digitalChannels.Count > 0)
                    viewIndex = 1;

                int channelCount = 0;

                // Set up the new analog channels.
                foreach (CTScopeChannel analogChannel in analogChannels)
                {
                    // The count is incremented before the limit check, so at most
                    // MAX_NUM_ANALOG_CHANNELS channels are copied and any extra source channels
                    // are dropped without notice. With 10 source channels, channels 9 and 10 are
                    // skipped.
                    channelCount++;

                    if (channelCount > MAX_NUM_ANALOG_CHANNELS)
                        break;
                    {
                        Channel channel = new Channel();

                        channel.Enabled = analogChannel.Enabled;
                        channel.Menu = analogChannel.Menu;
                        channel.Parameter = analogChannel.Parameter;
                        channel.Offset = analogChannel.Offset;
                        channel.Slot = 0; // currently no support for option slots.

                        channel.ViewIndex = viewIndex;

                        channel.Autoscale = analogChannel.Autoscale;
                        channel.YAxisMax = analogChannel.YAxisMax;
                        channel.YAxisMin = analogChannel.YAxisMin;

                        channel.Color =
                            ParseCTScopeChannelColor(analogChannel.Colour);
                        
                        // A disabled channel with menu 0 and parameter 0 is treated as unmapped
                        // and stored with menu and parameter set to -1. An enabled channel with
                        // menu 0 and parameter 0 keeps its zeros.
                        if (!channel.Enabled && channel.Menu == 0 && channel.Parameter == 0)
                        {
                            // This is an unmapped channel.
                            // Use -1 to represent an unmapped analog channel.
                            channel.Menu = -1;
                            channel.Parameter = -1;
                        }

                        // Add TraceData.

                        if (analogChannel.TraceData != null)
                        {
                            // NumberOfDataPoints only grows here, so it ends up as the larger of
                            // its default of 100000 and the biggest buffer size among the
                            // converted channels. A source buffer of 50000 leaves it at 100000;
                            // one of 250000 raises it to 250000.
                            if (analogChannel.TraceData.BufferSize > data.NumberOfDataPoints)
                                data.NumberOfDataPoints = analogChannel.TraceData.BufferSize;

                            // Trace points are copied only when Xs is non-empty and Ys has the
                            // same length. Otherwise the channel keeps whatever trace data a new
                            // Channel starts with, even though the buffer size above may already
                            // have raised NumberOfDataPoints.
                            if (analogChannel.TraceData.Xs.Length > 0 &&
                                analogChannel.TraceData.Ys.Length == analogChannel.TraceData.Xs.Length)
                            {
                                // New arrays are allocated and filled with Array.Copy, so the
                                // converted channel does not share its sample arrays with the
                                // source object.
                                channel.TraceData.Xs = new double[analogChannel.TraceData.Xs.Length];
                                channel.TraceData.Ys = new double[analogChannel.TraceData.Ys.Length];

                                Array.Copy(analogChannel.TraceData.Xs, channel.TraceData.Xs, channel.TraceData.Xs.Length);
                                Array.Copy(analogChannel.TraceData.Ys, channel.TraceData.Ys, channel.TraceData.Ys.Length);
                            }
                        }
                        
                        data.AnalogChannels.Add(channel);
                    }
                }

                // The source Info text becomes the note. It is set here, after the analog loop,
                // and is only reached when the source object is not null.
                data.Note = ctScopeData.Info;

                // Set up the new digital channels.
                channelCount = 0;
                foreach (CTScopeChannel digitalChannel in digitalChannels)
                {
                    // As with the analog loop, incrementing before the check caps the copy at
                    // MAX_NUM_DIGITAL_CHANNELS and silently drops the rest.
                    channelCount++;

                    if (channelCount > MAX_NUM_DIGITAL_CHANNELS)
                        break;
                    {
                        Channel channel = new Channel();

                        channel.Enabled = digitalChannel.Enabled;
                        channel.Menu = digitalChannel.Menu;
                        channel.Parameter = digitalChannel.Parameter;
                        channel.Offset = digitalChannel.Offset;
                        channel.Slot = 0; // currently no support for option slots.

                        channel.ViewIndex = 0;
                                                
                        // This uses the same unmapped-channel rule as the analog channels. Unlike
                        // analog channels, no colour, autoscale or Y-axis limits are copied for
                        // digital channels.
                        if (!channel.Enabled && channel.Menu == 0 && channel.Parameter == 0)
                        {
                            // This is an unmapped channel.
                            // Use -1 to represent an unmapped digital channel.
                            channel.Menu = -1;
                            channel.Parameter = -1;
                        }

                        // Add TraceData.

                        if (digitalChannel.TraceData != null)
                        {
                            // The digital buffer sizes feed the same running maximum as the analog
                            // ones, so NumberOfDataPoints reflects the largest buffer across both
                            // channel types.
                            if (digitalChannel.TraceData.BufferSize > data.NumberOfDataPoints)
                                data.NumberOfDataPoints = digitalChannel.TraceData.BufferSize;

                            if (digitalChannel.TraceData.Xs.Length > 0 &&
                                digitalChannel.TraceData.Ys.Length == digitalChannel.TraceData.Xs.Length)
                            {
                                channel.TraceData.Xs = new double[digitalChannel.TraceData.Xs.Length];
                                channel.TraceData.Ys = new double[digitalChannel.TraceData.Ys.Length];

                                Array.Copy(digitalChannel.TraceData.Xs, channel.TraceData.Xs, channel.TraceData.Xs.Length);
                                Array.Copy(digitalChannel.TraceData.Ys, channel.TraceData.Ys, channel.TraceData.Ys.Length);
                            }
                        }

                        data.DigitalChannels.Add(channel);
                    }
                }
            }

            // A null source still returns a new ScopeData with default settings and empty channel
            // lists, never null.
            return data;
        }

        /// <summary>
        /// Deserialise XML drive data and return a new ParameterFile.
        /// Currently not supported
        /// </summary>
        /// <returns>
        /// A new ParameterFile object.
        /// </returns>
        public FenveZa.Parameters.ParameterFile DeserializeDriveData()
        {
            // This always throws, so any caller must handle NotImplementedException.
            throw new NotImplementedException("Loading drive data from a scope file is currently not supported.");
        }
        #region Private Static - Channel Capture

        /// <summary>
        /// Parse bit pattern of Color integer into C# Color struct during data capture.
        /// </summary>
        /// <param name="colour">The system color, represented by an integer.</param>
        /// <returns>A new Color represented by the integer.</returns>
        private static System.Windows.Media.Color ParseCTScopeChannelColor(int colour)
        {
            // BitConverter gives the integer's bytes in machine order. They are reversed on
            // big-endian machines so that the indexes below refer to the same bytes whatever the
            // byte order.
            byte[] bytes = BitConverter.GetBytes(colour);

            if (!BitConverter.IsLittleEndian)
            {
                System.Array.Reverse(bytes);
            }
            // This starts as a default Color with all components zero, which is what is returned
            // if the branch below does not run.
            System.Windows.Media.Color c = new System.Windows.Media.Color();
            // An int always converts to four bytes, so this branch always runs.
            if(bytes.Length >3)
            {
                // The first three bytes, lowest first after reordering, become red, green and
                // blue. The fourth byte is ignored and alpha is left fully opaque by FromRgb.
                c = System.Windows.Media.Color.FromRgb(bytes[0], bytes[1], bytes[2]);
            }

            return c;
        }
        #endregion Private Static - Channel Capture
    }
}
