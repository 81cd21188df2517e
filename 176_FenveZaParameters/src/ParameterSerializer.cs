/*
 * Converts parameters to and from flat `parameter` XML elements whose attributes carry the number,
 * value, limits, data type and flag list. FromXml walks the attributes in document order and
 * assigns each recognised one, so a later attribute can overwrite an earlier one. After the loop
 * it applies the cross-field fix-ups. ToXml chooses attributes from the serialisation option flags
 * and the user-customised switch. The encode and decode helper pairs for flags and data types
 * produce text that the matching decoder reads back, and the private Get* helpers turn missing or
 * unparseable attributes into fallback values.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Linq;
using FenveZa.Parameters.Strings;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Implements parameter serialisation helper methods.  This class will only serialise parameters.
    /// </summary>
    public static class ParameterSerializer
    {
        /// <summary>
        /// Decodes an XML structure into a parameter
        /// </summary>
        /// <param name="xp">
        /// XElement
        /// </param>
        /// <returns>
        /// Parameter
        /// </returns>
        public static IParameter FromXml(XElement xp)
        {
            Debug.Assert(xp != null);

            // displayVal is reused below as a scratch string for each text attribute. A missing
            // "num" yields an empty string, so the method returns null instead of throwing.
            string displayVal = GetAttributeValue(xp.Attribute("num"));

            if (string.IsNullOrEmpty(displayVal))
                return null;

            int menuNo, param;
            // The key must be exactly "menu.param". For example, "5.12" gives menu 5 and parameter
            // 12, while "5.12.1" splits into three parts and "5" into one, so both return null.
            var argNums = displayVal.Split('.');
            if (argNums.Length != 2
                || int.TryParse(argNums[0], out menuNo) == false
                || int.TryParse(argNums[1], out param) == false)
                return null;

            Parameter resultParam = new Parameter(menuNo, param);

            bool fp = false;

            // Attributes are handled in the order they appear. This matters where two attributes
            // touch the same field: "datatype" of bit sets Type, and a "type" attribute appearing
            // after it replaces that. Unknown attribute names are ignored.
            foreach (var attr in xp.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    case "value":
                        // Decimals parse with the invariant culture and NumberStyles.Number, so
                        // "1234.5" and "1,234.5" both read as 1234.5. A missing or malformed value
                        // becomes zero.
                        resultParam.InternalValue = GetDecimalAttributeValue(attr, Decimal.Zero);
                        break;
                    case "description":
                        displayVal = GetAttributeValue(attr);
                        // An empty description leaves Caption as the Parameter constructor set it,
                        // rather than blanking it.
                        if (string.IsNullOrEmpty(displayVal))
                            break;
                        resultParam.Caption = displayVal;
                        break;

                    case "keypad":
                        displayVal = GetAttributeValue(attr);
                        if (string.IsNullOrEmpty(displayVal))
                            break;
                        resultParam.Keypad = displayVal;
                        break;

                    case "min":
                        resultParam.Minimum = GetDecimalAttributeValue(attr, Decimal.Zero);
                        break;
                    case "max":
                        resultParam.Maximum = GetDecimalAttributeValue(attr, Decimal.Zero);
                        break;

                    case "default":
                        resultParam.Default = GetDecimalAttributeValue(attr, Decimal.Zero);
                        break;

                    case "unitsid":
                        resultParam.UnitId = GetIntAttributeValue(attr, 0);
                        break;
                    case "units":
                        // Unlike description and keypad, an empty units or name string is assigned
                        // as is.
                        resultParam.UnitSymbol = GetAttributeValue(attr);
                        break;
                    case "name":
                        resultParam.Name = GetAttributeValue(attr);
                        break;
                    case "displayformat":
                        resultParam.DisplayFormat = GetIntAttributeValue(attr, 0);
                        break;

                    case "type":
                        ParameterType pt;
                        // Enum.TryParse here is case-sensitive and takes the enum member name that
                        // ToXml writes. An unrecognised type leaves Type unchanged.
                        if (Enum.TryParse<ParameterType>(GetAttributeValue(attr), out pt))
                            resultParam.Type = pt;
                        break;

                    case "datatype":
                        DecodeDataType(GetAttributeValue(attr), ref resultParam);
                        break;
                    
                    case "attributes":
                        DecodeAttributes(attr.Value, ref resultParam);
                        break;

                    case "dpos":
                        resultParam.Precision = GetIntAttributeValue(attr, 0);
                        break;

                    case "fixedpoint":
                        // The flag is only recorded here; the conversion waits until every
                        // attribute, including "dpos", has been read, whatever their order.
                        fp = GetBoolAttributeValue(attr);
                        break;
                }
            }

            // This clamps an inverted range after parsing: min 10 with max 5 ends as min 5, max 5.
            if (resultParam.Minimum > resultParam.Maximum)
                resultParam.Minimum = resultParam.Maximum;

            // A negative value forces Signed on, even if "datatype" declared an unsigned type.
            if (resultParam.Value < 0)
                resultParam.Signed = true;

            if (fp)
            {
                // This wraps value, minimum and maximum in PValue with the parsed precision.
                // Default is left unwrapped.
                resultParam.InternalValue = new Values.PValue(resultParam.InternalValue, resultParam.Precision);
                resultParam.Minimum = new Values.PValue(resultParam.Minimum, resultParam.Precision);
                resultParam.Maximum = new Values.PValue(resultParam.Maximum, resultParam.Precision);
            }

            return resultParam;
        }



        /// <summary>
        /// Encodes a parameter to an XML node
        /// </summary>
        /// <param name="p">Must be non-null IParameter instance</param>
        /// <param name="serializeOptions">Additional serialisation options</param>
        /// <param name="fixedPointValue">True if the fixed point value is to be stored. Fixed point values are absolute and ignore device configuration</param>
        /// <param name="isUserCustomised">True if this parameter is a User Customised parameter</param>
        /// <returns>Non null XElement</returns>
        public static XElement ToXml(IParameter p, ParameterSerialisationOptions serializeOptions, bool fixedPointValue, bool isUserCustomised)
        {
            var e = new XElement("parameter");

            // This writes the "menu.param" form that FromXml splits on '.'.
            e.Add(new XAttribute("num", string.Format("{0}.{1}", p.MenuNumber, p.Number)));

            if ((serializeOptions & ParameterSerialisationOptions.Various) != 0)
            {
                // Never store the calculated value of the parameter we always store the display value
                // based on the device configuration specified in RawParameterFileHeader.
                e.Add(new XAttribute("value", p.Value.ToString(CultureInfo.InvariantCulture)));

                // This skips fixedpoint and dpos when ForceCommsFormat is set; in that case the
                // block near the end writes them with SetAttributeValue.
                if (fixedPointValue
                    && ((serializeOptions & ParameterSerialisationOptions.ForceCommsFormat) == 0))
                {
                    // Fixed point values are never stored in an RawDrive file. These values are only used from
                    // parameter editing panels for transporting between tools and the comms layer.
                    e.Add(new XAttribute("fixedpoint", fixedPointValue.ToString()));
                    // If allowProtected also holds, dpos is already present when the limits block
                    // runs. That is why the later writes use SetAttributeValue: XElement.Add
                    // throws on a duplicate attribute name.
                    e.Add(new XAttribute("dpos", p.Precision));
                }
            }

            // use display value when saving parameters.
            if ((serializeOptions & ParameterSerialisationOptions.SaveDisplayValue) != 0)
                e.Add(new XAttribute("displayvalue", p.Value.ToString(p)));

            // Protected fields are opened up only when both the caller's user-customised switch
            // and the UserDefinedPars option are given.
            bool allowProtected = isUserCustomised && (serializeOptions & ParameterSerialisationOptions.UserDefinedPars) != 0;
            // Because && binds tighter than ||, this reads as allowProtected, or ForceCommsFormat
            // without DownloadToCommsModule. When it is true, caption and keypad are written even
            // when not overridden.
            bool alwaysWrite = allowProtected || ((serializeOptions & ParameterSerialisationOptions.ForceCommsFormat) != 0) && ((serializeOptions & ParameterSerialisationOptions.DownloadToCommsModule) == 0);

            // Protected parameters are only visible for user defined parameter files.
            if (p.Property("Caption") != null)
            {
                // Otherwise only a caption whose property reports Overridden is stored, so
                // unchanged captions stay out of the file.
                if (alwaysWrite || p.Property("Caption").Overridden)
                    e.Add(new XAttribute("description", p.Caption));
            }

            if (p.Property("Keypad") != null)
            {
                if (alwaysWrite || p.Property("Keypad").Overridden)
                    e.Add(new XAttribute("keypad", p.Keypad));
            }

            // Only serialise the non device specific parameter limits, i.e. those that cannot be infered from the Data Type (size and sign)
            // and the specified decimal place as stored by the drive.  This will also mean that at runtime the min, max and default values
            // of a parameter can be fixed and will not be converted on update from the host filesystem.
            if ((serializeOptions & ParameterSerialisationOptions.ForceCommsFormat) != 0 || allowProtected)
            {
                // Limits are written only when their StatusOk is true, so a limit without a valid
                // status is left out rather than written as a value.
                if (p.Minimum.StatusOk)
                    e.Add(new XAttribute("min", p.Minimum));
                
                if (p.Maximum.StatusOk)
                    e.Add(new XAttribute("max", p.Maximum));
                
                if (p.Default.StatusOk)
                    e.Add(new XAttribute("default", p.Default));
                
                // SetAttributeValue replaces any dpos already added by the Various branch above.
                e.SetAttributeValue("dpos", p.Precision);

                e.Add(new XAttribute("datatype", EncodeDataType(p)));

                e.Add(new XAttribute("attributes", EncodeAttributes(p)));

                // A zero display format is left out; FromXml reads a missing one as 0 anyway.
                if (p.DisplayFormat > 0)
                    e.Add(new XAttribute("displayformat", p.DisplayFormat));

                // A positive unit id takes priority, and the symbol is written only when there is
                // no id, so at most one of the two attributes appears.
                if (p.UnitId > 0)
                    e.Add(new XAttribute("unitsid", p.UnitId));
                else if (!string.IsNullOrEmpty(p.UnitSymbol))
                    e.Add(new XAttribute("units", p.UnitSymbol));

                if (!string.IsNullOrEmpty(p.Name))
                    e.Add(new XAttribute("name", p.Name));
                
                // The enum member name is written so FromXml's Enum.TryParse can map it back.
                e.Add(new XAttribute("type", p.Type.ToString()));

                // Here fixedpoint is written even under ForceCommsFormat, again via
                // SetAttributeValue to avoid the duplicate from the earlier branch.
                if (fixedPointValue)
                    e.SetAttributeValue("fixedpoint", fixedPointValue.ToString());
            }

            return e;
        }



        /// <summary>
        /// Decodes a parameter file attribute string into a Parameter
        /// </summary>
        /// <param name="attributeList">Attribute List</param>
        /// <param name="p">Parameter updated by attribute list</param>
        public static void DecodeAttributes(string attributeList, ref Parameter p)
        {
            // Tokens are upper-cased and trimmed, so " ro , pt " matches RO and PT. Unknown or
            // empty tokens are ignored.
            string[] attributes = attributeList.ToUpper().Split(new char[] { ',' });

            foreach (string att in attributes)
            {
                switch (att.Trim())
                {
                    // The access tokens overwrite each other, so the last one wins: "RO,RW" leaves
                    // the parameter both readable and writeable.
                    case "RO":
                        p.Writeable = false;
                        p.Readable = true;
                        break;
                    case "WO":
                        p.Writeable = true;
                        p.Readable = false;
                        break;
                    case "RW":
                        p.Writeable = true;
                        p.Readable = true;
                        break;
                    // The remaining tokens only switch their flag one way. A flag not named in the
                    // list keeps whatever value p already had.
                    case "PT":
                        p.Protected = true;
                        break;
                    case "NV":
                        p.Visible = false;
                        break;
                    case "NC":
                        p.Cloneable = false;
                        break;
                    case "RA":
                        p.RatingDepedent = true;
                        break;
                    case "ND":
                        p.NoDefault = true;
                        break;
                    case "VM":
                        p.VariableRange = true;
                        break;
                    case "NS":
                        p.NoDownload = true;
                        break;
                    case "DE":
                        // DE marks the parameter both as a destination and as a parameter pointer.
                        p.Destination = true;
                        p.IsParameterPointer = true;
                        break;
                    case "FI":
                        p.Filtered = true;
                        break;
                    case "PR":
                        p.PseudoReadOnly = true;
                        break;
                }
            }
        }
        
        
        /// <summary>
        /// Returns the encoded string for the parameters attributes
        /// </summary>
        /// <param name="p">Parameter</param>
        /// <returns>string</returns>
        public static string EncodeAttributes(IParameter p)
        {
            System.Text.StringBuilder attList = new System.Text.StringBuilder();

            // At most one of RO, WO or RW is emitted. A parameter that is neither readable nor
            // writeable gets no access token, and DecodeAttributes then leaves its access flags
            // alone.
            if ((p.Readable == true) && (p.Writeable == false)) attList.Append("RO,");
            if ((p.Readable == false) && (p.Writeable == true)) attList.Append("WO,");
            if ((p.Readable == true) && (p.Writeable == true)) attList.Append("RW,");
            if (p.Protected) attList.Append("PT,");
            if (p.Visible == false) attList.Append("NV,");
            if (p.Cloneable == false) attList.Append("NC,");
            if (p.RatingDepedent) attList.Append("RA,");
            if (p.NoDefault) attList.Append("ND,");
            if (p.VariableRange) attList.Append("VM,");
            if (p.Destination) attList.Append("DE,");
            if (p.Filtered) attList.Append("FI,");
            if (p.PseudoReadOnly) attList.Append("PR,");
            // NS comes last in the output, but decoding does not depend on token order apart from
            // the access tokens.
            if (p.NoDownload) attList.Append("NS,");

            // This drops the trailing comma: PT and NV give "PT,NV", and no flags give an empty
            // string.
            return attList.ToString().TrimEnd(new char[] { ',' });
        }

        
        /// <summary>
        /// Decodes the an encoded data type
        /// </summary>
        /// <param name="dataType">Data Type</param>
        /// <param name="p">Parameter</param>
        public static void DecodeDataType(string dataType, ref Parameter p)
        {
            // Matching is case-insensitive, so the "Int16" written by EncodeDataType decodes here.
            // An unrecognised or empty type leaves Size and Signed unchanged.
            switch (dataType.ToLower())
            {
                case "boolean":
                case "bit":
                    // Only the bit and boolean forms also set Type; the integer forms keep the
                    // parameter's existing Type.
                    p.Size = 1;
                    p.Signed = false;
                    p.Type = ParameterType.Bit;
                    break;
                case "int8":
                    p.Size = 8;
                    p.Signed = true;
                    break;
                case "uint8":
                    p.Size = 8;
                    p.Signed = false;
                    break;
                case "int16":
                    p.Size = 16;
                    p.Signed = true;
                    break;
                case "uint16":
                    p.Size = 16;
                    p.Signed = false;
                    break;
                case "int32":
                    p.Size = 32;
                    p.Signed = true;
                    break;
                case "uint32":
                    p.Size = 32;
                    p.Signed = false;
                    break;
                case "int64":
                    p.Size = 64;
                    p.Signed = true;
                    break;
                case "uint64":
                    p.Size = 64;
                    p.Signed = false;
                    break;
            }
        }



        /// <summary>
        /// Encodes a parameters data type (size and type)
        /// </summary>
        /// <param name="p">Parameter</param>
        /// <returns>Data type in string format</returns>
        public static string EncodeDataType(IParameter p)
        {
            // Size 1 or a Bit type both encode as "Boolean", whatever the Signed flag is.
            if (p.Size == 1 || p.Type == ParameterType.Bit)
                return "Boolean";
            else if (p.Size == 8)
                return p.Signed ? "Int8" : "UInt8";
            else if (p.Size == 16)
                return p.Signed ? "Int16" : "UInt16";
            else if (p.Size == 32)
                return p.Signed ? "Int32" : "UInt32";
            else if (p.Size == 64)
                return p.Signed ? "Int64" : "UInt64";

            // Sizes other than 1, 8, 16, 32 or 64 give an empty string, which DecodeDataType
            // ignores.
            return string.Empty;
        }

        static string GetAttributeValue(XAttribute attr)
        {
            // A missing attribute reads as an empty string, so callers can test with
            // string.IsNullOrEmpty rather than checking for null.
            if (attr != null)
                return attr.Value;
            return "";
        }

        static bool GetBoolAttributeValue(XAttribute attr)
        {
            bool result = false;
            if (attr != null)
                Boolean.TryParse(attr.Value, out result);
            return result;
        }

        static bool GetBoolAttributeValue(XAttribute attr, out bool value)
        {
            value = false;
            // This returns true only when the attribute exists and parses; value is false
            // otherwise.
            return attr != null && Boolean.TryParse(attr.Value, out value);
        }

        static int GetIntAttributeValue(XAttribute attr, int fallback)
        {
            // A missing or non-integer attribute gives the fallback. For example, "abc" with
            // fallback 0 yields 0.
            if (GetIntAttributeValue(attr, out int value) == false)
                return fallback;
            return value;
        }

        static bool GetIntAttributeValue(XAttribute attr, out int value)
        {
            value = 0;
            // Int32.TryParse here uses the current culture, unlike the invariant culture used for
            // decimals below.
            return attr != null && Int32.TryParse(attr.Value, out value);
        }

        static decimal GetDecimalAttributeValue(XAttribute attr, decimal fallback)
        {
            // Missing or unparseable text gives the fallback, which every FromXml caller passes as
            // Decimal.Zero.
            if (GetDecimalAttributeValue(attr, out decimal value) == false)
                return fallback;
            return value;
        }

        static bool GetDecimalAttributeValue(XAttribute attr, out decimal value)
        {
            value = 0;
            // The invariant format fixes '.' as the decimal point, so files read the same on any
            // machine locale.
            return attr != null && Decimal.TryParse(attr.Value, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out value);
        }
    }
}
