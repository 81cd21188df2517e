/*
 * Converts a parameter file whose option slots hold a LegacyDIO module into one whose matching
 * slots hold the target drive's SiDI module, and is exported through MEF as an
 * IParameterFileConverter. Convert copies the source into _v2File, which ConvertedParameterFile
 * exposes. For each slot that needs it, Convert replaces the option and its setup menu with the
 * target drive's and copies values from the old module's menus 1 to 3 into the new setup menu.
 * Values move in three groups in a fixed order: number-to-number copies driven by the three
 * dictionaries, bit and value remapping of inputs and outputs, and copies whose old parameters
 * depend on each channel's source setting. A group that returns false stops the conversion with
 * ConvertFileUnSupportException and leaves _v2File partly converted.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ParamFileType = FenveZa.Parameters.ParameterFile;

namespace FenveZa.Services.Parameters.ParameterFileConverters
{
    [Export(typeof(IParameterFileConverter))]
    public partial class SiIoPlusToV2Converter : IParameterFileConverter
    {
        /// <summary>
        /// Parameterless constructor used when MEF creates the exported converter.
        /// </summary>
        public SiIoPlusToV2Converter()
        {
        }

        #region Implementation of IParameterFileConverter
        /// <summary>
        /// The name of the converter.
        /// </summary>
        public string Name => "CONVERT_SI-IO_V1_TO_SI-IO_V2";

        /// <summary>
        /// The converted parameter file. The outbound result of the conversion
        /// that is produced as a result of calling Convert.
        /// </summary>
        public IParameterFile ConvertedParameterFile
        {
            // Null after a Convert call whose source is not a concrete ParameterFile.
            get { return _v2File; }
        }

        /// <summary>
        /// Convert an Si-IO V1 to V2 format.
        /// </summary>
        public ParameterFileStatus Convert(IParameterFile v1File, IDrive targetDrive)
        {
            // Cleared first so that a source that is not a ParameterFile leaves
            // ConvertedParameterFile null rather than holding an earlier result.
            _v2File = null;
            if (v1File is ParamFileType paramFile)
            {
                _v2File = new ParamFileType(paramFile);
            }

            if (_v2File == null)
            {
                return ParameterFileStatus.FileReadError;
            }
            // Slots are read from the unchanged source, so options removed from and added to
            // _v2File do not affect this loop.
            foreach (IFileSlotData fileSlotData in v1File.Slots)
            {
                int slotNumber = fileSlotData.SlotNumber;

                //Checking if we need to convert Si IO  
                if (SlotRequiresConversion(v1File, targetDrive, slotNumber))
                {
                    // Is 0 when the target drive has no option-setup menu for this slot.
                    int setupMenuNo = OptionSetupMenuNumber(targetDrive, slotNumber);

                    //Delete the old option and the old setup menu parameters, then add the target drive slot menu
                    _v2File.RemoveOption(slotNumber);
                    // Keeps parameters 0 and 1 of the setup menu and removes all the others;
                    // ToList takes a snapshot of the parameters before any are removed.
                    _v2File.Menu(setupMenuNo).Parameters
                        .Where(p => p.Number != 0 && p.Number != 1)
                        .ToList()
                        .ForEach(p => _v2File.RemoveParameter(p));

                    // The new device and its parameters come from the target drive, not from the
                    // old file.
                    IDevice slotDevice = targetDrive.Slot(slotNumber).Device;
                    IEnumerable<IParameter> targetParameters = targetDrive.Menu(setupMenuNo).Parameters;
                    // After these two calls, the SetValue calls below write into the target menu's
                    // parameters, and any parameter they do not write keeps the value
                    // AddParameters supplied.
                    _v2File.AddOption(slotDevice, true);
                    _v2File.AddParameters(targetParameters);

                    // Values are read from the old module's slot data in the source file, whose
                    // menus 1 to 3 are numbered as on the old module.
                    IFileSlotData v1SlotData = v1File.Slot(slotNumber);

                    //Convert direct matched parameters
                    if (!ConvertDirectMatchParameters(setupMenuNo, v1SlotData))
                    {
                        return ParameterFileStatus.ConvertFileUnSupportException;
                    }

                    // Group 2 runs before group 3, but the two write different setup-menu
                    // parameters, so their order does not change the result.
                    if (!ConvertParametersWithLogicRequirements(setupMenuNo, v1SlotData))
                    {
                        return ParameterFileStatus.ConvertFileUnSupportException;
                    }

                    //Convert specific parameters
                    if (!ConvertParametersWithMappingRequirements(setupMenuNo, v1SlotData))
                    {
                        // A source-selector value outside the cases group 3 handles ends the whole
                        // conversion here, including any slots not yet reached.
                        return ParameterFileStatus.ConvertFileUnSupportException;
                    }
                }
            }

            // Also returns Ok when no slot needed conversion, in which case _v2File is an
            // unchanged copy of the source.
            return ParameterFileStatus.Ok;
        }
        #endregion

        #region Convert group 1, parameters which could be directly set
        /// <summary>
        /// Each of parameters in this group meets several conditions.
        /// 1. Parameter values of these parameters in V1 could be directly set in V2 format  
        /// 2. Parameter index Numbers and names are same in V1 and V2 format
        /// 3. Parameter data types are same in V1 and V2 format  
        /// </summary>
        private bool ConvertDirectMatchParameters(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            // Each dictionary maps a parameter number in the old module's menu 1, 2 or 3 to a
            // parameter number in the new setup menu; for example, the menu 1 entry {8, 6} copies
            // old 1.8 unchanged into setup parameter 6.
            foreach (KeyValuePair<int, int> keyValue in _menu1DirMatchDic)
            {
                PValue readValue = v1ModuleFileSlotData.GetValue(1, keyValue.Key);
                _v2File.SetValue(setupMenuNo, keyValue.Value, readValue);
            }

            foreach (KeyValuePair<int, int> keyValue in _menu2DirMatchDic)
            {
                PValue readValue = v1ModuleFileSlotData.GetValue(2, keyValue.Key);
                // Old menu 2 parameters 21 to 24, 29 and 30 pass through ValidMapping, so their
                // values above 59999 become 0; the rest of menu 2 is copied as read.
                if (new List<int> { 21, 22, 23, 24, 29, 30 }.Contains(keyValue.Key))
                {
                    PValue value = ValidMapping(readValue);
                    _v2File.SetValue(setupMenuNo, keyValue.Value, value);
                }
                else
                {
                    _v2File.SetValue(setupMenuNo, keyValue.Value, readValue);
                }
            }

            foreach (KeyValuePair<int, int> keyValue in _menu3DirMatchDic)
            {
                PValue readValue = v1ModuleFileSlotData.GetValue(3, keyValue.Key);
                _v2File.SetValue(setupMenuNo, keyValue.Value, readValue);
            }

            // Always returns true; the values read are not checked.
            return true;
        }
        #endregion
        #region Convert group 2, parameters which require logic conversion
        private bool ConvertParametersWithLogicRequirements(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            //logic changed sources
            int digitalInput1Source = v1ModuleFileSlotData.GetValue(1, 5).AsInt;
            // Old 1.5 is rebuilt bit by bit with TransformBits before it goes to setup parameter
            // 3, and old 1.7 goes the same way to parameter 5.
            PValue newdInput1Source = new PValue(TransformBits(digitalInput1Source));
            _v2File.SetValue(setupMenuNo, 3, newdInput1Source);

            //logic changed sources
            int digitalInput2Source = v1ModuleFileSlotData.GetValue(1, 7).AsInt;
            PValue newdInput2Source = new PValue(TransformBits(digitalInput2Source));
            _v2File.SetValue(setupMenuNo, 5, newdInput2Source);

            //check Digital output 1 value
            PValue dOut1Source = v1ModuleFileSlotData.GetValue(1, 16);
            // For old 1.16, values of 1 or less are copied, 2 becomes 1, and any larger value
            // leaves setup parameter 82 at the value AddParameters supplied.
            if (dOut1Source.AsInt <= 1)
            {
                _v2File.SetValue(setupMenuNo, 82, dOut1Source);
            }
            else if (dOut1Source.AsInt == 2)
            {
                _v2File.SetValue(setupMenuNo, 82, new PValue(1));
            }

            //check Digital output 2 value
            PValue dOut2Source = v1ModuleFileSlotData.GetValue(1, 17);
            // For old 1.17, values of 9 or less are copied, 10 becomes 2, 11 becomes 3, and any
            // larger value leaves setup parameter 92 untouched.
            if (dOut2Source.AsInt <= 9)
            {
                _v2File.SetValue(setupMenuNo, 92, dOut2Source);
            }
            else if (dOut2Source.AsInt == 10)
            {
                _v2File.SetValue(setupMenuNo, 92, new PValue(2));
            }
            else if (dOut2Source.AsInt == 11)
            {
                _v2File.SetValue(setupMenuNo, 92, new PValue(3));
            }
            // Always returns true; values outside the listed cases are skipped rather than
            // rejected.
            return true;
        }
        #endregion
        #region Convert group 3, parameters with out of size requirements.
        private bool ConvertParametersWithMappingRequirements(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            // The && operator short-circuits, so the first conversion that returns false skips the
            // remaining ones and Convert reports the file as unsupported.
            return Menu1Par15MappingConversion(setupMenuNo, v1ModuleFileSlotData) &&
                   Menu1Par16MappingConversion(setupMenuNo, v1ModuleFileSlotData) &&
                   Menu1Par17MappingConversion(setupMenuNo, v1ModuleFileSlotData) &&
                   Menu1Par18MappingConversion(setupMenuNo, v1ModuleFileSlotData);
        }

        private bool Menu1Par15MappingConversion(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            // Old 1.15 decides which old parameters feed setup parameters 73 to 78: 0 reads menu
            // 2, 1 and 2 read two different blocks of menu 3, and any other value fails the
            // conversion.
            int dIn3Source = v1ModuleFileSlotData.GetValue(1, 15).AsInt;

            //digital input 3 - digital
            switch (dIn3Source)
            {
                // Source 0 fills only parameters 73 and 74; parameters 75 to 78 keep the values
                // AddParameters supplied.
                case 0:
                    {
                        PValue dIn3DigitalSource = v1ModuleFileSlotData.GetValue(2, 15);
                        _v2File.SetValue(setupMenuNo, 73, dIn3DigitalSource);

                        PValue dIn3DigitalMap = v1ModuleFileSlotData.GetValue(2, 25);
                        PValue newDIn3DigitalMap = ValidMapping(dIn3DigitalMap);
                        _v2File.SetValue(setupMenuNo, 74, newDIn3DigitalMap);
                    }
                    break;
                // Source 1 reads 3.11 to 3.16 and source 2 reads the same layout thirty numbers
                // higher (3.41 to 3.46). The settings are taken out of number order, so 3.12 goes
                // to 75 and 3.11 to 76.
                case 1:
                    {
                        PValue dIn3DigitalSource = v1ModuleFileSlotData.GetValue(3, 13);
                        _v2File.SetValue(setupMenuNo, 73, dIn3DigitalSource);

                        PValue dIn3DigitalMap = v1ModuleFileSlotData.GetValue(3, 16);
                        PValue newDIn3DigitalMap = ValidMapping(dIn3DigitalMap);
                        _v2File.SetValue(setupMenuNo, 74, newDIn3DigitalMap);

                        PValue dIn3Setting1 = v1ModuleFileSlotData.GetValue(3, 12);
                        _v2File.SetValue(setupMenuNo, 75, dIn3Setting1);
                        PValue dIn3Setting2 = v1ModuleFileSlotData.GetValue(3, 11);
                        _v2File.SetValue(setupMenuNo, 76, dIn3Setting2);
                        PValue dIn3Setting3 = v1ModuleFileSlotData.GetValue(3, 14);
                        _v2File.SetValue(setupMenuNo, 77, dIn3Setting3);
                        PValue dIn3Setting4 = v1ModuleFileSlotData.GetValue(3, 15);
                        _v2File.SetValue(setupMenuNo, 78, dIn3Setting4);
                    }
                    break;
                case 2:
                    {
                        PValue dIn3DigitalSource = v1ModuleFileSlotData.GetValue(3, 43);
                        _v2File.SetValue(setupMenuNo, 73, dIn3DigitalSource);

                        PValue dIn3DigitalMap = v1ModuleFileSlotData.GetValue(3, 46);
                        PValue newDIn3DigitalMap = ValidMapping(dIn3DigitalMap);
                        _v2File.SetValue(setupMenuNo, 74, newDIn3DigitalMap);

                        PValue dIn3Setting1 = v1ModuleFileSlotData.GetValue(3, 42);
                        _v2File.SetValue(setupMenuNo, 75, dIn3Setting1);
                        PValue dIn3Setting2 = v1ModuleFileSlotData.GetValue(3, 41);
                        _v2File.SetValue(setupMenuNo, 76, dIn3Setting2);
                        PValue dIn3Setting3 = v1ModuleFileSlotData.GetValue(3, 44);
                        _v2File.SetValue(setupMenuNo, 77, dIn3Setting3);
                        PValue dIn3Setting4 = v1ModuleFileSlotData.GetValue(3, 45);
                        _v2File.SetValue(setupMenuNo, 78, dIn3Setting4);
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        private bool Menu1Par16MappingConversion(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            // Old 1.16 decides the source: 0 reads 2.16 and 2.26, 1 and 2 read 3.23 and 3.26, and
            // any other value fails. Both branches write setup parameters 83 and 84.
            int dOut1Source = v1ModuleFileSlotData.GetValue(1, 16).AsInt;

            switch (dOut1Source)
            {
                case 0:
                    {
                        PValue dOut1Source1 = v1ModuleFileSlotData.GetValue(2, 16);
                        _v2File.SetValue(setupMenuNo, 83, dOut1Source1);

                        PValue dOut1Map = v1ModuleFileSlotData.GetValue(2, 26);
                        PValue newDOut1Map = ValidMapping(dOut1Map);
                        _v2File.SetValue(setupMenuNo, 84, newDOut1Map);
                    }
                    break;
                case 1:
                case 2:
                    //Digital source
                    {
                        PValue dOut1Source1 = v1ModuleFileSlotData.GetValue(3, 23);
                        _v2File.SetValue(setupMenuNo, 83, dOut1Source1);

                        PValue dOut1Map = v1ModuleFileSlotData.GetValue(3, 26);
                        PValue newDOut1Map = ValidMapping(dOut1Map);
                        _v2File.SetValue(setupMenuNo, 84, newDOut1Map);
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        private bool Menu1Par17MappingConversion(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            int dOut2Source = v1ModuleFileSlotData.GetValue(1, 17).AsInt;

            // The mapping is chosen and written to setup parameter 94 before the range of old 1.17
            // is checked, so a value outside 0 to 11 still writes 94 from 2.27 before false is
            // returned.
            PValue dOut2Map = (dOut2Source > 0 && dOut2Source <= 11)
                ? v1ModuleFileSlotData.GetValue(3, 36)
                : v1ModuleFileSlotData.GetValue(2, 27);

            PValue newDOut2Map = ValidMapping(dOut2Map);
            _v2File.SetValue(setupMenuNo, 94, newDOut2Map);

            // Setup parameter 93 takes its output source from 2.17 when old 1.17 is 0, and from
            // 3.33 when it is 1 to 11.
            if (dOut2Source == 0)
            {
                //Digital output source
                PValue originalValue = v1ModuleFileSlotData.GetValue(2, 17);
                _v2File.SetValue(setupMenuNo, 93, originalValue);
            }
            else if (dOut2Source > 0
                     && dOut2Source <= 11)
            {
                //Digital output source
                PValue dOut2Source1 = v1ModuleFileSlotData.GetValue(3, 33);

                _v2File.SetValue(setupMenuNo, 93, dOut2Source1);
            }
            else
                return false;

            return true;
        }

        private bool Menu1Par18MappingConversion(int setupMenuNo, IFileSlotData v1ModuleFileSlotData)
        {
            int dOut3Source = v1ModuleFileSlotData.GetValue(1, 18).AsInt;

            PValue dOut3Map;
            // When old 1.18 is 0, source 2.18 goes to 113 and mapping 2.28 goes to 114. For 1 to
            // 5, only mapping 3.6 goes to 114, and 113 keeps the value AddParameters supplied. Any
            // other value, including a negative one, fails.
            if (dOut3Source == 0)
            {
                //Digital output source
                PValue dOut3DigitalSource = v1ModuleFileSlotData.GetValue(2, 18);
                _v2File.SetValue(setupMenuNo, 113, dOut3DigitalSource);

                //Digital output Mapping
                dOut3Map = v1ModuleFileSlotData.GetValue(2, 28);

                PValue newDOut3Map = ValidMapping(dOut3Map);
                _v2File.SetValue(setupMenuNo, 114, newDOut3Map);
            }
            else if (dOut3Source > 0
                     && dOut3Source <= 5)
            {
                //Digital output source is not going to mapped on V2 
                //Only maping value for digital 3 is mapped.

                //Digital output Mapping
                dOut3Map = v1ModuleFileSlotData.GetValue(3, 6);

                PValue newDOut3Map = ValidMapping(dOut3Map);
                _v2File.SetValue(setupMenuNo, 114, newDOut3Map);
            }
            else
                return false;
            return true;

        }
        #endregion

        #region Private functions

        private PValue ValidMapping(PValue readValue)
        {
            // Values above 59999 are replaced with 0, so 60000 gives PValue(0) while 1234 gives
            // new PValue(1234, 3); negative values are passed on as they are.
            if (readValue.AsInt > 59999)
            {
                return new PValue(0);
            }
            return new PValue(readValue.AsInt, 3);
        }

        private int TransformBits(int original)
        {
            // Keeps bits 0 to 3, moves bit 8 to bit 4 and bit 9 to bit 5, and drops every other
            // bit. Example: 0x30F gives 0x0F | 0x10 | 0x20 = 0x3F, and 0x0F0 gives 0.
            return /*r9 - r6*/(original & 0x0F)

                    /*Logic 9*/
                    | ((original >> 8 & 1) << 4)

                    /*Logic 10*/
                    | ((original >> 9 & 1) << 5);
        }

        /// <summary>
        /// Get the setup menu number of module
        /// </summary>
        private int OptionSetupMenuNumber(IDevice drive, int slotNumber)
        {
            // Returns the number of the first OptionSetup menu tied to the slot, or 0 when no menu
            // matches; Convert uses the result as a menu number without checking it.
            int setupMenuNo = 0;
            foreach (IMenu menu in drive.Menus)
            {
                if (menu.Type == MenuSubType.OptionSetup && menu.SlotNumber == slotNumber)
                {
                    setupMenuNo = menu.Number;
                    break;
                }
            }
            return setupMenuNo;
        }

        /// <summary>
        /// Slot require conversion
        /// </summary>
        private bool SlotRequiresConversion(IParameterFile paramFile, IDrive targetDrive, int slotNo)
        {

            // A slot needs conversion only when the source file's module in that slot is LegacyDIO
            // and the target drive's device in the same slot is SiDI.
            bool initialOption = paramFile.Slot(slotNo).Classifier.IsOneOf(ProductType.LegacyDIO);
            bool convertTargetOption = targetDrive.Slot(slotNo).Device.Classifier.IsOneOf(ProductType.SiDI);

            return initialOption && convertTargetOption;
        }
        #endregion
        #region Private constants and fields
        /// <summary>
        /// Maps old menu 1 parameter numbers to setup-menu parameter numbers; group 1 copies these
        /// values unchanged.
        /// </summary>
        private Dictionary<int, int> _menu1DirMatchDic = new Dictionary<int, int>
                                                                   {
                                                                        { 8, 6 },
                                                                        { 9, 7 },
                                                                        { 11, 22 },
                                                                        { 12, 32 },
                                                                        { 13, 42 },
                                                                        { 14, 52 },
                                                                        { 15, 72 },
                                                                        { 18, 112 }
                                                                   };

        /// <summary>
        /// Maps old menu 2 numbers to setup-menu numbers; keys 21 to 24, 29 and 30 go through
        /// ValidMapping.
        /// </summary>
        private Dictionary<int, int> _menu2DirMatchDic = new Dictionary<int, int>
                                                                   {
                                                                        { 11, 23 },
                                                                        { 12, 33 },
                                                                        { 13, 43 },
                                                                        { 14, 53 },
                                                                        { 19, 123 },
                                                                        { 20, 133 },
                                                                        { 21, 24 },
                                                                        { 22, 34 },
                                                                        { 23, 44 },
                                                                        { 24, 54 },
                                                                        { 29, 124 },
                                                                        { 30, 134 }
                                                                   };

        /// <summary>
        /// Maps old menu 3 numbers to setup-menu numbers; several pairs are crossed, for example
        /// 3.21 goes to 86 and 3.22 goes to 85.
        /// </summary>
        private Dictionary<int, int> _menu3DirMatchDic = new Dictionary<int, int>
                                                                   {
                                                                        { 7, 115 },
                                                                        { 21, 86 },
                                                                        { 22, 85 },
                                                                        { 24, 87 },
                                                                        { 25, 88 },
                                                                        { 31, 96 },
                                                                        { 32, 95 },
                                                                        { 34, 97 },
                                                                        { 35, 98 }
                                                                   };
        /// <summary>
        /// Written by Convert and by every helper; the helpers run only after Convert has made the
        /// copy.
        /// </summary>
        private IParameterFile _v2File;
        #endregion
    }
}
