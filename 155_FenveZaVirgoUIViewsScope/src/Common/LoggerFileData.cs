using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenveZa.Virgo.UI.Views.Scope.Converter;
using System.Collections.ObjectModel;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.Scope.Strings;

namespace FenveZa.Virgo.UI.Views.Scope.Common
{
    /// <summary>
    /// File content
    /// Bytes      Description
    /// 1:4        Size of scope file*
    /// 5:8        CRC for the whole file*
    /// 9:12       Start of data in file*
    /// 13: 16     Trigger point (“Sample No.”) = (Modulo of samples per trace with 65536) + 1
    /// 17: 20     Sample No. of trigger point (offset to starting point of data)
    /// 21: 24     Sample density (100us, 1ms, 10ms)
    /// 25: 28     Trigger time (date)
    /// 29: 32     Trigger time (time)
    /// 33: 36     Recording mode
    /// 37: 40     No. of traces
    /// 41: 44     Version of file format (set to '1')
    /// 45: 48     Drive ID (MSBs) = (3000001000 div 2^32)
    /// 49: 52     Drive ID (LSBs) = (3000001000 mod 2^32)
    /// 53:56      Start of additional data (USER_PARAM_SLOT_OFFSET - 50 INT16)
    /// 57:64      Empty (errata)
    /// 65:68      1st trace number of samples
    /// start +1: +244 - 1st trace data samples
    /// </summary>
    public class LoggerFileData
    {
        public const string Gt8DriveScopeFile = "/scope/00";
        private string Trace1ParameterSlot { get; set; }
        private string Trace2ParameterSlot { get; set; }
        private string Trace3ParameterSlot { get; set; }
        private string Trace4ParameterSlot { get; set; }
        private readonly string _dateFormat = string.Empty;
        const string UsDateFormat = "MMddyy";      //month - day - year
        const string UkDateFormat = "ddMMyy";      //day - month - year
        const string TimeStampFormat = "yyyy/MM/dd - HH:mm:ss.fff";
        private const string PreTriggeredData = "0";
        private const string TriggeredData = "1";

        private int _additionalDataOffset = 0;
        private bool _isCSVFileFormatInitialized = false;
        private string _csvFileContent = string.Empty;

        List<double> _minValuesInTraces = new List<double>();
        List<double> _maxValuesInTraces = new List<double>();
        ObservableCollection<KeyValue1Value2<double, double, double>> _dataValuesTrace1;
        ObservableCollection<KeyValue1Value2<double, double, double>> _dataValuesTrace2;
        ObservableCollection<KeyValue1Value2<double, double, double>> _dataValuesTrace3;
        ObservableCollection<KeyValue1Value2<double, double, double>> _dataValuesTrace4;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerFileData"/> class.
        /// </summary>
        public LoggerFileData(IDevice device)
        {
            GUID = Guid.NewGuid();
            // Status stays OtherError until a load changes it.
            Status = LoggerFileDataStatus.OtherError;
            Device = device;
            DriveFilePath = Gt8DriveScopeFile;
            // A DateFormat value of 0 means ddMMyy. Any other value means MMddyy, and this choice
            // decides how the trigger date bytes are read.
            _dateFormat = device.Parameter("DateFormat").Value.AsInt == 0 ? UkDateFormat : UsDateFormat;
        }

