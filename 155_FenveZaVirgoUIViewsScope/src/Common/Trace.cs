/*
 * Reads one trace from a binary stream. The constructor reads a two-value header (a type code and
 * a decimal-place count) and creates an empty list of the matching type. ReadDataForTrace then
 * reads the samples into that list. The constructor must run first: it moves the shared reader to
 * the samples and sets the sample width and the remaining byte count that ReadDataForTrace loops
 * on.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

#endregion

namespace FenveZa.Virgo.UI.Views.Scope.Common
{
    public class Trace
    {
        /// <summary>
        /// Width in bytes of one sample, set from the type code; ReadDataForTrace subtracts it from
        /// Size after each read.
        /// </summary>
        private readonly int _traceDataSize;
        private readonly BinaryReader _streamOfData;

        public Trace(BinaryReader binaryReader, int size)
        {
            _streamOfData = binaryReader;
            // Size is the remaining sample byte count that ReadDataForTrace counts down; it starts
            // at the passed size less 8.
            Size = size - 8;
            SizeOfTraceData = Helpers.ConvertByteArrayToInt16(_streamOfData.ReadBytes(2));
            NoDecimalPlaces = Helpers.ConvertByteArrayToInt16(_streamOfData.ReadBytes(2));
            // For example, 2 decimal places gives a multiplier of 100.
            DecimalDataMultiplier = Math.Pow(10, NoDecimalPlaces);

            // Codes 0 to 5 choose the sample type and width; any other code falls back to the
            // 1-byte signed type, the same as code 4.
            switch (SizeOfTraceData)
            {
                case 0:
                    TraceDataType = Type.GetType("System.Int32");
                    _traceDataSize = 4;
                    break;
                case 1:
                    TraceDataType = Type.GetType("System.UInt32");
                    _traceDataSize = 4;
                    break;
                case 2:
                    TraceDataType = Type.GetType("System.Int16");
                    _traceDataSize = 2;
                    break;
                case 3:
                    TraceDataType = Type.GetType("System.UInt16");
                    _traceDataSize = 2;
                    break;
                case 4:
                    TraceDataType = Type.GetType("System.SByte");
                    _traceDataSize = 1;
                    break;
                case 5:
                    TraceDataType = Type.GetType("System.Byte");
                    _traceDataSize = 1;
                    break;
                default:
                    TraceDataType = Type.GetType("System.SByte");
                    _traceDataSize = 1;
                    break;
            }
                        
            // Building a List of the exact chosen type through reflection means TraceData.Add
            // accepts only values boxed as that type.
            Type list = typeof (List<>).MakeGenericType(new[] {TraceDataType});
            TraceData = (IList) Activator.CreateInstance(list);
        }

        public Type TraceDataType { get; set; }

        public int Size { get; set; }

        public short SizeOfTraceData { get; set; }

        public short NoDecimalPlaces { get; set; }

        public Double DecimalDataMultiplier { get; set; }

        public IList TraceData { get; set; }
       
        public void ReadDataForTrace()
        {
            try
            {
                // Each pass reads one sample and lowers Size by its width; for example, Size 8
                // with Int16 samples yields four values, and the loop ends once Size is zero or
                // below.
                while (Size > 0)
                {
                    if (TraceDataType != null && TraceDataType.FullName != null)
                    {
                        if (string.CompareOrdinal(TraceDataType.FullName, "System.Int32") == 0)
                        {
                            TraceData.Add(Helpers.ConvertByteArrayToInt32(_streamOfData.ReadBytes(_traceDataSize)));
                        }
                        else if (string.CompareOrdinal(TraceDataType.FullName, "System.UInt32") == 0)
                        {
                            TraceData.Add(Helpers.ConvertByteArrayToUInt32(_streamOfData.ReadBytes(_traceDataSize)));
                        }
                        else if (string.CompareOrdinal(TraceDataType.FullName, "System.Int16") == 0)
                        {
                            TraceData.Add(Helpers.ConvertByteArrayToInt16(_streamOfData.ReadBytes(_traceDataSize)));
                        }
                        else if (string.CompareOrdinal(TraceDataType.FullName, "System.UInt16") == 0)
                        {
                            TraceData.Add(Helpers.ConvertByteArrayToUInt16(_streamOfData.ReadBytes(_traceDataSize)));
                        }
                        else if (string.CompareOrdinal(TraceDataType.FullName, "System.SByte") == 0)
                        {
                            // The cast is needed because a List<sbyte> behind IList rejects the
                            // boxed byte that ReadByte returns.
                            TraceData.Add((sbyte)_streamOfData.ReadByte());
                        }
                        else
                        {
                            // Only the Byte type reaches this branch, so the uncast byte matches
                            // the list.
                            TraceData.Add(_streamOfData.ReadByte());
                        }
                        Size = Size - _traceDataSize;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
