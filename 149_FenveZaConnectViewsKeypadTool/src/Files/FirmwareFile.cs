using System;
using System.Text;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.KeypadTool.Strings;

namespace FenveZa.Connect.Views.KeypadTool.Files
{
    /// <summary>
    /// A standard keypad's firmware image (.img). Its header is chosen (the tree gives none): bytes 0-3 "KIMG",
    /// 4-7 the firmware version (major.minor.build.revision a byte each), 8-11 the length of the image that follows,
    /// 12-15 its CRC-32 (little-endian). It goes to the keypad's "/firmware.img" (chosen).
    /// </summary>
    public class FirmwareFile : KeypadFile
    {
        private const int HeaderSize = 16;

        public FirmwareFile(string localPath)
            : base(localPath)
        {
            byte[] bytes = ReadLocalFile();
            IsValid = bytes.Length >= HeaderSize && Encoding.ASCII.GetString(bytes, 0, 4) == "KIMG"
                && BitConverter.ToInt32(bytes, 8) == bytes.Length - HeaderSize
                && BitConverter.ToUInt32(bytes, 12) == CRC32.Calculate(bytes, HeaderSize, bytes.Length);
            uint version = IsValid ? BitConverter.ToUInt32(bytes, 4) : 0;
            Version = new Version((int)(version >> 24), (int)((version >> 16) & 0xFF), (int)((version >> 8) & 0xFF), (int)(version & 0xFF));
        }

        public Version Version { get; }

        public override bool IsValid { get; }

        public override string DeviceFilePath => "/firmware.img";

        protected override string TransferTitle => SR.UpdatingFirmware;
    }
}
