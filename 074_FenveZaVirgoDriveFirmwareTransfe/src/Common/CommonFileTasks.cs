/*
 * Identifies drive firmware image files by reading fixed byte offsets in their headers, and lets a
 * user pick such a file through an open-file dialog. For the dialog, a starting folder is found by
 * walking up from a supplied path to the nearest directory that exists. GetFileInfo classifies a
 * file in one of two ways. A zip with the GT8 ARM extension is read in memory and its single image
 * entry inspected. A plain file is checked for an option-module key in its first word, then for a
 * key in its second word, and finally for a product key at bytes 12 to 15. Other helpers read a
 * four-byte version at bytes 16 to 19, a 13-character derivative name at offset 43 and a two-byte
 * safety key version at offset 44, with every multi-byte key assembled big-endian.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenveZa.Utils;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using FenveZa.Virgo.ProjectActivity;
using Ionic.Zip;
using Microsoft.Win32;
using NLog;
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    /// <summary>
    /// Common set of utility routines that a number of classes may need
    /// for firmware transfer to implement.
    /// </summary>
    internal static class CommonFileTasks
    {
        /// <summary>
        /// Shared by every method for trace, debug, warning and error output; the class keeps no
        /// other mutable state.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Compared only against a value built from the first three bytes of the file, whose low
        /// byte is always zero, so the low byte of this constant must stay zero to match.
        /// </summary>
        private const int OptionHeaderKey = 0x12340400;

        private const int UT70PlusUserHeaderKey = 0x00F30C16;

        private const int KeySiappsPlusSystem = 0x7B7B7B7B;

        private const int KeyUt70PlusSystem = 0x79797979;

        private const int UF90Application = 0x06900002;

        private const int UF90ApplicationV2 = 0x06910002;

        /// <summary>
        /// Unlike the other keys, this is compared with a 24-bit value built from bytes 8 to 10 of
        /// a plain file, not with a full 32-bit word.
        /// </summary>
        private const int DerivativeImage = 0xF330;

        /// <summary>
        /// The product keys from here on are matched against the big-endian word at bytes 12 to 15;
        /// option-module keys are read from the same offset after the option header check.
        /// </summary>
        private const int Ol90BApplication = 0x07900002;

        private const int Ol90SApplication = 0x079A0002;

        private const int Ol91Application = 0x07910002;

        private const int OlAlApplication = 0x07AA0002;

        private const int Ol96Application = 0x07960002;

        private const int Ol97Application = 0x07970002;

        private const int OlbApplication = 0x079B0002;

        private const int OlcApplication = 0x079C0002;

        private const int HeliumMicroUserApp = 0x0E010002;

        private const int HeliumMicroPowerApp = 0x0E020002;

        private const int OlympianRefreshUserApp = 0x07920002;

        private const int OlympianRefreshPowerApp = 0x079D0002;

        private const int OlympianRefreshLFPowerApp = 0x07990002;

        private const int UF707CopenApplication = 0x04770002;

        private const int UF707CanOpenV2Application = 0x04780002;

        private const int UF707DeviceNetApplication = 0x057A0002;

        private const int UF780IOApplication = 0x087C0002;

        private const int UF780IOV2Application = 0x087D0002;

        private const int MCiV1Application = 0x02000002;

        private const int MCiV2Bootloader = 0x02030001;

        private const int MCiV2Application = 0x02030002;

        private const int UF703Application = 0x03730002;

        private const int UF92EthernetApplication = 0x01920002;

        private const int UF92EthernetApplicationV2 = 0x01930002;

        private const int UF801Application = 0x09810002;

        private const int UF806Application = 0x09860002;

        private const int UF701Application = 0x0A000002;

        private const int UF700Application = 0x0B000002;

        private const int UF700V2Application = 0x0B720002;

        private const int UF700SRApplication = 0x01940002;

        private const int UF722Application = 0x0C010002;

        private const int UF722FPGA = 0x0C000004;

        private const int UF722VaranApplication = 0x0F010002;

        private const int UF722VaranFPGA = 0x0F010004;

        private const int UF740Application = 0x0D020002;

        private const int UF782Application = 0x09870002;

        private const int UF92BACnetIPApplication = 0x129E0002;

        private const int SafetyApplication = 0x10010002;

        /// <summary>
        /// File extension for GT8 ARM images. The GT8 Reset tool uses the ctfirmware extension to detect zip packaged firmware.
        /// </summary>
        public const string FileExtensionGT8ARM = ".ctfirmware";

        /// <summary>
        /// Filter for non-zipped firmware images.
        /// </summary>
        public const string FileFilterDefault = "Firmware Files (*.img)|*.img|All Files (*.*)|*.*";

        /// <summary>
        /// Filter for zipped firmware images.
        /// </summary>
        public const string FileFilterGT8ARM = "Firmware Files (*.ctfirmware)|*.ctfirmware|All Files (*.*)|*.*";

        /// <summary>
        /// Creates a file open dialog and gets a filename.  Returns empty string if user cancels out.
        /// </summary>
        /// <returns>The filename chosen by the user or blank if canceled</returns>
        public static string GetUserSelectedFile(string initialFilePath, string fileFilter = FileFilterDefault)
        {

            // FilterIndex is 1-based, so 1 selects the first description and pattern pair in the
            // filter string, for example "*.img" with the default filter.
            OpenFileDialog openFileTextDialog = new OpenFileDialog
                                                 {
                                                     Filter = fileFilter,
                                                     Title = Strings.SR.SelectFirmwareFile,
                                                     FilterIndex = 1
                                                 };

            // A null or empty result leaves the dialog on its own default folder rather than
            // failing.
            string initDir = GetInitialDirectory(initialFilePath);
            if (!string.IsNullOrEmpty(initDir))
            {
                Logger.Trace("Setting initial directory of Open File Dialog to {0}", initDir);
                openFileTextDialog.InitialDirectory = initDir;
            }
            else
            {
                Logger.Trace("Not setting initial directory of Open File Dialog");
            }

            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (openFileTextDialog.ShowDialog() == true)
            {
                return openFileTextDialog.FileName;
            }
            // Callers detect a cancel by the empty string rather than by null.
            return "";      // User Cancelled out.
        }

        /// <summary>
        /// Returns the supplied path if it is a directory, otherwise the nearest existing ancestor,
        /// or null when none is found or the path cannot be parsed. A null result tells the caller
        /// not to set InitialDirectory.
        /// </summary>
        private static string GetInitialDirectory(string initialFilepath)
        {
            Logger.Trace("Finding initial directory for Open File Dialog");
            try
            {
                if (string.IsNullOrEmpty(initialFilepath))
                {
                    Logger.Trace("Initial file path was not specified");
                    return null;
                }
                Logger.Trace("Initial file path: {0}", initialFilepath);
                if (Directory.Exists(initialFilepath))
                {
                    Logger.Debug("Initial file path is a valid directory");
                    return initialFilepath;
                }
                // A path to a file, such as a previously chosen image, is not a directory, so its
                // folder or a higher existing folder is used instead.
                return GetValidParentDirectory(initialFilepath);
            }
            catch (ArgumentException)
            {
                // Invalid path characters raise ArgumentException from the Path and Directory
                // calls; this is expected input and is logged at debug level, not as a warning.
                Logger.Debug("File path contains invalid path characters");
                return null;
            }
            catch (Exception e)
            {
                Logger.Warn(e, string.Format("Failed to parse file path: {0}", initialFilepath));
                return null;
            }
        }

        /// <summary>
        /// Recurses one level per call, because GetDirectoryName strips the last segment each time.
        /// Recursion ends at the first folder that exists, or when GetDirectoryName returns null or
        /// empty at a root. Example: for C:\fw\old\x.img where only C:\fw exists, C:\fw\old fails
        /// the check, the next call tests C:\fw, and that folder is returned.
        /// </summary>
        private static string GetValidParentDirectory(string childPath)
        {
            string parentDir = Path.GetDirectoryName(childPath);
            if(string.IsNullOrEmpty(parentDir))
            {
                Logger.Debug("Parent path could not be found for {0}", childPath);
                return null;
            }
            if (Directory.Exists(parentDir))
            {
                Logger.Debug("Parent path is a valid directory: {0}", parentDir);
                return parentDir;
            }
            Logger.Debug("Parent path does not exist as a directory {0}", parentDir);
            return GetValidParentDirectory(parentDir);
        }

        /// <summary>
        /// Given a file name, attempts to open the file (it's assumed to be a binary file) and
        /// determines if it has a valid product header.  Returns the file's information class if
        /// valid. Returns UNKNOWN if not.
        /// </summary>
        /// <param name="fileName">file to go after</param>
        /// <returns>file information</returns>
        public static FileHeaderKey GetFileInfo(string fileName)
        {
            SemanticVersion fileFwVer;
            // The version read from a zipped GT8 ARM image is discarded here; callers that need it
            // use the overload with the out parameter.
            return GetFileInfo(fileName, out fileFwVer);
        }

        /// <summary>
        /// Given a file name, attempts to open the file (it's assumed to be a binary file) and
        /// determines if it has a valid product header.  Returns the file's information class if
        /// valid. Returns UNKNOWN if not.
        /// </summary>
        /// <param name="fileName">file name (including file path) to get info for</param>
        /// <param name="ctFwHeaderVersion">version within the gt8-arm ctfirmware file. This is different from the other version</param>
        /// <returns>file information</returns>
        public static FileHeaderKey GetFileInfo(string fileName, out SemanticVersion ctFwHeaderVersion)
        {
            // The lowercased name is used for every later file access and for the extension
            // comparison, so ".CTFIRMWARE" also matches the constant.
            string localName = fileName.ToLower();
            FileHeaderKey info = FileHeaderKey.UNKNOWN;
            // Set to null first so that every early return leaves the out parameter defined; only
            // the zip path ever assigns it a value.
            ctFwHeaderVersion = null;

            // Checked before File.Exists so that a malformed path returns UNKNOWN instead of
            // reaching the file system calls.
            if (localName.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                return FileHeaderKey.UNKNOWN;
            }

            if (!File.Exists(localName))
            {
                // Kept distinct from UNKNOWN so that callers can tell a missing file from an
                // unrecognised one.
                return FileHeaderKey.FILE_NOT_EXIST;
            }

            // The zip test comes before any raw header read. A zip without the GT8 ARM extension
            // is rejected as UNKNOWN whatever it contains.
            if (ZipFile.IsZipFile(localName))
            {
                if (Path.GetExtension(localName) != FileExtensionGT8ARM)
                {
                    return FileHeaderKey.UNKNOWN;
                }
                try
                {
                    using (ZipFile zip = ZipFile.Read(localName))
                    {
                        // Entry names are not lowercased, so only entries whose extension is
                        // exactly ".img" or ".dat" are counted.
                        List<string> imgEntries = zip.EntryFileNames
                            .Where(z => Path.GetExtension(z) == ".img").ToList();
                        List<string> datEntries = zip.EntryFileNames
                            .Where(z => Path.GetExtension(z) == ".dat").ToList();

                        //attempt to load this as a signed file GT8-ARM firmware image
                        // confirm only one img file
                        // confirm we have at least one signature dat file
                        if (imgEntries.Count == 1 && datEntries.Any())
                        {
                            //extract the file to a stream
                            string imgEntryFilename = imgEntries.First();
                            // Reached only with exactly one image entry and at least one signature
                            // entry; two image entries or no ".dat" entry fall through to UNKNOWN.
                            ZipEntry imgEntry = zip[imgEntryFilename];
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // The entry is extracted completely into memory so the header can
                                // be read without touching the archive again.
                                imgEntry.Extract(ms);
                                // don't allow corrupt files
                                if (ms.Length > 4112)
                                {
                                    // Writing during the extract leaves the stream position at the
                                    // end, so without this rewind ReadBytes would return no data.
                                    ms.Position = 0;
                                    using (BinaryReader hdr = new BinaryReader(ms))
                                    {
                                        // The 20 bytes hold the product key at 12 to 15 and the
                                        // version at 16 to 19. The version is assigned before the
                                        // key check, so the out parameter can be set even when the
                                        // result is UNKNOWN.
                                        byte[] ba = hdr.ReadBytes(20);
                                        // Extract the firmware version. This is a separate version from the FW Header Version.
                                        ctFwHeaderVersion = GetFileFirmwareVersion(new byte[] { ba[16], ba[17], ba[18], ba[19] });
                                        // Example: bytes 06 91 00 02 give 0x06910002, which equals
                                        // UF90ApplicationV2 and classifies the package as a GT8
                                        // ARM image.
                                        int header2Key = (ba[12] << 24) + (ba[13] << 16) + (ba[14] << 8) + ba[15];
                                        if (header2Key == UF90ApplicationV2)
                                        {
                                            return FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_IMAGE;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure reading or extracting the archive is logged and the method falls
                    // through to UNKNOWN instead of throwing to the caller.
                    Logger.Error(e, "An unexpected exception occured processing file:" + fileName);
                }

                return FileHeaderKey.UNKNOWN;
            }

            // The using block disposes the reader and with it the file stream on every return path
            // out of this block.
            using (BinaryReader headerReader = new BinaryReader(File.OpenRead(localName)))
            {
                byte[] bArray = headerReader.ReadBytes(4);
                // Only the first three bytes are combined, so the fourth byte never affects this
                // match. Example: 12 34 04 07 gives 0x12340400 and equals OptionHeaderKey.
                int headerKey = (bArray[0] << 24) + (bArray[1] << 16) + (bArray[2] << 8);
                if (headerKey == OptionHeaderKey)
                {
                    // Skips bytes 4 to 11 so that the option-module key is read from bytes 12 to
                    // 15.
                    headerReader.ReadBytes(8);
                    bArray = headerReader.ReadBytes(4);
                    headerKey = (bArray[0] << 24) + (bArray[1] << 16) + (bArray[2] << 8) + bArray[3];
                    // Stacked case labels map several keys to one image kind, such as both
                    // Ethernet keys or the MCi V2 bootloader and application.
                    switch (headerKey)
                    {
                        case UF92EthernetApplication:
                        case UF92EthernetApplicationV2:
                            info = FileHeaderKey.ETHERNET_FF_APPLICATION_IMAGE;
                            break;
                        case MCiV1Application:
                            info = FileHeaderKey.MCI_V1_APPLICATION_IMAGE;
                            break;
                        case MCiV2Bootloader:
                        case MCiV2Application:
                            info = FileHeaderKey.MCI_V2_APPLICATION_IMAGE;
                            break;
                        case UF703Application:
                            info = FileHeaderKey.PROFIBUS_APPLICATION_IMAGE;
                            break;
                        case UF707DeviceNetApplication:
                            info = FileHeaderKey.DEVICENET_APPLICATION_IMAGE;
                            break;
                        case UF707CopenApplication:
                        case UF707CanOpenV2Application:
                            info = FileHeaderKey.CANOPEN_APPLICATION_IMAGE;
                            break;
                        case UF780IOApplication:
                            info = FileHeaderKey.IOPLUS_APPLICATION_IMAGE;
                            break;
                        case UF780IOV2Application:
                            info = FileHeaderKey.IO_V2_APPLICATION_IMAGE;
                            break;
                        case UF700Application:
                            info = FileHeaderKey.PROFINET_APPLICATION_IMAGE;
                            break;
                        case UF700V2Application:
                            info = FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE;
                            break;
                        case UF700SRApplication:
                            info = FileHeaderKey.PROFINET_SR_APPLICATION_IMAGE;
                            break;
                        case UF701Application:
                            info = FileHeaderKey.ETHERCAT_APPLICATION_IMAGE;
                            break;
                        case UF801Application:
                            info = FileHeaderKey.UNI_ENCODER_APPLICATION_IMAGE;
                            break;
                        case UF806Application:
                            info = FileHeaderKey.ENCODER_APPLICATION_IMAGE;
                            break;
                        case UF740Application:
                            info = FileHeaderKey.INTERBUS_APPLICATION_IMAGE;
                            break;
                        case UF722Application:
                            info = FileHeaderKey.POWERLINK_APPLICATION_IMAGE;
                            break;
                        case UF722FPGA:
                            info = FileHeaderKey.POWERLINK_FPGA_IMAGE;
                            break;
                        case UF722VaranApplication:
                            info = FileHeaderKey.VARAN_APPLICATION_IMAGE;
                            break;
                        case UF722VaranFPGA:
                            info = FileHeaderKey.VARAN_FPGA_IMAGE;
                            break;
                        case SafetyApplication:
                            info = FileHeaderKey.SAFETY_APPLICATION_IMAGE;
                            break;
                        case UF782Application:
                            info = FileHeaderKey.IO24PLUS_APPLICATION_IMAGE;
                            break;
                        case UF92BACnetIPApplication:
                            info = FileHeaderKey.BACNETIP_APPLICATION_IMAGE;
                            break;
                        default:
                            {
                                info = FileHeaderKey.UNKNOWN;
                                break;
                            }
                    }

                } // all firmware images will have 4 more bytes to test
                else
                {
                    // Bytes 4 to 7 are read next. A file shorter than 8 bytes yields fewer than
                    // four bytes and skips all tests, leaving info as UNKNOWN.
                    bArray = headerReader.ReadBytes(4);
                    if (bArray.Length == 4)
                    {
                        headerKey = (bArray[0] << 24) + (bArray[1] << 16) + (bArray[2] << 8) + bArray[3];
                        // The three system or user-program keys return at once without the
                        // derivative or product checks below.
                        switch (headerKey)
                        {
                            case UT70PlusUserHeaderKey:
                                return FileHeaderKey.UT70_PLUS_USER_PROGRAM;
                            case KeySiappsPlusSystem:
                                return FileHeaderKey.FILE_SIAPPS_PLUS_LITEV2_SMREG_SYS;
                            case KeyUt70PlusSystem:
                                return FileHeaderKey.FILE_UT70PLUS_LITEV2_SMREG_SYS;
                            default:
                                // get the header version of the binary sector
                                bArray = headerReader.ReadBytes(3);
                                if (bArray.Length == 3)
                                {
                                    headerKey =
                                        (bArray[0] << 16) +
                                        (bArray[1] << 8) +
                                        bArray[2];
                                }
                                break;
                        }

                        // Example: bytes 8 to 10 of 00 F3 30 give 0xF330, so the file is a
                        // derivative image and the product key is never read.
                        if (headerKey == DerivativeImage)
                        {
                            info = FileHeaderKey.DERIVATIVE_IMAGE;
                        }
                        else
                        {
                            FileInfo file = new FileInfo(localName);

                            // The same 4112-byte threshold as the zip path applies, so files of
                            // 4112 bytes or fewer stay UNKNOWN here.
                            if(file.Length > 4112)
                            {
                                // The reader has already consumed up to 11 bytes, so it is rewound
                                // to reread the header from the start.
                                headerReader.BaseStream.Position = 0;

                                byte[] byteArray = headerReader.ReadBytes(20);

                                // The big-endian word at bytes 12 to 15, the same layout used for
                                // the image inside a GT8 ARM package.
                                int key = (byteArray[12] << 24) +
                                          (byteArray[13] << 16) +
                                          (byteArray[14] << 8) +
                                          (byteArray[15]);

                                switch (key)
                                {
                                    case UF90Application:
                                        info = FileHeaderKey.PRODUCT_FAMILY_GT8;
                                        break;
                                    case Ol90BApplication:
                                        info = FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_BASE;
                                        break;
                                    case Ol90SApplication:
                                        info = FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_STANDARD;
                                        break;
                                    case Ol91Application:
                                        info = FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_PREMIUM;
                                        break;
                                    case OlbApplication:
                                    case OlcApplication:
                                        info = FileHeaderKey.AD_POWER_IMAGE;
                                        break;
                                    case Ol97Application:
                                    case Ol96Application:
                                        info = FileHeaderKey.LF_POWER_IMAGE;
                                        break;
                                    case OlAlApplication:
                                        info = FileHeaderKey.PRODUCT_ALLIANCE_PREMIUM;
                                        break;
                                    case HeliumMicroUserApp:
                                        info = FileHeaderKey.HELIUM_USER_IMAGE;
                                        break;
                                    case HeliumMicroPowerApp:
                                        info = FileHeaderKey.HELIUM_POWER_IMAGE;
                                        break;
                                    case OlympianRefreshUserApp:
                                        info = FileHeaderKey.OLYMPIAN_REFRESH_USER_IMAGE;
                                        break;
                                    case OlympianRefreshPowerApp:
                                    case OlympianRefreshLFPowerApp:
                                        info = FileHeaderKey.OLYMPIAN_REFRESH_POWER_IMAGE;
                                        break;
                                    default:
                                        {
                                            info = FileHeaderKey.UNKNOWN;
                                            break;
                                        }
                                }
                            }
                        }
                    }  //falls through to unknown if the file isn't what we think it is

                    headerReader.Close();
                }
            }

            // Holds the option-module or product classification, or UNKNOWN when no key matched.
            return info;
        }

        public static string GetDriveFirmwareVersion(string fileName)
        {
            // Returns the version text of the file, or an empty string when the file does not
            // exist.
            return GetFirmwareVersion(fileName);
        }

        /// <summary>
        /// Does not check to see if the file exists - just inspects the file for the firmware version
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFirmwareVersion(string fileName)
        {
            // A null result comes only from a missing file and is turned into an empty string for
            // display.
            SemanticVersion v = GetFileFirmwareVersion(fileName);
            if (v != null)
            {
                return v.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when the file does not exist. Read errors and files shorter than the header
        /// are not caught here.
        /// </summary>
        public static SemanticVersion GetFileFirmwareVersion(string fileName)
        {
            SemanticVersion semVer = null;
            string localName = fileName.ToLower();
            if (File.Exists(localName))
            {
                using (FileStream fs = File.OpenRead(localName))
                {
                    semVer = GetFileFirmwareVersion(fs);
                }
            }
            return semVer;
        }

        public static SemanticVersion GetFileFirmwareVersion(Stream stream)
        {
            // The reader is not disposed, so the caller keeps ownership of the stream and it stays
            // open after this call.
            var headerReader = new BinaryReader(stream);
            // Reading starts at the stream's current position, so callers pass a stream positioned
            // at the start of the header; the version sits at bytes 16 to 19.
            headerReader.ReadBytes(16);
            return GetFileFirmwareVersion(headerReader.ReadBytes(4));
        }

        public static SemanticVersion GetFileFirmwareVersion(byte[] header)
        {
            // The four bytes are passed unchanged; how they map to version fields is decided by
            // SemanticVersion.
            return new SemanticVersion(header);
        }

        /// <summary>
        /// Opens the application firmware and retrieves the derivative type from it. Returns an
        /// empty string if they don't exist.
        /// </summary>
        /// <param name="fileName">The file to get the derivative type from</param>
        /// <returns>the derivative name or ""</returns>
        internal static string GetDerivativeType(string fileName)
        {
            // An empty string is returned both for a missing file and for a file shorter than 70
            // bytes.
            string localName = fileName.ToLower();
            string derivativeName = "";

            if (File.Exists(localName))
            {
                BinaryReader headerReader = new BinaryReader(File.OpenRead(localName));
                try
                {
                    FileInfo file = new FileInfo(localName);

                    if (file.Length >= 70)
                    {
                        // The name is read as 13 characters starting at byte offset 43. With the
                        // reader's default UTF-8 decoding, non-ASCII bytes can make this consume
                        // more than 13 bytes.
                        headerReader.BaseStream.Position = 43;
                        derivativeName = new string(headerReader.ReadChars(13));
                    }
                }
                finally
                {
                    // Closing in finally releases the file handle even if reading throws, while
                    // the exception still reaches the caller.
                    headerReader.Close();
                }
            }

            return derivativeName;
        }

        /// <summary>
        /// Returns null when the file is missing or the version cannot be read; failures are
        /// logged, not thrown.
        /// </summary>
        internal static string GetSafetyPublicKeyVersion(string firmwareFilePath)
        {
            string safetyPublicKeyVersion = null;
            if (File.Exists(firmwareFilePath))
                try
                {
                    using (BinaryReader hdr = new BinaryReader(File.OpenRead(firmwareFilePath)))
                    {
                        hdr.ReadBytes(44); // read first 44 bytes
                        byte[] x = hdr.ReadBytes(2); // read the 45:46 bytes to get version
                        // Each byte is printed as at least two decimal digits. Example: bytes 3
                        // and 12 give "03.12"; a byte above 99, such as 255, prints with three
                        // digits.
                        safetyPublicKeyVersion = string.Format("{0:D2}.{1:D2}", x[0], x[1]);
                        // safety public key version is in the format ##.##
                    }
                }
                catch (Exception e)
                {
                    // This also catches a file shorter than 46 bytes, where fewer than two bytes
                    // come back and indexing into x fails.
                    Logger.Warn(e, "Failed to obtain public key certificate version from safety firmware file.");
                }

            return safetyPublicKeyVersion;
        }
    }
}
