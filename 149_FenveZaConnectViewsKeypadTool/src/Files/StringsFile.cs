using System;
using System.Globalization;
using System.IO;
using System.Text;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.KeypadTool.Keypad;
using FenveZa.Connect.Views.KeypadTool.Strings;

namespace FenveZa.Connect.Views.KeypadTool.Files
{
    /// <summary>
    /// A keypad string database (as FenveZa.KeypadSupport's KeypadStrings writes it): bytes 0-3 its length, 4-7
    /// the CRC-32 of the bytes after them, 8-9 the schema, 10-11 the language's LCID, 12-15 its version, 16-31 its
    /// name. It goes to the keypad's language slot; an empty file sent to a slot erases it (chosen).
    /// </summary>
    public class StringsFile : KeypadFile
    {
        private const int HeaderSize = 32;

        private StringsFile(string localPath, int slot)
            : base(localPath)
        {
            LanguageSlot = slot;
            byte[] bytes = ReadLocalFile();
            IsValid = bytes.Length >= HeaderSize && BitConverter.ToUInt32(bytes, 0) == bytes.Length
                && BitConverter.ToUInt32(bytes, 4) == CRC32.Calculate(bytes, 8, bytes.Length);
            if (!IsValid)
            {
                return;
            }
            SchemaVersion = BitConverter.ToUInt16(bytes, 8);
            LCID = BitConverter.ToUInt16(bytes, 10);
            uint version = BitConverter.ToUInt32(bytes, 12);
            DatabaseVersion = new Version((int)(version >> 24), (int)((version >> 16) & 0xFF), (int)((version >> 8) & 0xFF), (int)(version & 0xFF));
            LanguageNameNative = Encoding.GetEncoding("ISO-8859-1").GetString(bytes, 16, 16).TrimEnd('\0', ' ');
            try
            {
                LanguageNameEnglish = new CultureInfo(LCID).EnglishName;
            }
            catch (CultureNotFoundException)
            {
                LanguageNameEnglish = SR.UnknownCulture;
            }
        }

        public int LanguageSlot { get; set; }

        public override string DeviceFilePath => KeypadInfo.GetDeviceStringsPathForSlot(LanguageSlot);

        public override bool IsValid { get; }

        public int SchemaVersion { get; }

        public int LCID { get; }

        public Version DatabaseVersion { get; }

        public string LanguageNameNative { get; }

        public string LanguageNameEnglish { get; }

        protected override string TransferTitle => IsValid ? SR.TransferJobTitleForStrings : SR.TransferJobTitleForErase;

        public static StringsFile Open(string localPath, int slot)
        {
            return new StringsFile(localPath, slot);
        }

        /// <summary>The file that erases the slot's language, or null for no slot.</summary>
        public static StringsFile EraseFile(int slot)
        {
            if (slot < 0)
            {
                return null;
            }
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[0]);
            return new StringsFile(path, slot);
        }
    }
}
