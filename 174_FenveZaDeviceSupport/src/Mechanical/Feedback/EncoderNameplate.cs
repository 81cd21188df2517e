/*
 * Parses an encoder nameplate byte block into parameter values and header flags during
 * construction. The block opens with a big-endian record count, a four-byte field and an options
 * word; bit 0 of the options selects a longer header with a marker, version and motor text,
 * otherwise a shorter fixed layout is read. Both layouts continue with records stored in
 * EncoderValues. IsValidData becomes true only when parsing reaches its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Mechanical.Feedback
{
    internal class EncoderNameplate : IEncoderNameplate
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// MaxSupportedValues caps the record count and MaxDataSize caps the block length in bytes.
        /// </summary>
        private const int MaxSupportedValues = 168;
        private const int MaxDataSize = 1024;

        public string MotorInformation { get; private set; }
        public bool IsValidData { get; private set; }
        public bool AutoLoaded { get; private set; }
        public DriveModes SpecifiedMode { get; private set; }
        public byte Version { get; private set; }
        public byte[] Data { get; }
        public IDictionary<IParameterReference, PValue> EncoderValues { get; }

        public EncoderNameplate(byte[] data)
        {
            Data = data;

            EncoderValues = new Dictionary<IParameterReference, PValue>();

            if (Data != null)
            {
                Load();
            }
        }

        private static bool IsBitSet(int value, int position)
        {
            return (value & (1 << position)) != 0;
        }

        private void Load()
        {
            try
            {
                var readBytes = Data?.ToArray();
                // A block over 1024 bytes is ignored without a log entry, leaving IsValidData
                // false.
                if (readBytes != null && readBytes.Length <= MaxDataSize)
                {
                    var currentPosition = 0;
                    var size = ByteManipulators.FromBigEndianBytesINT16(readBytes, ref currentPosition);
                    // With a 16-byte header and 6 bytes per record, 168 records fill exactly 1024
                    // bytes.
                    if (size > MaxSupportedValues)
                    {
                        IsValidData = false;
                        Logger.Warn($"{size} is more than the supported {MaxSupportedValues}");
                        return;
                    }

                    var numberOfBytesPerValue = ByteManipulators.FromBigEndianBytesINT32(readBytes, ref currentPosition);
                    var optionsField = ByteManipulators.FromBigEndianBytesINT16(readBytes, ref currentPosition);

                    // Example: options 0x23 set bit 0, so the longer header is read; bit 1 makes
                    // AutoLoaded true, bits 4 to 7 give mode 2, and bit 3 is clear, so no motor
                    // text is read.
                    if (IsBitSet(optionsField, 0))
                    {
                        AutoLoaded = IsBitSet(optionsField, 1);
                        SpecifiedMode = (DriveModes)((optionsField >> 4) & 0x0F);
                        var containsMotorInformation = IsBitSet(optionsField, 3);

                        var uniqIdentifier = ByteManipulators.FromBigEndianBytesINT32(readBytes, ref currentPosition);

                        // A longer header without this marker stops parsing with IsValidData
                        // false.
                        if (uniqIdentifier != 0x43544944)
                        {
                            Logger.Warn($"The unique identifier “CTID” (0x43544944) is used to indicate that the flexible nameplate is V2 or later is missing.");
                            IsValidData = false;
                            return;
                        }

                        // After the marker come the version byte, two unused bytes and the motor
                        // text length, which places the first record at offset 16, the same as in
                        // the shorter layout.
                        Version = readBytes[currentPosition++];

                        currentPosition++; // Skipped
                        currentPosition++; // Skipped
                        var motorInfoSize = readBytes[currentPosition];
                        currentPosition++;

                        // Each record takes 6 bytes: a menu byte, a parameter byte and a
                        // big-endian four-byte value.
                        for (var i = 0; i < size; i++)
                        {
                            var menu = readBytes[currentPosition++];
                            var parameter = readBytes[currentPosition++];
                            var pvalye = ByteManipulators.FromBigEndianBytesINT32(readBytes, ref currentPosition);
                            var paramReference = new ParameterReference(menu, parameter); 
                            EncoderValues[paramReference] = new PValue(pvalye);
                        }

                        // The motor text follows the records, is at most 255 bytes since its
                        // length is one byte, and is decoded as UTF-8; a zero length gives an
                        // empty string.
                        if (containsMotorInformation)
                        {
                            var motorInfo = string.Empty;
                            if (motorInfoSize > 0)
                            {
                                var info = new byte[motorInfoSize];
                                for (ushort j = 0; j < motorInfoSize; j++)
                                {
                                    info[j] = readBytes[currentPosition++];
                                }
                                motorInfo = new UTF8Encoding().GetString(info);
                            }

                            MotorInformation = motorInfo;
                        }
                    }
                    else
                    {
                        AutoLoaded = false;
                        Version = 0x01;
                        SpecifiedMode = DriveModes.Open;

                        // The shorter layout skips 8 bytes after the 8-byte header, so its records
                        // also start at offset 16, and the version is fixed at 1.
                        currentPosition += 8;

                        for (var i = 0; i < size; i++)
                        {
                            var menu = readBytes[currentPosition++];
                            var parameter = readBytes[currentPosition++];
                            var pvalye = ByteManipulators.FromBigEndianBytesINT32(readBytes, ref currentPosition);
                            var paramReference = new ParameterReference(menu, parameter); 
                            EncoderValues[paramReference] = new PValue(pvalye);
                        }
                    }

                    IsValidData = true;
                }
            }
            catch (Exception ex)
            {
                // Input too short for its count throws once an index passes the end of the array;
                // records already added stay in EncoderValues while IsValidData becomes false.
                Logger.Error(ex);
                IsValidData = false;
            }
        }

        private class ParameterReference : IParameterReference
        {
            public ParameterReference(int menuNumber, int parameterNumber)
            {
                MenuNumber = menuNumber;
                ParameterNumber = parameterNumber;
            }
            public int MenuNumber { get; }
            public int ParameterNumber { get; }
            public RelationshipType Relationship { get { return RelationshipType.DIRECT; } }

            public override string ToString()
            {
                // Formats as a two-digit menu and a three-digit parameter, so menu 3, parameter 12
                // gives M03.P012.
                return $"M{MenuNumber:D2}.P{ParameterNumber:D3}";
            }
        }
    }
}
