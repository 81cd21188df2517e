using System.Collections.Generic;
using T_PARAMETER_ACCESS_DATA = FenveZa.CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Response to an object info request.
    /// The data returned depends on the type of the request
    /// 
    /// </summary>
    public class ECMPObjectInfoResponse : ECMPUserResponse
    {

        /// <summary>
        /// Structure to return data identifying the different components of the
        /// DSE Servo product database used in the controller
        /// </summary>
        public struct DatabaseVersionInfo
        {
            /// <summary>
            /// version of the Core Database
            /// </summary>
            public ushort CoreVersion;

            /// <summary>
            /// CRC of the Core Database
            /// </summary>
            public uint CoreCRC;

            /// <summary>
            /// Version of the customisation Database
            /// </summary>
            public ushort CustomisationVersion;

            /// <summary>
            /// CRC of the Customisation Database
            /// </summary>
            public uint CustomisationCRC;
        }


        /// <summary>
        /// The original request, returned so that the calling object can
        /// match the response if it has multiple requests outstanding
        /// </summary>
        public ECMPObjectInfoRequest Request { get; set; }


        /// <summary>
        /// The overall result of the request
        /// </summary>
        public T_PARAMETER_ACCESS_STATUS OverallStatus { get; set; }

        /// <summary>
        /// The form of info returned in this object's fields
        /// </summary>
        public T_INFO_TYPE InfoType { get; set; }

        /// <summary>
        /// For INFO_MENU_SIZE, the number of parameters in the menu.
        /// To enable the sender to work out the index of he last parameter,
        /// parameter index is zero based
        /// </summary>
        public int MenuValue { get; set; }

        /// <summary>
        /// For INFO_MIN, INFO_MAX, INFO_DEFAULT, data type is int, float or string 
        /// </summary>
        public ParameterValue ParamValue { get; set; }

        /// <summary>
        /// For INFO_NAME, INFO_SPARE format ~ ID of the ref TECH entry
        /// </summary>
        public int ParamFormat { get; set; }

        /// <summary>
        /// For INFO_ENUM, Parameter name LANGUAGE entry and the enumerated min and max values
        /// The Displayed value is in ParameterWithType.DisplayedValue and the actual value
        /// comes from the first ParameterValue
        /// </summary>
        public List<ParameterWithType> ParameterValues { get; set; }

        /// <summary>
        /// For INFO_UNITS The reference TECH entry with the parameter's units textual value,
        /// e.g. db, ms, /s
        /// </summary>
        public string ParamUnits { get; set; }

        /// <summary>
        /// For INFO_UNITS The numeric representation of the parameter's units,
        /// e.g. 1 for ms, 2 for s etc.
        /// </summary>
        public int ParamUnitsId { get; set; }

        /// <summary>
        /// For INFO_DATATYPE, the parameter's data type (not menu index!),
        /// if the specified parameter is actually a VECTOR OF one of the following types then the type returned represents the individual contents of the vector.
        /// The individual elements of the vector are returned in ESP with slot specific addressing,
        /// i.e. slot is the vector column and parameter is the vector line offset.
        /// </summary>
        public T_PARAMETER_ACCESS_DATA DataType { get; set; }

        /// <summary>
        /// For INFO_DSA_DESCRIPTION, Version of current menu architecture held as
        /// 0xMMNN where MM is major number in BCD notation and NN is minor number in BCD notation
        /// </summary>
        public ushort MenuVersion { get; set; }

        /// <summary>
        /// For INFO_DSA_DESCRIPTION 32bit CRC of current menu architecture
        /// </summary>
        public uint MenuCRC { get; set; }

        /// <summary>
        /// For INFO_DSA_DESCRIPTION Representation of the different parts of the DSE Servo product
        /// database (if menu 2 parameter 110 is page 3) used by the controller
        /// </summary>
        public DatabaseVersionInfo DatabaseVersion { get; set; }


        /// <summary>
        /// Every field starts at a defined value, so a response that is never filled in still reads
        /// as a denied access with empty lists and strings rather than nulls.
        /// </summary>
        public ECMPObjectInfoResponse(ECMPObjectInfoRequest TheRequest)
        {
            Request = TheRequest;
            // Defaults to a failure status, so a caller only sees success if the decoder
            // overwrites this value.
            OverallStatus = T_PARAMETER_ACCESS_STATUS.FAIL_ACCESS_DENIED;
            // MAX_IN_MENU is only the initial info type; readers should check OverallStatus before
            // trusting InfoType or the other fields.
            InfoType = T_INFO_TYPE.MAX_IN_MENU;
            MenuValue = 0;
            ParamValue = new ParameterValue();
            ParamFormat = 0;
            // An empty list rather than null, so INFO_ENUM readers can iterate without a null
            // check.
            ParameterValues = new List<ParameterWithType>();
            ParamUnits = "";
            DataType = T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE;
        }
    }
}