        /// <summary>
        /// Computes the NV media card file path.
        /// </summary>
        /// <param name="fileNumber">The file number.</param>
        /// <returns></returns>
        public string ComputeNVMediaCardFilePath(int fileNumber)
        {
            // The number is padded to two digits. For example, 5 gives
            // "/fs/MCDF/scope/SCP0005.DAT" and 123 gives "SCP00123.DAT".
            return ComputeNVMediaCardFilePath(string.Format("SCP00{0}.DAT", fileNumber.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0')));
        }

        /// <summary>
        /// Computes the NV media card file path.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public string ComputeNVMediaCardFilePath(string filename)
        {
            return string.Format("/fs/MCDF/scope/{0}", filename);
        }

        /// <summary>
        /// Loads the data from file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool LoadDataFromFile(string filename, out string errorMessage)
        {
            Status = LoggerFileDataStatus.ExtractingData;

            // begin
            bool initSucess = true;
            errorMessage = string.Empty;
            // The chart cache, the min/max lists and the CSV flag must be cleared before reading,
            // because they are built from the previous file's data.
            ResetData();

            try
            {
                // Read file content from file
                using (FileStream sourceStream = File.OpenRead(filename))
                {
                    FileContent = new MemoryStream();
                    FileContent.SetLength(sourceStream.Length);
                    // SetLength sized the internal buffer to the file length, so Read can fill
                    // GetBuffer() directly.
                    sourceStream.Read(FileContent.GetBuffer(), 0, (int)sourceStream.Length);
                    FileContent.Flush();
                    sourceStream.Close();
                }

                if (FileContent != null)
                {
                    FileContent.Position = 0;

                    // initialize trigger point
                    TriggerPointAsTimeBase = -1;

                    // duplicate the file content (FileContent) stream because create a stream siblings
                    MemoryStream destinationStream = new MemoryStream();
                    // Reading from a copy matters because disposing the BinaryReader below also
                    // closes destinationStream. FileContent stays open, so SaveOriginalFileToDisk
                    // can still write it out.
                    FileContent.CopyTo(destinationStream);
                    destinationStream.Position = 0;

                    // Just make sure FileContent.Position == destinationStream.Position
                    FileContent.Position = 0;

                    using (BinaryReader reader = new BinaryReader(destinationStream))
                    {
                        Size = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        CRC32 = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        StartOfData = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        TriggerPoint = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        NoDataSamplesTrees = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        TimeBase = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        // C# evaluates arguments left to right, so the date word is read before
                        // the time word, matching the header order.
                        TrigerPointDateTime = Helpers.ConvertByteArrayToDateTime(reader.ReadBytes(4), reader.ReadBytes(4), _dateFormat);

                        RecordingMode = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        NoOfTraces = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));

                        FileFormatVersion = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4)).ToString(CultureInfo.InvariantCulture);
                        // The two 32-bit halves are combined in decimal, not as a 64-bit value.
                        // For example, a high part of 3 and a low part of 1000 give "3000001000".
                        DriveID = ((Convert.ToInt64(Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4))) * 1000000000) +
                                   Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4))).ToString(CultureInfo.InvariantCulture);

                        // This is compared with the reader position after the traces are read, so
                        // it is an absolute byte offset into the file.
                        _additionalDataOffset = Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4));
                        // After these 8 bytes the reader is at byte offset 64, where the first
                        // trace's sample count starts.
                        EmptySpace = reader.ReadBytes(8);

                        Traces = new List<Trace>();

                        // loop for number of traces and read trace details
                        for (int i = 0; i < NoOfTraces; i++)
                        {
                            // The 4-byte sample count is read first, so Trace receives the reader
                            // already positioned past the count.
                            Trace trace = new Trace(reader, Helpers.ConvertByteArrayToInt32(reader.ReadBytes(4)));

                            try
                            {
                                trace.ReadDataForTrace();
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }

                            Traces.Add(trace);
                        }

                        // and now since _additionalDataOffset has been determined
                        // check to see if binary coded slot and parameter number are included in the file
                        if (_additionalDataOffset == reader.BaseStream.Position)
                        {
                            // slot is byte 1, parameter is byte 3, data format is byte 3
                            Trace1ParameterSlot = reader.ReadByte().ToString(CultureInfo.InvariantCulture);  /* slot is byte 1 */
                            // Each trace takes 4 bytes here: the slot byte, one byte and a 16-bit
                            // value, and the last two are passed to ParameterNumber.CreatePValue.
                            // This block is read only when the traces end exactly at
                            // _additionalDataOffset. Otherwise the slot and source fields keep
                            // their earlier values and still appear in the CSV header.
                            Trace1SourceParameter = ParameterNumber.CreatePValue(Convert.ToInt32(reader.ReadByte()), Helpers.ConvertByteArrayToInt16(reader.ReadBytes(2)), 3).ToString(CultureInfo.InvariantCulture);

                            Trace2ParameterSlot = reader.ReadByte().ToString(CultureInfo.InvariantCulture); /* slot is byte 1 */
                            Trace2SourceParameter = ParameterNumber.CreatePValue(Convert.ToInt32(reader.ReadByte()), Helpers.ConvertByteArrayToInt16(reader.ReadBytes(2)), 3).ToString(CultureInfo.InvariantCulture);  /* parameter number (2 bytes) */

                            Trace3ParameterSlot = reader.ReadByte().ToString(CultureInfo.InvariantCulture);  /* slot is byte 1 */
                            Trace3SourceParameter = ParameterNumber.CreatePValue(Convert.ToInt32(reader.ReadByte()), Helpers.ConvertByteArrayToInt16(reader.ReadBytes(2)), 3).ToString(CultureInfo.InvariantCulture);  /* parameter number (2 bytes) */

                            Trace4ParameterSlot = reader.ReadByte().ToString(CultureInfo.InvariantCulture); /* slot is byte 1 */
                            Trace4SourceParameter = ParameterNumber.CreatePValue(Convert.ToInt32(reader.ReadByte()), Helpers.ConvertByteArrayToInt16(reader.ReadBytes(2)), 3).ToString(CultureInfo.InvariantCulture);  /* parameter number (2 bytes) */
                        }
                    }

                    // This must run exactly once per load and before SetMaxAbsoluteValuesInTraces.
                    // The chart points are cached from TraceData and TriggerPoint on first access,
                    // so building them before the rotation would fix them at the unrotated times.
                    // Running it a second time would rotate the data again.
                    ArrangeTracesBasedOnStartOfData();
                    // This reads all four DataValuesTrace getters, and they index Traces[0..3]
                    // directly. A file with fewer than four traces throws here, lands in the catch
                    // and makes the load return false.
                    SetMaxAbsoluteValuesInTraces();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a short read or too few traces, ends here. Traces keeps
                // whatever traces were added before the failure.
                errorMessage = ex.Message;
                initSucess = false;
            }

            return initSucess;
        }

        #region File Converter

        /// <summary>
        /// Exports the data to disk.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="fileExportType">Type of the file export.</param>
        /// <returns>true if operation succeded; PRovides the error message related to the failure if operation failed.</returns>
        public bool ExportDataToDisk(string filename, out string errorMessage, FileExportType fileExportType)
        {
            if (fileExportType == FileExportType.CSVFormat)
            {
                return CreateCsvFileFormat(filename, out errorMessage);
            }

            return SaveOriginalFileToDisk(filename, out errorMessage);
        }

        public bool CreateCsvFormat(out string csvFileContent, out string statusMessage)
        {
            // When called from CreateCsvFileFormat, csvFileContent is the _csvFileContent field
            // itself. This assignment therefore already clears the field, and the comparison at
            // the end compares the field with itself.
            csvFileContent = string.Empty;

            // A CSV already built for the current load is returned as is until ResetData or a
            // failed write clears the flag.
            if (_isCSVFileFormatInitialized)
            {
                try
                {
                    csvFileContent = _csvFileContent;
                    statusMessage = string.Empty;
                    return true;
                }
                catch (Exception)
                {
                    /* _csvFileContent is not accessable */
                }
            }

            bool success = false;
            statusMessage = string.Empty;

            // Traces is read outside the try, so a load must have created it before this is
            // called.
            if (Traces.Count == 0)
            {
                statusMessage = SR.Scope_NoDataAvailable;
            }
            else
            {
                CsvWriter writer = new CsvWriter();
                try
                {
                    _csvFileContent = string.Empty;
                    CsvDataRow row = new CsvDataRow();
                    row.Add(SR.CSVHeaderTextSampleSerialTime);                 //Sample serial time
                    row.Add(string.Format(SR.CSVHeaderTextDriveID, DriveID));  //Drive ID [10 digit]
                    row.Add(string.Format(SR.CSVHeaderTextTrace1, Trace1SourceParameter, Trace1ParameterSlot));//Trace 1 value <Parameter number and slot number>
                    row.Add(string.Format(SR.CSVHeaderTextTrace2, Trace2SourceParameter, Trace2ParameterSlot));//Trace 2 value <Parameter number and slot number>
                    row.Add(string.Format(SR.CSVHeaderTextTrace3, Trace3SourceParameter, Trace3ParameterSlot));//Trace 3 value <Parameter number and slot number>
                    row.Add(string.Format(SR.CSVHeaderTextTrace4, Trace4SourceParameter, Trace4ParameterSlot));//Trace 4 value <Parameter number and slot number>
                    row.Add(SR.CSVHeaderTextSampleTimeStamp);
                    writer.WriteRow(row);

                    // The rows run to the longest trace, while the four columns below always index
                    // Traces[0..3].
                    int dataCount = Traces[0].TraceData.Count;

                    // this is consistent over 4 traces recorded - while scope has a trace, data count will all be same
                    for (int i = 1; i < NoOfTraces; i++)
                    {
                        if (Traces[i].TraceData.Count > dataCount)
                        {
                            dataCount = Traces[i].TraceData.Count;
                        }
                    }

                    // Serial time is zero at row TriggerPoint - 1, which is also the first row
                    // flagged as triggered. For example, with TriggerPoint 3 and TimeBase 100, the
                    // rows start at -200, -100, 0, 100.
                    int serailTime = -((TriggerPoint - 1) * TimeBase);
                    int milliSecondsComponent = 0;
                    int messageSerailTime = 0; /* to compute TimeStamp */
                    double timeStamp = 0; /* to get Millisecond component  */

                    for (int i = 0; i < dataCount; i++)
                    {
                        row = new CsvDataRow();
                        row.Add(serailTime.ToString(CultureInfo.InvariantCulture));
                        // Rows before index TriggerPoint - 1 are marked "0" and the rest "1".
                        row.Add((i < (TriggerPoint - 1)) ? PreTriggeredData : TriggeredData);

                        // trace1Data
                        if (i < Traces[0].TraceData.Count)
                        {
                            // A trace shorter than dataCount leaves its cell empty, so every row
                            // keeps seven columns.
                            dynamic trace1Data = Traces[0].TraceData[i];
                            trace1Data = trace1Data / Traces[0].DecimalDataMultiplier;
                            row.Add(trace1Data.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // if there are no data samples , simply ignore it
                            row.Add(string.Empty);
                        }

                        // trace2Data
                        if (i < Traces[1].TraceData.Count)
                        {
                            dynamic trace2Data = Traces[1].TraceData[i];
                            trace2Data = trace2Data / Traces[1].DecimalDataMultiplier;
                            row.Add(trace2Data.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // if there are no data samples , simply ignore it
                            row.Add(string.Empty);
                        }

                        // trace3Data
                        if (i < Traces[2].TraceData.Count)
                        {
                            dynamic trace3Data = Traces[2].TraceData[i];
                            trace3Data = trace3Data / Traces[2].DecimalDataMultiplier;
                            row.Add(trace3Data.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // if there are no data samples , simply ignore it
                            row.Add(string.Empty);
                        }

                        // trace4Data
                        if (i < Traces[3].TraceData.Count)
                        {
                            dynamic trace4Data = Traces[3].TraceData[i];
                            trace4Data = trace4Data / Traces[3].DecimalDataMultiplier;
                            row.Add(trace4Data.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // if there are no data samples , simply ignore it
                            row.Add(string.Empty);
                        }

                        // The arithmetic treats TimeBase as microseconds. Whole milliseconds go
                        // into the .fff part and the remainder is appended as three more digits.
                        // For example, with TimeBase 100 at row 13, the value is 1300, so 1 ms is
                        // added and "300" is appended, giving "...ss.001300". Row 0 is exactly
                        // TrigerPointDateTime followed by "000".
                        row.Add(string.Format("{0}{1}", TrigerPointDateTime.AddMilliseconds(timeStamp).ToString(TimeStampFormat), milliSecondsComponent.ToString().PadLeft(3, '0')));
                        writer.WriteRow(row);
                        serailTime = serailTime + TimeBase;
                        messageSerailTime = messageSerailTime + TimeBase;

                        double temp = (double)messageSerailTime / 1000;
                        timeStamp = Math.Truncate(temp);
                        // Convert.ToInt32 rounds to the nearest integer instead of truncating, so
                        // float noise such as 299.99999 still gives 300.
                        milliSecondsComponent = Convert.ToInt32((temp - timeStamp) * 1000);
                    }

                    csvFileContent = writer.FileContent;
                    success = true;
                    _isCSVFileFormatInitialized = true; /* only set entire CSV file format is initialized successfully */
                }
                catch (Exception ex)
                {
                    statusMessage = ex.Message;
                    if (writer != null)
                    {
                        writer.Clear();
                    }
                }
            }

            // The new text is kept so that the next cached call returns the same content.
            if ((csvFileContent != string.Empty) && (!csvFileContent.Equals(_csvFileContent)))
            {
                _csvFileContent = csvFileContent;
            }

            return success;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        public Guid GUID { get; set; }

        /// <summary>
        /// Gets or sets the path and filename for the MCDF file.
        /// </summary>
        /// <value>
        /// The drive file path.
        /// </value>
        public string DriveFilePath { get; set; }

        /// <summary>
        /// Index 0 to 3 matches trace 1 to 4.
        /// </summary>
        public List<double> MaxValuesInTraces
        {
            get
            {
                return _maxValuesInTraces;
            }

            set
            {
                _maxValuesInTraces = value;
            }
        }

        public List<double> MinValuesInTraces
        {
            get
            {
                return _minValuesInTraces;
            }

            set
            {
                _minValuesInTraces = value;
            }
        }

        public ObservableCollection<KeyValue1Value2<double, double, double>> DataValuesTrace1
        {
            get
            {
                // The points are built on first access from the current TriggerPoint and TimeBase
                // and kept until ResetData. A null result is not cached, so it is rebuilt on every
                // access.
                return _dataValuesTrace1 ?? (_dataValuesTrace1 = GetDataForTrace(0));
            }
        }

        public ObservableCollection<KeyValue1Value2<double, double, double>> DataValuesTrace2
        {
            get
            {
                return _dataValuesTrace2 ?? (_dataValuesTrace2 = GetDataForTrace(1));
            }
        }

        public ObservableCollection<KeyValue1Value2<double, double, double>> DataValuesTrace3
        {
            get
            {
                return _dataValuesTrace3 ?? (_dataValuesTrace3 = GetDataForTrace(2));
            }
        }

        public ObservableCollection<KeyValue1Value2<double, double, double>> DataValuesTrace4
        {
            get
            {
                return _dataValuesTrace4 ?? (_dataValuesTrace4 = GetDataForTrace(3));
            }
        }

        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the content of the file.
        /// </summary>
        /// <value>
        /// The content of the file.
        /// </value>
        public MemoryStream FileContent { get; set; }

        /// <summary>
        /// Gets or sets the size of the scope file [bytes 0:3].
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets the CRC for the whole file [bytes 4:7].
        /// </summary>
        /// <value>
        /// The size of the file.
        /// </value>
        public int CRC32 { get; set; }

        /// <summary>
        /// Gets or sets the start of data in file [bytes 8:11]
        /// </summary>
        /// <value>
        /// The start of data.
        /// </value>
        public int StartOfData { get; set; }

        /// <summary>
        /// Gets or sets the trigger point ("Sample No.") [bytes 12:15] = (Modulo of samples per trace with 65536) + 1
        /// </summary>
        /// <value>
        /// The trigger point.
        /// </value>
        public int TriggerPoint { get; set; }

        /// <summary>
        /// Gets or sets the trigger time base(sample density (100us, 1ms, 10ms) * trigger point) [bytes 16:19].
        /// </summary>
        /// <value>
        /// The trigger time base.
        /// </value>
        public int TriggerPointAsTimeBase { get; set; }

        /// <summary>
        /// Gets or sets the no data samples trees.
        /// </summary>
        /// <value>
        /// The no data samples trees.
        /// </value>
        public int NoDataSamplesTrees { get; set; }

        /// <summary>
        /// Gets or sets the time base [bytes 20:23].
        /// </summary>
        /// <value>
        /// The time base.
        /// </value>
        public int TimeBase { get; set; }

        /// <summary>
        /// Gets or sets the trigger date time [bytes 24:31]
        /// </summary>
        /// <value>
        /// The trigger date time.
        /// </value>
        public DateTime TrigerPointDateTime { get; set; }

        /// <summary>
        /// Gets or sets the recording mode (byte 32:35)
        /// </summary>
        /// <value>
        /// The recording mode.
        /// </value>
        public int RecordingMode { get; set; }

        /// <summary>
        /// Gets or sets the no of traces (byte 36:39).
        /// </summary>
        /// <value>
        /// The no of traces.
        /// </value>
        public int NoOfTraces { get; set; }

        /// <summary>
        /// Gets or sets the empty space [bytes 48:55].
        /// </summary>
        /// <value>
        /// The empty space.
        /// </value>
        public byte[] EmptySpace { get; set; }

        /// <summary>
        /// Gets or sets the drive ID (byte 44:51) = (3000001000 div 2^32) + (3000001000 mod 2^32).
        /// </summary>
        /// <value>
        /// The drive ID.
        /// </value>
        public string DriveID { get; set; }

        /// <summary>
        /// Gets or sets the version of file format (byte 40:43).
        /// </summary>
        /// <value>
        /// Version of file format.
        /// </value>
        string FileFormatVersion { get; set; }

        /// <summary>
        /// Gets or sets the traces which holds all the details related to trace and all the trace data.
        /// </summary>
        /// <value>
        /// The traces.
        /// </value>
        public List<Trace> Traces { get; set; }

        /// <summary>
        /// Gets or sets the status of file data - returns whether both reading and initialization of file was completed.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public LoggerFileDataStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string LoggerFileDataStatusMessage { get; set; }

        /// <summary>
        /// Gets or sets the name of the trace1_ source parameter from additional data after 68 bytes.
        /// </summary>
        /// <value>
        /// The name of the trace1_ source parameter.
        /// </value>
        public string Trace1SourceParameter { get; set; }

        /// <summary>
        /// Gets or sets the name of the trace2_ source parameter from additional data after 68 bytes.
        /// </summary>
        /// <value>
        /// The name of the trace2_ source parameter.
        /// </value>
        public string Trace2SourceParameter { get; set; }

        /// <summary>
        /// Gets or sets the name of the trace3_ source parameter from additional data after 68 bytes.
        /// </summary>
        /// <value>
        /// The name of the trace3_ source parameter.
        /// </value>
        public string Trace3SourceParameter { get; set; }

        /// <summary>
        /// Gets or sets the name of the trace4_ source parameter from additional data after 68 bytes.
        /// </summary>
        /// <value>
        /// The name of the trace4_ source parameter.
        /// </value>
        public string Trace4SourceParameter { get; set; }

        /// <summary>
        /// Gets or sets the trace1 maximum value.
        /// </summary>
        /// <value>
        /// The trace1 maximum value.
        /// </value>
        public double Trace1MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the trace2 maximum value.
        /// </summary>
        /// <value>
        /// The trace2 maximum value.
        /// </value>
        public double Trace2MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the trace3 maximum value.
        /// </summary>
        /// <value>
        /// The trace3 maximum value.
        /// </value>
        public double Trace3MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the trace4 maximum value.
        /// </summary>
        /// <value>
        /// The trace4 maximum value.
        /// </value>
        public double Trace4MaximumValue { get; set; }

        #endregion

        #region Private Methods

        private void ArrangeTracesBasedOnStartOfData()
        {
            int maximumTraceCount = 0;

            for (int trace = 0; trace < NoOfTraces; trace++)
            {
                if (Traces[trace].TraceData.Count > maximumTraceCount)
                {
                    maximumTraceCount = Traces[trace].TraceData.Count;
                }

                // A trace no longer than StartOfData is left unrotated, while TriggerPoint is
                // still shifted for all traces.
                if (Traces[trace].TraceData.Count > StartOfData)
                {
                    ArrangeTraceBasedOnStartOfData(Traces[trace].TraceData);
                }
            }

            // Traces are rotated by StartOfData samples, so the trigger index moves back by the
            // same amount and wraps around the longest trace when it goes negative. For example,
            // with 1000 samples, StartOfData 600 and TriggerPoint 200: 200 - 600 = -400, and 1000
            // - 400 = 600.
            TriggerPoint -= StartOfData;
            if (TriggerPoint < 0)
            {
                TriggerPoint = maximumTraceCount + TriggerPoint;
            }
        }

        /// <summary>
        /// Rotates the list left by StartOfData items in place. StartOfData is used here as a
        /// sample count, and the list must hold more than StartOfData items, which the caller
        /// checks.
        /// </summary>
        private void ArrangeTraceBasedOnStartOfData(System.Collections.IList traceData)
        {
            for (int i = 0; i < StartOfData; i++)
            {
                // Copy the first StartOfData items to the end before removing any, because the
                // indexes here refer to the original positions. For example, [a,b,c,d,e] with
                // StartOfData 2 becomes [a,b,c,d,e,a,b] and then [c,d,e,a,b].
                traceData.Add(traceData[i]);
            }

            for (int i = 0; i < StartOfData; i++)
            {
                traceData.RemoveAt(0);
            }
        }

        /// <summary>
        /// Gets the data for trace.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private ObservableCollection<KeyValue1Value2<double, double, double>> GetDataForTrace(int index)
        {
            ObservableCollection<KeyValue1Value2<double, double, double>> dataValuesTrace = null;

            // Returns null when no file has been loaded. Traces[index] throws if there are fewer
            // than index + 1 traces.
            if (Traces != null && Traces[index].TraceData != null)
            {
                dataValuesTrace = new ObservableCollection<KeyValue1Value2<double, double, double>>();

                dynamic dataValue;
                // Chart time is zero at index TriggerPoint and is divided by 1000 for the key. For
                // example, with TriggerPoint 3 and TimeBase 100, the keys run -0.3, -0.2, -0.1, 0,
                // 0.1.
                int time = -TriggerPoint * TimeBase;
                TriggerPointAsTimeBase = 0;
                for (int i = 0; i < Traces[index].TraceData.Count; i++)
                {
                    dataValue = Traces[index].TraceData[i];
                    // The third value is always 0.
                    dataValuesTrace.Add(new KeyValue1Value2<double, double, double>((time / 1000.00), Convert.ToDouble(dataValue / Traces[index].DecimalDataMultiplier), 0));
                    time = time + TimeBase;
                }
            }

            return dataValuesTrace;
        }

        private void ResetData()
        {
            _isCSVFileFormatInitialized = false;
            _dataValuesTrace1 = _dataValuesTrace2 = _dataValuesTrace3 = _dataValuesTrace4 = null;
            // SetMaxAbsoluteValuesInTraces appends to these lists, so without clearing them a
            // reload would push the new entries past index 3.
            _maxValuesInTraces.Clear();
            _minValuesInTraces.Clear();
        }

        private void SetMaxAbsoluteValuesInTraces()
        {

            // The lists end up with exactly four entries, indexed by trace. They hold the signed
            // minimum and maximum of Value1, and an empty trace gives 0 for both.
            if (DataValuesTrace1.Count > 0)
            {
                _maxValuesInTraces.Add(DataValuesTrace1.Select(item => item.Value1).Max());
                _minValuesInTraces.Add(DataValuesTrace1.Select(item => item.Value1).Min());
            }
            else
            {
                _maxValuesInTraces.Add(0);
                _minValuesInTraces.Add(0);
            }

            if (DataValuesTrace2.Count > 0)
            {
                _maxValuesInTraces.Add(DataValuesTrace2.Select(item => item.Value1).Max());
                _minValuesInTraces.Add(DataValuesTrace2.Select(item => item.Value1).Min());
            }
            else
            {
                _maxValuesInTraces.Add(0);
                _minValuesInTraces.Add(0);
            }

            if (DataValuesTrace3.Count > 0)
            {
                _maxValuesInTraces.Add(DataValuesTrace3.Select(item => item.Value1).Max());
                _minValuesInTraces.Add(DataValuesTrace3.Select(item => item.Value1).Min());
            }
            else
            {
                _maxValuesInTraces.Add(0);
                _minValuesInTraces.Add(0);
            }

            if (DataValuesTrace4.Count > 0)
            {
                _maxValuesInTraces.Add(DataValuesTrace4.Select(item => item.Value1).Max());
                _minValuesInTraces.Add(DataValuesTrace4.Select(item => item.Value1).Min());
            }
            else
            {
                _maxValuesInTraces.Add(0);
                _minValuesInTraces.Add(0);
            }
        }

        /// <summary>
        /// Creates the CSV file format.
        /// </summary>
        /// <param name="outputFilename">The output filename.</param>
        /// <param name="statusMessage">The error message.</param>
        /// <returns></returns>
        private bool CreateCsvFileFormat(string outputFilename, out string statusMessage)
        {
            bool success = true;
            statusMessage = string.Empty;

            if (_isCSVFileFormatInitialized == false)
            {
                // _csvFileContent is passed as the out argument, so the field receives the built
                // text directly.
                success = CreateCsvFormat(out _csvFileContent, out statusMessage);
            }

            if (success == true)
            {
                try
                {
                    File.WriteAllText(outputFilename, _csvFileContent);
                }
                catch (Exception ex)
                {
                    success = false;
                    statusMessage = string.Format(SR.ExportToCSVFileCreationError, ex.Message);
                    // Clearing the flag forces the next export to rebuild the CSV.
                    _isCSVFileFormatInitialized = false;
                }
            }
            else
            {
                statusMessage = string.Format(SR.ExportToCSVFileCreationError, statusMessage);
                _isCSVFileFormatInitialized = false; // just make sure property variable is not set
            }

            return success;
        }

        /// <summary>
        /// Saves the original file to disk.
        /// </summary>
        /// <param name="outputFilename">The output filename.</param>
        /// <param name="statusMessage">The error message.</param>
        /// <returns></returns>
        private bool SaveOriginalFileToDisk(string outputFilename, out string statusMessage)
        {
            bool success = true;
            statusMessage = string.Empty;

            if (FileContent != null)
            {
                try
                {
                    FileContent.Position = 0;

                    using (FileStream fileStream = new FileStream(outputFilename, FileMode.Create, FileAccess.Write))
                    {
                        // WriteTo writes the whole loaded byte image, header and CRC included, and
                        // FileMode.Create overwrites any existing file.
                        FileContent.WriteTo(fileStream);
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    statusMessage = string.Format(SR.ExportToBinaryFormatError, ex.Message);
                }
            }
            else
            {
                success = false;
                statusMessage = string.Format(SR.ExportToBinaryFormatError, SR.Scope_NoDataAvailable);
            }

            return success;
        }

        #endregion
    }
}
