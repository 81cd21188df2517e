/*
 * Converts a parameter file from an OLMentor200 or OLMentor300 into one for a Commander200 or
 * Commander300 drive, and is exported through MEF as an IParameterFileConverter. Convert works on
 * a copy of the source, held in _outFile and exposed by ConvertedParameterFile, so callers read
 * the result from that property after Convert returns Ok. The copy gets a new classifier, a
 * start-up identifier and a drive size for the target, and a default for parameter 22.64 when that
 * value is zero. A Yes/No prompt decides whether the target drive's display name is also written
 * into it. Whether C200 or C300 values are used depends only on whether the source is an M200.
 */
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Parameters.ParameterFileConverters.Strings;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using ParamFileType = FenveZa.Parameters.ParameterFile;

namespace FenveZa.Services.Parameters.ParameterFileConverters
{
    [Export(typeof(IParameterFileConverter))]
    public partial class M200C200Converter : IParameterFileConverter
    {
        /// <summary>
        /// Parameterless constructor used when MEF creates the exported converter.
        /// </summary>
        public M200C200Converter()
        {
        }

        #region Implementation of IParameterFileConverter
        /// <summary>
        /// The name of the converter.
        /// </summary>
        public string Name => "CONVERT_M200_M300_TO_C200_C300";

        /// <summary>
        /// The converted parameter file. The outbound result of the conversion
        /// that is produced as a result of calling Convert.
        /// </summary>
        public IParameterFile ConvertedParameterFile
        {
            // Null until Convert has made its copy; an early return before the copy keeps whatever
            // an earlier call left here.
            get { return _outFile; }
        }

