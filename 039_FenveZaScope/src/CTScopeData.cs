/*
 * Loads a saved scope capture from XML into a list of channels plus an info string.
 * LoadCTScopeFile reads the file and hands the root to LoadCTScopeXML. That method requires a
 * Scope root, parses the text of its Settings child as INI sections (chart data, user data and one
 * section per channel), then fills each channel's points from the TraceData child. Both phases
 * share one channel list and match entries by generated names such as Channel_3 or DigiChannel_2.
 * Failures are reported as a Status value with no CTScopeData returned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FenveZa.Scope
{
    public class CTScopeData
    {
      /// <summary>
      /// Result codes of the loaders; OK is the only value for which LoadCTScopeXML builds a
      /// CTScopeData.
      /// </summary>
      public enum Status
      {
        OK,
        INVALID_INFO_SETTING_IN_USERDATA,
        INVALID_INFOLENGTH_SETTING_IN_USERDATA,
        INVALID_AUTOSCALE_SETTING_IN_CHARTDATA,
        INVALID_YAXISMAX_SETTING_IN_CHARTDATA,
        INVALID_YAXISMIN_SETTING_IN_CHARTDATA,
        INVALID_COLOUR_SETTING_IN_CHANNEL,
        INVALID_NODEADDR_SETTING_IN_CHANNEL,
        INVALID_OFFSET_SETTING_IN_CHANNEL,
        INVALID_BITNUMBER_SETTING_IN_CHANNEL,
        INVALID_PARAMETER_SETTING_IN_CHANNEL,
        INVALID_ENABLED_SETTING_IN_CHANNEL,
        INVALID_MENU_SETTING_IN_CHANNEL,
        INVALID_SETTINGS_ARE_EMPTY,
        INVALID_CHANNEL_SECTION_HEADER_IN_SETTINGS,
        INVALID_EXCEPTION_WHILE_PROCESSING_SETTINGS,
        INVALID_NO_DECSEP_IN_TRACE_DATA,
        INVALID_UNABLE_TO_IDENTIFY_CHANNEL_IN_TRACE_DATA,
        INVALID_NO_BUFFER_SIZE_ATTRIBUTE_IN_TRACE_DATA,
        INVALID_NO_NUM_ELEMENTS_ATTRIBUTE_IN_TRACE_DATA,
        INVALID_NUM_ELEMENTS_DOES_NOT_MATCH_ACTUAL_COORDINATES_IN_TRACE_DATA,
        INVALID_UNEXPECTED_EXCEPTION,
        INVALID_EXCEPTION_LOADING_FILE,
        INVALID_X_VALUES_MUST_INCREASE
      }

        /// <summary>
        /// Channels in the order they were first seen in settings or trace data; the private
        /// constructor replaces this list with the one the loader built.
        /// </summary>
        private List<CTScopeChannel> _channels = new List<CTScopeChannel>();
        private CTScopeData(List<CTScopeChannel> channels)
        {
            _channels = channels;
        }

        /// <summary>
        /// Builds a new list on each read, so adding or removing items does not alter the stored
        /// channels, though the channel objects are shared. IsDigital is set only while reading
        /// trace data, so a channel that appears only in settings is listed here.
        /// </summary>
        public List<CTScopeChannel> AnalogChannels
        {
            get
            {
                var analogChannels = new List<CTScopeChannel>();

                foreach (CTScopeChannel channel in _channels)
                {
                    if(!channel.IsDigital)
                        analogChannels.Add(channel);
                }

                return analogChannels;
            }
        }

        /// <summary>
        /// Same filtering as AnalogChannels, keeping only channels with IsDigital set.
        /// </summary>
        public List<CTScopeChannel> DigitalChannels
        {
            get
            {
                var digitalChannels = new List<CTScopeChannel>();

                foreach (CTScopeChannel channel in _channels)
                {
                    if(channel.IsDigital)
                        digitalChannels.Add(channel);
                }

                return digitalChannels;
            }
        }

        /// <summary>
        /// Recognises INI section names of exactly three space-separated words ending in Settings,
        /// case-insensitively, such as "Channel 3 Settings" (analog 3) or "DigiChannel 2 Settings"
        /// (digital 2). Analog numbers must be 1 to 8 and digital 1 to 4, so "DigiChannel 5
        /// Settings" returns false.
        /// </summary>
        private static bool IsChannelSection(String sectionName, out int channelNumber, out bool isDigital)
        {
            bool foundChannel = false;
            isDigital = false;
            channelNumber = 0;

            if (!String.IsNullOrEmpty(sectionName))
            {
                var words = sectionName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[2].Equals("Settings", StringComparison.OrdinalIgnoreCase))
                {
                    
                    if (words[0].Equals("channel", StringComparison.OrdinalIgnoreCase))
                    {
                        foundChannel = true;
                    }
                    else if (words[0].Equals("digichannel", StringComparison.OrdinalIgnoreCase))
                    {
                        foundChannel = true;
                        isDigital = true;
                    }
                    if (foundChannel)
                    {
                        // A non-numeric second word makes TryParse fail, so the section is not
                        // treated as a channel.
                        foundChannel = Int32.TryParse(words[1], out channelNumber);
                        if (foundChannel)
                        {
                            if (channelNumber < 1 ||
                                (isDigital && channelNumber > 4) ||
                                (!isDigital && channelNumber > 8))
                                {
                                    foundChannel = false;
                                }
                        }
                    }
                }
            }
            return foundChannel;
        }

        /// <summary>
        /// Produces the shared key used to match channels across settings and trace data; for
        /// example 3 and false give Channel_3.
        /// </summary>
        private static string ChannelName(int channelNumber, bool isDigital)
        {
            string name = "";

            if (isDigital)
            {
                name = "DigiChannel_";
            }
            else 
            {
                name = "Channel_";
            }
            name += channelNumber.ToString();

            return name;
        }

        /// <summary>
        /// Returns the channel whose Name matches the generated name ignoring case, or appends a
        /// new one with that name. The result is null only when the list itself is null.
        /// </summary>
        private static CTScopeChannel FindOrCreateChannelFor(List<CTScopeChannel> channels, int channelNumber, bool isDigital)
        {
            var channelName = ChannelName(channelNumber, isDigital);
            CTScopeChannel chanRef = null;
            if (channels != null)
            {
                foreach (CTScopeChannel channel in channels)
                {
                    if (channel.Name.Equals(channelName, StringComparison.OrdinalIgnoreCase))
                    {
                        chanRef = channel;
                        break;
                    }
                }
                if (chanRef == null)
                {
                    chanRef = new CTScopeChannel();
                    chanRef.Name = channelName;
                    channels.Add(chanRef);
                }
            }
            return chanRef;
        }

        /// <summary>
        /// Reports whether the key is present; on a miss the value is an empty string.
        /// </summary>
        private static Boolean SettingAsString(Dictionary<string, string> settings, string settingName, out string value)
        {
            bool foundSetting = false;
            value = "";

            if (settings != null && settings.ContainsKey(settingName))
            {
                value = settings[settingName];
                foundSetting =  true;
            }

            return foundSetting;
        }
        /// <summary>
        /// A key that is present but not an integer counts as missing, so "abc" returns false with
        /// value 0.
        /// </summary>
        private static Boolean SettingAsInteger(Dictionary<string, string> settings, string settingName, out int value)
        {
            string stringValue;
            bool foundSetting = SettingAsString(settings, settingName, out stringValue);
            value = 0;

            if (foundSetting)
            {
                if (!Int32.TryParse(stringValue, out value))
                    foundSetting = false;
            }
            return foundSetting;
        }
        /// <summary>
        /// Any present value other than exactly "1" gives false but still returns true, so "true"
        /// or "yes" read as disabled.
        /// </summary>
        private static Boolean SettingAsBool(Dictionary<string, string> settings, string settingName, out bool value)
        {
            string stringValue;
            bool foundSetting = SettingAsString(settings, settingName, out stringValue);
            value = false;

            if (foundSetting)
            {
                if (stringValue.Equals("1"))
                    value = true;
            }
            return foundSetting;
        }

        /// <summary>
        /// Reads the channel keys in a fixed chain: Menu, Enabled, Parameter, BitNumber, Offset,
        /// NodeAddr, Colour. The first missing or non-integer key sets its matching error status
        /// and stops the chain, leaving earlier fields already assigned on the channel. OK means
        /// all seven were read.
        /// </summary>
        private static Status FillChannelValuesFromSettings(CTScopeChannel channel, Dictionary<string, string> settings)
        {
            Status status = Status.OK;
            int intValue;
            // Is Menu specified?
            if (SettingAsInteger(settings, "Menu", out intValue))
            {
                channel.Menu = intValue;
                string stringValue;
                bool boolValue;
                // Is 'Enabled' specified?
                if (SettingAsBool(settings, "Enabled", out boolValue))
                {
                    channel.Enabled = boolValue;
                    // Is 'Parameter' specified?
                    if (SettingAsInteger(settings, "Parameter", out intValue))
                    {
                        channel.Parameter = intValue;

                        //Bit Number
                        if (SettingAsInteger(settings, "BitNumber", out intValue))
                        {
                            channel.BitNumber = intValue;

                            // Is 'Offset' specified?
                            if (SettingAsInteger(settings, "Offset", out intValue))
                            {
                                channel.Offset = intValue;

                                // Is 'NodeAddr' specified?
                                if (SettingAsString(settings, "NodeAddr", out stringValue))
                                {
                                    channel.NodeAddr = stringValue;

                                    // Finally is 'Colour'?
                                    if (SettingAsInteger(settings, "Colour", out intValue))
                                    {
                                        channel.Colour = intValue;

                                    }
                                    else
                                    {
                                        status = Status.INVALID_COLOUR_SETTING_IN_CHANNEL;
                                    }
                                }
                                else
                                {
                                    status = Status.INVALID_NODEADDR_SETTING_IN_CHANNEL;
                                }
                            }
                            else
                            {
                                status = Status.INVALID_OFFSET_SETTING_IN_CHANNEL;
                            }
                        }
                        else
                        {
                            status = Status.INVALID_BITNUMBER_SETTING_IN_CHANNEL;
                        }
                    }
                    else
                    {
                        status = Status.INVALID_PARAMETER_SETTING_IN_CHANNEL;
                    }
                }
                else
                {
                    status = Status.INVALID_ENABLED_SETTING_IN_CHANNEL;
                }
            }
            else
            {
                status = Status.INVALID_MENU_SETTING_IN_CHANNEL;
            }

            return status;
        }

        /// <summary>
        /// Text decoded from the User Data section, or empty when that section is absent or
        /// incomplete.
        /// </summary>
        public string Info;
        /// <summary>
        /// Splits the settings text into lines on both carriage return and line feed, dropping
        /// empty entries so CRLF and LF endings both work, then walks every section. A failing
        /// channel section stops the walk. Chart data is applied only after all sections, so its
        /// position relative to channel sections does not matter. Any exception, such as a
        /// malformed hex Info string, becomes INVALID_EXCEPTION_WHILE_PROCESSING_SETTINGS.
        /// </summary>
        private static Status ProcessCTScopeSettings(List<CTScopeChannel> channels, String settingsValue, out string info)
        {
            info = string.Empty;
            Status status = Status.OK;

            if (string.IsNullOrEmpty(settingsValue))
                status = Status.INVALID_SETTINGS_ARE_EMPTY;
            else
            {
                try
                {
                    CTScopeChartData chartData = null;
                    CTScopeUserData userData = null;
                    // Create the ini file object - this parses the settings file as an ini file and allow us to process
                    // All with the INI Parser (we can validate and process the contents as we expect)
                    var iniFile = new IniFile(settingsValue.Split("\n\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    // Obtain all of the sections within the settings file (results in the list of sections)
                    foreach (String sectionName in iniFile.Sections)
                    {
                        // Turn the section into a dictionary of the name:value pairs for that section
                        Dictionary<string, string> settings = iniFile.AsDictionary(sectionName);
                        // Section names are compared exactly here, unlike the case-insensitive
                        // channel headers; a later Chart Data section replaces an earlier one.
                        if (sectionName == "Chart Data" && settings != null)
                        {
                            // We have some chart data - update to reflect within our scope 'object'
                            status = FillChartDataFromSettings(settings, out chartData);
                        }
                        if (sectionName == "User Data" && settings != null)
                        {
                            // We have some user data - update to reflect within our scope 'object'
                            status = FillUserDataFromSettings(settings, out userData);
                        }
                        int channelNumber;
                        bool isDigital;
                        // Is this a channel section?
                        if (IsChannelSection(sectionName, out channelNumber, out isDigital))
                        {
                            // Find our actual channel reference to fill
                            CTScopeChannel channel = FindOrCreateChannelFor(channels, channelNumber, isDigital);
                            if (channel == null)
                            {
                                status = Status.INVALID_CHANNEL_SECTION_HEADER_IN_SETTINGS;
                                break;
                            }
                            else
                            {
                                status = FillChannelValuesFromSettings(channel, settings);
                                if (status != Status.OK)
                                    break;
                            }
                        }
                    }
                    // Chart scaling is copied only to channels with a positive Menu and Parameter;
                    // others keep Autoscale true and zero axis limits.
                    if ((chartData != null) && (channels != null))
                    {
                        foreach (CTScopeChannel channel in channels)
                        {
                            if (channel.Menu > 0 && channel.Parameter > 0)
                            {
                                channel.Autoscale = chartData.Autoscale;
                                channel.YAxisMax = chartData.YAxisMax;
                                channel.YAxisMin = chartData.YAxisMin;
                            }
                        }
                    }
                    if (userData != null)
                        info = userData.Info;
                }
                catch 
                {
                    status = Status.INVALID_EXCEPTION_WHILE_PROCESSING_SETTINGS;
                }
            }

            return status;
        }
        /// <summary>
        /// Requires Autoscale Y, Y Axis Max and Y Axis Min as integers, checked in that order. The
        /// first missing one sets its status and chartData stays null.
        /// </summary>
        private static Status FillChartDataFromSettings(Dictionary<string, string> sectionValues, out CTScopeChartData chartData)
        {
            var status = Status.OK;
            chartData = null;
            int intValue;
            if (SettingAsInteger(sectionValues, "Autoscale Y", out intValue))
            {
                int yAxisMax = 0;
                if (SettingAsInteger(sectionValues, "Y Axis Max", out yAxisMax))
                {
                    int yAxisMin = 0;
                    if (SettingAsInteger(sectionValues, "Y Axis Min", out yAxisMin))
                    {
                        chartData = new CTScopeChartData(intValue, yAxisMax, yAxisMin);
                    }
                    else 
                    {
                        status = Status.INVALID_YAXISMIN_SETTING_IN_CHARTDATA;
                    }
                }
                else 
                {
                    status = Status.INVALID_YAXISMAX_SETTING_IN_CHARTDATA;
                }
            }
            else 
            {
                status = Status.INVALID_AUTOSCALE_SETTING_IN_CHARTDATA;
            }

            return status;
        }

        /// <summary>
        /// Returns OK in every case. userData is built only when both Info and an integer Info
        /// Length are present; otherwise it stays null and the info string stays empty.
        /// </summary>
        private static Status FillUserDataFromSettings(Dictionary<string, string> sectionValues, out CTScopeUserData userData)
        {
            userData = null;
            string stringValue;
            int intValue;
            if (SettingAsString(sectionValues, "Info", out stringValue))
            {
                if (SettingAsInteger(sectionValues, "Info Length", out intValue))
                {
                    userData = new CTScopeUserData(stringValue, intValue);
                }
            }
            return Status.OK;
        }
        /// <summary>
        /// Parses trace element names of the form prefix_number, such as Channel_7 or
        /// DigiChannel_3, using the text after the last underscore. The number must be 1 to 8 for
        /// analog and 1 to 4 for digital. Channel_9, a trailing underscore or a name with no
        /// underscore returns false.
        /// </summary>
        private static bool ChannelName(String name, out int channelNumber, out bool isDigital)
        {
            var isChannelName = false;
            channelNumber = 0;
            isDigital = false;

            if (name.StartsWith("Channel", StringComparison.OrdinalIgnoreCase))
            {
                isDigital = false;
                isChannelName = true;
            }
            else if (name.StartsWith("DigiChannel", StringComparison.OrdinalIgnoreCase))
            {
                isDigital = true;
                isChannelName = true;
            }
            if (isChannelName)
            {
                isChannelName = false;
                var underscoreIndex = name.LastIndexOf("_");

                if (underscoreIndex != -1 && underscoreIndex != (name.Length - 1))
                {
                    int pos = -1;
                    if (Int32.TryParse(name.Substring(underscoreIndex + 1), out pos) && pos >= 1)
                    {
                        if ((isDigital && pos <= 4) || (!isDigital && pos <= 8))
                        {
                            channelNumber = pos;
                            isChannelName = true;
                        }
                    }
                }
            }
            return isChannelName;
        }
        /// <summary>
        /// Swaps the file's decimal separator for a dot and parses with the invariant culture, so
        /// with decSep "," the text "3,25" gives 3.25. Empty or unparsable text gives 0.
        /// </summary>
        private static double TextToDouble(string text, string decSep)
        {
            double value = 0.0;
            if (!String.IsNullOrEmpty(text))
            {
                if (!String.IsNullOrEmpty(decSep))
                {
                    text = text.Replace(decSep, ".");
                }
                Double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value);
            }

            return value;
        }
        /// <summary>
        /// Fills trace data for each child of the TraceData element whose name parses as a channel,
        /// creating channels missing from settings. Each matched channel gets a fresh
        /// CTScopeTraceData, its Name, Number and IsDigital, a BufferSize and, when NumElements is
        /// positive, that many X and Y points. A missing BufferSize or NumElements attribute stops
        /// processing with its status; children with other names are skipped.
        /// </summary>
        private static Status ProcessCTScopeTraceData(List<CTScopeChannel> channels, Element traceDataElement)
        {
            var status = Status.OK;

            // traceDataElement  <Trace Data decsep="," splitsep="">   (decsep is Decimal SEPERATOR that's one character)
            List<Attribute> attributes = traceDataElement.Attributes;
            string decSep = "";
            // The first attribute of the element is taken as the decimal separator, whatever its
            // name.
            if (attributes.Count > 0)
                decSep = attributes[0].GetValueAsString("");
            else
                status = Status.INVALID_NO_DECSEP_IN_TRACE_DATA;

            if (status == Status.OK)
            {
                List<Element> childElements = traceDataElement.ChildElements; 
                for (int index = 0; index < childElements.Count; index++)
                {
                    var channelElement = childElements[index];
                    var elementName = channelElement.Name;
                    int channelNumber;
                    bool isDigital;

                    if (ChannelName(elementName, out channelNumber, out isDigital))
                    {
                        CTScopeChannel ctChannel = FindOrCreateChannelFor(channels, channelNumber, isDigital);
                        CTScopeTraceData ctTraceData = new CTScopeTraceData();

                        if (ctChannel == null)
                        {
                            status = Status.INVALID_UNABLE_TO_IDENTIFY_CHANNEL_IN_TRACE_DATA;
                            break;
                        }
                        // The element name overwrites the generated name, so the channel keeps the
                        // letter case used in the trace data.
                        ctChannel.Name = elementName;
                        ctChannel.Number = channelNumber;
                        ctChannel.IsDigital = isDigital;
                        ctChannel.TraceData = ctTraceData;
                        Attribute bufferSizeAttr = channelElement.ChildAttributeWithName("BufferSize");
                        if (bufferSizeAttr != null)
                        {
                            ctTraceData.BufferSize = bufferSizeAttr.GetValueAsInt32(0);
                        }
                        else
                        {
                            status = Status.INVALID_NO_BUFFER_SIZE_ATTRIBUTE_IN_TRACE_DATA;
                            break;
                        }
                        Attribute numElementsAttr = channelElement.ChildAttributeWithName("NumElements");
                        int numElements = 0;
                        if (numElementsAttr != null)
                        {
                            numElements = numElementsAttr.GetValueAsInt32(0);
                        }
                        else
                        {
                            status = Status.INVALID_NO_NUM_ELEMENTS_ATTRIBUTE_IN_TRACE_DATA;
                            break;
                        }
                        // With a zero or negative count the channel keeps the empty arrays from
                        // the CTScopeTraceData constructor.
                        if (numElements > 0)
                        {
                            ctTraceData.Xs = new Double[numElements];
                            ctTraceData.Ys = new Double[numElements];
                            // Obtain all of the Co-Ords for our trace 
                            List<Element> coordElements = channelElement.ChildElements;
                            if (coordElements.Count > 0)
                            {
                                int currentIndex = 0;
                                foreach (Element coordElement in coordElements)
                                {
                                    // currentIndex counts children one-based. A child beyond
                                    // numElements ends the loop with a mismatch, and too few
                                    // children are caught after the loop.
                                    currentIndex++;
                                    if (currentIndex > numElements)
                                    {
                                        status = Status.INVALID_NUM_ELEMENTS_DOES_NOT_MATCH_ACTUAL_COORDINATES_IN_TRACE_DATA;
                                        break;
                                    }
                                    Attribute xAttr = coordElement.ChildAttributeWithName("X");
                                    Attribute yAttr = coordElement.ChildAttributeWithName("Y");
                                    // A null X or Y attribute would throw here, which
                                    // LoadCTScopeXML turns into INVALID_UNEXPECTED_EXCEPTION.
                                    var strX = xAttr.GetValueAsString("");
                                    var strY = yAttr.GetValueAsString("");
                                    var dX = TextToDouble(strX, decSep);
                                    var dY = TextToDouble(strY, decSep);
                                    ctTraceData.Xs[currentIndex-1] = dX;
                                    ctTraceData.Ys[currentIndex-1] = dY;
                                }
                                if (currentIndex != numElements)
                                {
                                    status = Status.INVALID_NUM_ELEMENTS_DOES_NOT_MATCH_ACTUAL_COORDINATES_IN_TRACE_DATA;
                                }
                                else // Make sure x does not decrease
                                {
                                    // Forces X to rise strictly by nudging any value not above the
                                    // previous one to 0.0001 past it; for example 0, 1, 1, 0.5
                                    // becomes 0, 1, 1.0001, 1.0002.
                                    double xMax = double.MinValue;
                                    if (ctTraceData.Xs.Length != 0)
                                    {
                                        for (int i = 0; i < ctTraceData.Xs.Length; i++)
                                        {
                                            var xValue = ctTraceData.Xs[i];

                                            if (xValue <= xMax)
                                            {
                                                xValue = xMax + 0.0001;
                                                ctTraceData.Xs[i] = xValue;
                                            }
                                            xMax = xValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Builds a CTScopeData from a parsed document only when every step returns OK; otherwise
        /// scopeFile is null. A root not named Scope, or one without a Settings child, leaves
        /// status OK and gives a scope with no channels and empty info. Trace data is read only
        /// when the TraceData child has a decsep attribute, and any exception becomes
        /// INVALID_UNEXPECTED_EXCEPTION.
        /// </summary>
        public static Status LoadCTScopeXML(XElement xmlDocument, out CTScopeData scopeFile)
        {
            var status = Status.OK;
            var channels = new List<CTScopeChannel>();
            string info = string.Empty;

            try
            {
                if (xmlDocument != null)
                {
	                Element xmlDoc = Element.FromXmlElement(xmlDocument);
                    if (xmlDoc?.Name.Equals("Scope") == true)
                    {
                        Element settings = xmlDoc.ChildElementWithName("Settings");

                        if (settings != null)
                        {
                            // Settings run first, so the channels they create, with their menu,
                            // parameter and scaling values, are matched by name when trace data is
                            // attached.
                            status = ProcessCTScopeSettings(channels, settings.GetValueAsString(""), out info);
                            if (status == Status.OK)
                            {
                                Element traceData = xmlDoc.ChildElementWithName("TraceData");

                                if (traceData != null && traceData.ChildAttributeWithName("decsep") != null)
                                {
                                    List<Element> traceChannels = traceData.ChildElements;
                                    foreach (Element channel in traceChannels)
                                    {
                                        // Each call handles the whole TraceData element, and a
                                        // non-OK status ends the loop.
                                        status = ProcessCTScopeTraceData(channels, traceData);
                                        if (status != Status.OK)
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                status = Status.INVALID_UNEXPECTED_EXCEPTION;
            }
            if (status == Status.OK)
            {
                scopeFile = new CTScopeData(channels);
                scopeFile.Info = info;
            }
            else
                scopeFile = null;

            return status;
        }
        /// <summary>
        /// Exceptions from reading or parsing the file become INVALID_EXCEPTION_LOADING_FILE.
        /// Errors inside LoadCTScopeXML arrive as its own status codes because it catches its own
        /// exceptions.
        /// </summary>
        public static Status LoadCTScopeFile(String path, out CTScopeData scopeFile)
        {
            Status status = Status.OK;
            scopeFile = null;

            try
            {
				status = LoadCTScopeXML(XElement.Load(path), out scopeFile);
            }
            catch (Exception)
            {
                status = Status.INVALID_EXCEPTION_LOADING_FILE;
            }
            return status;
        }   
    }
}
