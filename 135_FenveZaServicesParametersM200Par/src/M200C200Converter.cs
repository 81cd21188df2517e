/*
 * Builds a new complete parameter file from one loaded from disk and tags it as one of two target
 * products. It copies most parameters, rewrites a few fixed ones and saves the result under the
 * drive's directory. LoadAndConvertM200C200ParameterFile does all the work and stores the saved
 * path in _convertedFile. ConvertedParameterFile reads that shared path, so it returns null until
 * a conversion has run. The class is exported through MEF under IM200C200ParameterFileConverter.
 */
using System.ComponentModel.Composition;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Directories;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using System;
using System.IO;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Parameters;
using FenveZa.Slots;
using FenveZa.Devices;

namespace FenveZa.Services.Parameters.M200ParameterFileConverter
{
    /// <summary>
    /// MEF composes this class wherever an IM200C200ParameterFileConverter import is requested.
    /// </summary>
    [Export(typeof(IM200C200ParameterFileConverter))]
    public class M200C200Converter : IM200C200ParameterFileConverter
    {
        const int OLYFamilyCode = 1;
        const string OLYFamilyName = "OL";
        const int C200ProductCode = 8;
        const int C300ProductCode = 9;
        const string C200ProductName = "Commander C200";
        const string C300ProductName = "Commander C300";
        /// <summary>
        /// Empty until a conversion reaches its end, then holds the path of the last file saved;
        /// later conversions overwrite it.
        /// </summary>
        private string _convertedFile = "";

        //returns a value if we've converted an M200 to a C200!
        public IParameterFile ConvertedParameterFile
        {
            // Each read creates a new ParameterFile and loads it from disk, so every call returns
            // a separate instance. It returns null when no path is stored or the load does not
            // succeed.
            get
            {
                if (!string.IsNullOrEmpty(_convertedFile))
                {
                    FenveZa.Parameters.ParameterFile.ParameterFile _newConvertedFile = new FenveZa.Parameters.ParameterFile.ParameterFile();
                    if (_newConvertedFile.Load(_convertedFile) == ParameterFileStatus.Success)
                    {
                        return _newConvertedFile;
                    }
                    return null;
                }
                return null;
            }
        }