        /// <summary>
        /// Convert an old file to be compatible with C200
        /// </summary>
        /// <param name="sourceFile">The source file to convert, remains unchanged.</param>
        public ParameterFileStatus Convert(IParameterFile sourceFile, IDrive targetDrive)
        {
            // Both arguments are required, because the product checks below read each one's
            // classifier.
            Requires.NotNull(sourceFile, nameof(sourceFile));
            Requires.NotNull(targetDrive, nameof(targetDrive));
            // Only M200 or M300 sources going to C200 or C300 drives are handled; any other
            // pairing returns ConvertFileUnSupportException without touching _outFile.
            if (!sourceFile.Classifier.IsOneOf(ProductType.OLMentor200, ProductType.OLMentor300)
                || !targetDrive.Classifier.IsOneOf(ProductType.Commander200, ProductType.Commander300))
            {
                return ParameterFileStatus.ConvertFileUnSupportException;
            }
            // Every C200-versus-C300 choice below (product code, device name, start-up identifier,
            // drive size) follows the source's product, so an M300 source yields the C300 values
            // even for a Commander200 target.
            bool IsM200 = sourceFile.Classifier.IsOneOf(ProductType.OLMentor200);


            // read product name and duplicate it
            string ProductName = targetDrive.DisplayName.PadRight(16);

            // A concrete ParameterFile is copied through its copy constructor; any other
            // implementation is saved to a temporary file and loaded back as a ParameterFile.
            if (sourceFile is ParamFileType paramFile)
            {
                _outFile = new ParamFileType(paramFile);
            }
            else
            {
                string sourceFileName = sourceFile.FullPath;
                // Path.GetTempFileName creates a uniquely named empty file on disk and returns its
                // path.
                string tempFileName = Path.GetTempFileName();

                ParameterFileStatus fileStatus = sourceFile.SaveAs(tempFileName);
                if (fileStatus != ParameterFileStatus.Ok)
                {
                    // A failed save is returned to the caller unchanged, before _outFile is
                    // assigned.
                    return fileStatus;
                }

                _outFile = ParamFileType.LoadFile(tempFileName);
                try
                {
                    // Removing the temporary file is best effort; any exception is swallowed so
                    // that a leftover file does not fail the conversion.
                    File.Delete(tempFileName);
                }
                catch
                {
                }
                if (!string.IsNullOrEmpty(sourceFileName))
                {
                    // Saves the source again to the path it reported before the temporary save;
                    // this is skipped when that path is null or empty.
                    sourceFile.SaveAs(sourceFileName);
                }
            }

            // reset the classifier.
            Classifier classifier = new Classifier
            {
                DeviceType = DeviceType.Drive,
                Family = new Family(OLYFamilyName, OLYFamilyCode),
                Product = new Product(C200ProductName, IsM200 ? C200ProductCode : C300ProductCode),
                DeviceName = IsM200 ? C200ProductName : C300ProductName,
                Version = targetDrive.Version
            };
            // Replaces the copied classifier so that the file identifies as an OL-family C200 or
            // C300 with the target drive's version. The product name is the C200 name in both
            // cases; only the product code and the device name differ.
            _outFile.Classifier = classifier;
            // change start up identifier
            IParameter par = _outFile.Parameter(11, 64);
            if (par != null)
            {
                if (IsM200)
                {
                    // Packs four characters into one value with the first character in the top
                    // byte: for 'C','2','0','0' this is 0x43*0x01000000 + 0x32*0x10000 +
                    // 0x30*0x100 + 0x30 = 0x43323030.
                    par.Value = System.Convert.ToUInt64('C') * 0x01000000 + System.Convert.ToUInt64('2') * 0x00010000
                                + System.Convert.ToUInt64('0') * 0x00000100 + System.Convert.ToUInt64('0');
                }
                else
                {
                    par.Value = System.Convert.ToUInt64('C') * 0x01000000 + System.Convert.ToUInt64('3') * 0x00010000
                                + System.Convert.ToUInt64('0') * 0x00000100 + System.Convert.ToUInt64('0');
                }
            }


            // Shows a modal themed message box, so Convert must run where WPF UI can be displayed;
            // only the No answer writes the drive name below.
            MessageBoxResult result = ThemedMessageBox.Show(Strings.SR.CopyDriveName, Strings.SR.ParameterFileConvertion, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
            {
                par = _outFile.Parameter(11, 79);
                if (par != null)
                {
                    // Parameters 11.79 to 11.82 each take four characters of ProductName, packed
                    // as in 11.64. PadRight(16) makes indexes 0 to 15 exist by filling with
                    // spaces, and a longer display name contributes only its first 16 characters.
                    // The other three parameters are written only when 11.79 exists.
                    par.Value = System.Convert.ToUInt64(ProductName[0]) * 0x01000000 + System.Convert.ToUInt64(ProductName[1]) * 0x00010000
                                + System.Convert.ToUInt64(ProductName[2]) * 0x00000100 + System.Convert.ToUInt64(ProductName[3]);
                    par = _outFile.Parameter(11, 80);
                    if (par != null)
                    {
                        par.Value = System.Convert.ToUInt64(ProductName[4]) * 0x01000000 + System.Convert.ToUInt64(ProductName[5]) * 0x00010000
                                    + System.Convert.ToUInt64(ProductName[6]) * 0x00000100 + System.Convert.ToUInt64(ProductName[7]);
                    }
                    par = _outFile.Parameter(11, 81);
                    if (par != null)
                    {
                        par.Value = System.Convert.ToUInt64(ProductName[8]) * 0x01000000 + System.Convert.ToUInt64(ProductName[9]) * 0x00010000
                                    + System.Convert.ToUInt64(ProductName[10]) * 0x00000100 + System.Convert.ToUInt64(ProductName[11]);
                    }
                    par = _outFile.Parameter(11, 82);
                    if (par != null)
                    {
                        par.Value = System.Convert.ToUInt64(ProductName[12]) * 0x01000000 + System.Convert.ToUInt64(ProductName[13]) * 0x00010000
                                    + System.Convert.ToUInt64(ProductName[14]) * 0x00000100 + System.Convert.ToUInt64(ProductName[15]);
                    }
                }
            }

            // change old drive size number to a new version.
            par = _outFile.Parameter(11, 28);
            if (par != null)
            {
                // The drive size becomes 8 for an M200 source and 9 otherwise, the same numbers as
                // C200ProductCode and C300ProductCode.
                par.Value = IsM200 ? new PValue(8) : new PValue(9);
            }
            //change value 0 to 2.039
            par = _outFile.Parameter(22, 64);
            if (par != null)
            {
                // Only a zero value is replaced; any other value in 22.64 is carried over
                // unchanged.
                if (par.Value.AsDecimal == 0)
                {
                    par.Value = new PValue(2.039m);
                }
            }
            return ParameterFileStatus.Ok;

        }
        #endregion

        #region Private constants and fields
        /// <summary>
        /// Family and product identity written into the converted file's classifier.
        /// </summary>
        private const int OLYFamilyCode = 1;
        private const string OLYFamilyName = "OL";
        private const int C200ProductCode = 8;
        private const int C300ProductCode = 9;
        private const string C200ProductName = "Commander C200";
        private const string C300ProductName = "Commander C300";

        private IParameterFile _outFile;
        #endregion
    }
}
