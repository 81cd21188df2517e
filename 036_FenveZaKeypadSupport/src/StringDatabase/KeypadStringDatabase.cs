/*
 * Builds a keypad string database in a stream: a fixed 52-byte header, then a parameter-names
 * blob, a products index and three string tables for enumerated, keypad and unit strings. Callers
 * fill the tables and blob and set LocaleId, Version, LanguageName and optionally
 * ProductVariationsIndexV3 before calling Write. Write emits the header with zeroed placeholders
 * and appends each section, collecting the offset each one returns. It then seeks back to patch
 * the four offsets, the total length and a CRC. The encoder and character map given to the
 * constructor are shared by all three tables and by the language name encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenveZa.KeypadSupport.Characters;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal class KeypadStringDatabase : IDisposable
    {
        public const byte SchemaVersion = 2;
        public const ushort MaximumDatabaseLanguageNameLength = 16;

        /// <summary>
        /// Byte positions of header fields measured from the start of the stream, since Write seeks
        /// to them with SeekOrigin.Begin. The spacing gives each field's size: Language Name spans
        /// 16 to 31, and the four offset slots take 4 bytes each, ending at 52.
        /// </summary>
        private static readonly Dictionary<string, int> HeaderMap = new Dictionary<string, int>
                                                                        {
                                                                            {"Length", 0},
                                                                            {"Crc", 4},
                                                                            {"Schema Version", 8},
                                                                            {"Language ID", 10},
                                                                            {"Version", 12},
                                                                            {"Language Name", 16},
                                                                            {"Language Font ID", 32},
                                                                            {"Offset Size", 34},
                                                                            {"Offset To Product Index", 36},
                                                                            {"Offset To Enumerated Strings Index", 40},
                                                                            {"Offset To Keypad Strings Index", 44},
                                                                            {"Offset To Unit Strings Index", 48}
                                                                        };

        
        private readonly StringTable _enumeratedStringsIndex;
        
        private readonly StringTable _keypadStringsIndex;
        
        private readonly StringTable _unitStringsIndex;
        
        private bool _disposed;

        /// <summary>
        /// Written straight after the header and before the products index; callers fill it through
        /// ParameterNamesStringBlob, and it is disposed with the database.
        /// </summary>
        private readonly Blob<ushort> _parameterNamesStringBlob = new Blob<ushort>(1024);

        private readonly CharacterMap _characterMap;

        /// <summary>
        /// Each table is built with the three-argument StringTable constructor and so gets its own
        /// blob, which it writes ahead of its own index.
        /// </summary>
        public KeypadStringDatabase(IKeypadStringEncoder encoder, CharacterMap characterMap, ushort mnmemonicStringsMaxLength, ushort keypadStringsMaxLength, ushort unitStringsMaxLength)
        {
            if (encoder == null)
                throw new ArgumentNullException("encoder");
            
            StringEncoder = encoder;
            ProductVariationsIndex = new ProductsIndex();
            _enumeratedStringsIndex = new StringTable(StringEncoder, mnmemonicStringsMaxLength, characterMap);
            _keypadStringsIndex = new StringTable(StringEncoder, keypadStringsMaxLength, characterMap);
            _unitStringsIndex = new StringTable(StringEncoder, unitStringsMaxLength, characterMap);

            // A null map is rejected here, so Write can use _characterMap for the font id and the
            // name encoding without further checks.
            if (characterMap == null)
            {
                throw new ArgumentNullException("characterMap", "No font family supplied for the language name");
            }

            _characterMap = characterMap;
        }

        /// <summary>
        /// Writes the database to the supplied writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">writer</exception>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Offset width is fixed at 4 and copied to the writer, which string table entries
            // consult when sizing their records.
            SizeOfOffsetValues = 4;
            writer.SizeOfOffsetValues = SizeOfOffsetValues;
            var startOffet = new DatabaseOffset(writer.BaseStream.Position);

            // Assume a value here and then write it out later after calculating it
            writer.Write(new Byte[8]);

            // The schema field reads 3 when a V3 products index is set, otherwise SchemaVersion
            // (2).
            writer.Write((ushort)(ProductVariationsIndexV3 != null ? 3 : SchemaVersion));
            writer.Write(LocaleId);
            writer.Write(ConvertVersion(Version));

            var languageBytes = StringEncoder.GetBytes(LanguageName, _characterMap, ' ');
            // Names longer than 16 bytes are cut: 15 bytes (indices 0 to 14) are kept when byte 16
            // has both top bits set, else 16. For example, a 20-byte name with 0x41 at byte 16
            // keeps 16 bytes, while 0xE2 there keeps 15 and gets one zero byte of padding below.
            if (languageBytes.Length > MaximumDatabaseLanguageNameLength)
            {
                int maximumBytes = MaximumDatabaseLanguageNameLength - 1;
                if ((languageBytes[MaximumDatabaseLanguageNameLength] & 0xC0) == 0xC0)
                {
                    maximumBytes--;
                }

                var temporaryBytes = new byte[maximumBytes + 1];
                for (int i = 0; i <= maximumBytes; i++)
                {
                    temporaryBytes[i] = languageBytes[i];
                }

                languageBytes = temporaryBytes;
            }

            writer.Write(languageBytes);

            // Pads with zeros so the name field always fills 16 bytes and the font id lands at
            // offset 32.
            if (languageBytes.Length != MaximumDatabaseLanguageNameLength)
            {
                writer.Write(new byte[MaximumDatabaseLanguageNameLength - languageBytes.Length]);
            }

            writer.Write((ushort)_characterMap.Id);
            writer.Write(SizeOfOffsetValues);
            // Reserves zeros for the four offset slots: 48 - 36 + 4 = 16 bytes, which brings the
            // header to 52 bytes before the blob starts.
            writer.Write(new byte[HeaderMap["Offset To Unit Strings Index"] - HeaderMap["Offset To Product Index"] + SizeOfOffsetValues]);
            _parameterNamesStringBlob.Write(writer);

            // Each section's Write returns the position of its index; a StringTable writes its own
            // blob first, so its returned offset points past its string bytes.
            OffsetToProductsIndex = ProductVariationsIndexV3 != null ? ProductVariationsIndexV3.Write(writer) : ProductVariationsIndex.Write(writer);
            OffsetToEnumeratedStringsIndex = EnumeratedStringsIndex.Write(writer);
            OffsetToKeypadStringsIndex = KeypadStringsIndex.Write(writer);
            OffsetToUnitsStringsIndex = UnitStringsIndex.Write(writer);

            // Patching has to follow all section writes, because the offsets are only known once
            // every section has been placed.
            writer.Seek(HeaderMap["Offset To Product Index"], SeekOrigin.Begin);
            OffsetToProductsIndex.Write(writer);
            writer.Seek(HeaderMap["Offset To Enumerated Strings Index"], SeekOrigin.Begin);
            OffsetToEnumeratedStringsIndex.Write(writer);
            writer.Seek(HeaderMap["Offset To Keypad Strings Index"], SeekOrigin.Begin);
            OffsetToKeypadStringsIndex.Write(writer);
            writer.Seek(HeaderMap["Offset To Unit Strings Index"], SeekOrigin.Begin);
            OffsetToUnitsStringsIndex.Write(writer);

            writer.Seek(HeaderMap["Length"], SeekOrigin.Begin);
            // Length is the whole stream length, measured after every section is written.
            writer.Write((uint)writer.BaseStream.Length);

            var crc = new Crc32();
            // The CRC call is given the stream length less 8 and the value 8, the combined size of
            // the Length and Crc fields. The result then goes into the Crc slot, which held zeros
            // until now.
            crc.FromStream(writer.BaseStream, (int)writer.BaseStream.Length - sizeof(uint) * 2, sizeof(uint) * 2);

            writer.Seek(HeaderMap["Crc"], SeekOrigin.Begin);
            writer.Write(crc.Crc);

            // The returned offset is the stream position from before the header was written.
            return startOffet;
        }

        /// <summary>
        /// Converts a version into a database version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">version</exception>
        protected uint ConvertVersion(Version version)
        {
            if (version == null) throw new ArgumentNullException("version");

            var converted = version.Major << 24 | version.Minor << 16 
                            | Math.Max(version.Build, 0) << 8 | Math.Max(version.Revision, 0);
            return (uint)converted;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    _parameterNamesStringBlob.Dispose();

                    if (_enumeratedStringsIndex != null)
                    {
                        _enumeratedStringsIndex.Dispose();
                    }

                    if (_unitStringsIndex != null)
                    {
                        _unitStringsIndex.Dispose();
                    }

                    if (_keypadStringsIndex != null)
                    {
                        _keypadStringsIndex.Dispose();
                    }
                }
            }
            // The flag is set even when called with false, so a later Dispose(true) releases
            // nothing.
            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public ushort LocaleId { get; set; }
        public Version Version { get; set; }
        public virtual string LanguageName { get; set; }
        public virtual ushort SizeOfOffsetValues { get; set; }
        public DatabaseOffset OffsetToProductsIndex { get; set; }
        public DatabaseOffset OffsetToEnumeratedStringsIndex { get; set; }
        public DatabaseOffset OffsetToKeypadStringsIndex { get; set; }
        public DatabaseOffset OffsetToUnitsStringsIndex { get; set; }
        public IKeypadStringEncoder StringEncoder { get; protected set; }

        public Blob<ushort> ParameterNamesStringBlob
        {
            get { return _parameterNamesStringBlob; }
        }

        public ProductsIndex ProductVariationsIndex { get; set; }

        /// <summary>
        /// Set for a schema 3 database: its products index (products, modes, then menus) is written instead of
        /// ProductVariationsIndex and the header gives schema 3.
        /// </summary>
        public V3Schema.ProductsIndexV3 ProductVariationsIndexV3 { get; set; }

        public StringTable EnumeratedStringsIndex
        {
            get { return _enumeratedStringsIndex; }
        }

        public StringTable KeypadStringsIndex
        {
            get { return _keypadStringsIndex; }
        }

        public StringTable UnitStringsIndex
        {
            get { return _unitStringsIndex; }
        }

        public enum StringTables
        {
            MnemonicStrings,
            KeypadStrings,
            UnitStrings,
            BaseParameterNamesStrings
        }
    }
}