        //Loads an M200 Parameter File And Converts it to a C200 Paramater file stored in a directory.
        public IParameterFile LoadAndConvertM200C200ParameterFile(string paramFilePath, string originalDeviceName, IDrive drv)
        {
            // Chooses the target for the whole conversion: true selects the C200 classifier and
            // values, false the C300 ones.
            bool bC200 = false;
            FenveZa.Parameters.ParameterFile.ParameterFile oldFile = new FenveZa.Parameters.ParameterFile.ParameterFile();
            // A file that fails to load is not converted, and null is returned.
            if (oldFile.Load(paramFilePath) != ParameterFileStatus.Success)
            {
                return null;
            }

            // The display name comes from drv, so drv and its DisplayName must be non-null or this
            // throws before anything is saved.
            FenveZa.Parameters.ParameterFile.ParameterFile newFile = new FenveZa.Parameters.ParameterFile.ParameterFile { FileType = ParameterFileType.Complete, DisplayName = drv.DisplayName };
            //To ensure that exported names are in fixed length (16 chars) format
            string strParsedName = drv.DisplayName.PadRight(16);

            // This is an exact, case-sensitive comparison. Any other name, including null, takes
            // the C300 branch, which unlike the C200 branch does not copy drv.Version.
            if (originalDeviceName == "Unidrive M200")
            {
                newFile.Classifier = new Classifier(-1, -1, -1) { DeviceType = DeviceType.Unknown, Family = new Family(OLYFamilyName, OLYFamilyCode), Product = new Product(C200ProductName, C200ProductCode), DeviceName = C200ProductName, Version = drv.Version};
                bC200 = true;
            }
            else
            {
                newFile.Classifier = new Classifier(-1, -1, -1) { DeviceType = DeviceType.Unknown, Family = new Family(OLYFamilyName, OLYFamilyCode), Product = new Product(C300ProductName, C300ProductCode), DeviceName = C300ProductName };
            }

            // Mode, region and model are carried over unchanged from the source file.
            newFile.Mode = oldFile.Mode;
            newFile.Region = oldFile.Region;
            newFile.Model = oldFile.Model;
            //NB. IsReadOnly property is not included
            for (int pid = 1; pid < 25; pid++)
            {
                // Only menus 1 to 24 and indices 1 to 99 are visited, so source parameters outside
                // that range are dropped.
                for (int index = 1; index < 100; index++)
                {
                    //update Run menu.
                    if (pid == 11 && index == 64)
                    {
                        ulong temp;
                        if (bC200)
                        {
                            // Packs four characters high byte first into one value: 'C'=0x43,
                            // '2'=0x32 and '0'=0x30 give 0x43323030.
                            temp = System.Convert.ToUInt64('C') * 0x1000000 + System.Convert.ToUInt64('2') * 0x10000 + System.Convert.ToUInt64('0') * 0x100 + System.Convert.ToUInt64('0');

                        }
                        else
                        {
                            temp = System.Convert.ToUInt64('C') * 0x1000000 + System.Convert.ToUInt64('3') * 0x10000 + System.Convert.ToUInt64('0') * 0x100 + System.Convert.ToUInt64('0');

                        }
                        PValue value = new PValue(temp, 0, ValueStatus.Read);
                        newFile.AddParameter(pid, index, value);
                    }
                    //update parameter file name so that its correct.
                    else if (pid == 11 && index >= 79 && index <= 82)
                    {
                        ulong temp;
                        // Each of indices 79 to 82 packs four consecutive characters of the
                        // 16-character padded name. For a name "Pump", index 79 gets 0x50756D70
                        // and indices 80 to 82 hold spaces, 0x20202020. Names longer than 16
                        // characters keep only their first 16 here.
                        if (index == 79)
                        {
                            temp = System.Convert.ToUInt64(strParsedName[0]) * 0x1000000 + System.Convert.ToUInt64(strParsedName[1]) * 0x10000 + System.Convert.ToUInt64(strParsedName[2]) * 0x100 + System.Convert.ToUInt64(strParsedName[3]);
                        }
                        else if (index == 80)
                        {
                            temp = System.Convert.ToUInt64(strParsedName[4]) * 0x1000000 + System.Convert.ToUInt64(strParsedName[5]) * 0x10000 + System.Convert.ToUInt64(strParsedName[6]) * 0x100 + System.Convert.ToUInt64(strParsedName[7]);
                        }
                        else if (index == 81)
                        {
                            temp = System.Convert.ToUInt64(strParsedName[8]) * 0x1000000 + System.Convert.ToUInt64(strParsedName[9]) * 0x10000 + System.Convert.ToUInt64(strParsedName[10]) * 0x100 + System.Convert.ToUInt64(strParsedName[11]);
                        }
                        else
                        {
                            temp = System.Convert.ToUInt64(strParsedName[12]) * 0x1000000 + System.Convert.ToUInt64(strParsedName[13]) * 0x10000 + System.Convert.ToUInt64(strParsedName[14]) * 0x100 + System.Convert.ToUInt64(strParsedName[15]);
                        }
                        PValue value = new PValue(temp, 0, ValueStatus.Read);
                        newFile.AddParameter(pid, index, value);
                    }//update Product type
                    else if (pid == 11 && index == 28)
                    {
                        PValue value;
                        if (bC200)
                        {
                            // These values equal C200ProductCode and C300ProductCode.
                            value = new PValue(8);
                        }
                        else
                        {
                            value = new PValue(9);
                        }
                        newFile.AddParameter(pid, index, value);
                    }
                    //deal with Vhr tripping because at default is zero for a 230V Unidrive M200.
                    else if (pid == 22 && index == 64)
                    {
                        // A zero in the source is replaced with 2.039. Any other value is carried
                        // over as its decimal value.
                        decimal checkValue = oldFile.GetValue(22, 64).AsDecimal;
                        if (oldFile.GetValue(22, 64).AsDecimal == 0.0M)
                        {
                            PValue value = new PValue(2.039M);
                            newFile.AddParameter(pid, index, value);
                        }
                        else
                        {
                            newFile.AddParameter(pid, index, (PValue)checkValue);
                        }
                    }
                    else if (oldFile.Parameter(pid, index) != null)
                    {
                        // Every other source parameter that exists is copied as is; absent ones
                        // are skipped, so the new file has no entry for them.
                        newFile.AddParameter(oldFile.Parameter(pid, index));
                    }
                }
            }//End For
            // Only slot 1 is converted. Its option and parameters are copied only when the source
            // slot exists and names a device.
            IFileSlotData retSlot = oldFile.Slot(1);
            if (retSlot != null && retSlot.Classifier.DeviceName != string.Empty)
            {
                // The option is registered on the new file before the loop adds parameters to
                // newFile.Slot(1).
                newFile.AddOption(1, retSlot.Classifier);
                for (int pid = 1; pid < 25; pid++)
                {
                    for (int index = 1; index < 100; index++)
                    {
                        if (oldFile.Slot(1).Parameter(pid, index) != null)
                        {
                            newFile.Slot(1).AddParameter(oldFile.Slot(1).Parameter(pid, index));
                        }
                    }
                }
            }
            // Comms address and baud rate are copied last; they do not depend on the parameter
            // loops.
            newFile.CommsAddress = oldFile.CommsAddress;
            newFile.CommsBaudRate = oldFile.CommsBaudRate;

            //this is to ensure file saves as expected.
            strParsedName = strParsedName.Trim();
            // A display name of only spaces trims to empty and is saved under "Unnamed" instead.
            if (strParsedName == "")
            {
                strParsedName = "Unnamed";
            }
            // The timestamp has minute precision, so two conversions of the same name within one
            // minute produce the same path.
            string dateTime = System.DateTime.Now.ToString("yyyy'-'MM'-'dd HHmm");

            //Store converted file in C200 directory
            string dirToSave = drv.DirectoryName + "\\" + strParsedName + "\\Parameter Files\\" + strParsedName + "-(" + dateTime + ").parfile";
            // The path has the form DirectoryName\name\Parameter Files\name-(timestamp).parfile,
            // using the trimmed name.
            newFile.SaveAs(dirToSave);
            // Stored so ConvertedParameterFile can reload the saved file later; that reload
            // returns null if the file cannot be loaded.
            _convertedFile = dirToSave;
            // Returns the in-memory file, which is a different instance from the one the getter
            // reloads.
            return newFile;


        }
    }
}
