using System;
using System.IO;
using System.Text;
using FenveZa.Connect.Views.KeypadTool.Strings;
using FenveZa.KeypadSupport;

namespace FenveZa.Connect.Views.KeypadTool.Files
{
    /// <summary>
    /// A keypad font file as FenveZa.KeypadSupport's Fonts writes it; it goes to the keypad's "/fontdb" (chosen).
    /// </summary>
    public class FontFile : KeypadFile
    {
        public FontFile(string localPath)
            : base(localPath)
        {
            byte[] bytes = ReadLocalFile();
            IsValid = bytes.Length >= Fonts.HeaderSize && Encoding.ASCII.GetString(bytes, 0, 4) == Fonts.Signature
                && BitConverter.ToInt32(bytes, 8) == bytes.Length - Fonts.HeaderSize;
            FontVersion = IsValid ? BitConverter.ToInt32(bytes, 4) : 0;
        }

        /// <summary>The fonts' version, major.minor.build.revision a byte each.</summary>
        public int FontVersion { get; }

        public override bool IsValid { get; }

        public override string DeviceFilePath => "/fontdb";

        protected override string TransferTitle => SR.TransferJobTitleForFont;
    }
}
