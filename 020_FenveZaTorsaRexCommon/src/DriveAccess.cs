/*
 * Wraps one BlockingCommsUser so callers can read, write and query drive parameters by menu and
 * parameter number, over Ethernet or an RTU serial link. A caller first stores link settings with
 * DefineCommsSettings; ConnectToDrive then builds the protocol and device address and starts the
 * comms user, after which each read, write, object-info or identify call blocks on one request to
 * that address. Read and object-info values land in ReadResponseInt and ReadResponseDouble, and
 * read, write and object-info outcomes in ResponseStatus, so callers must take them before the
 * next call overwrites them. MultipleWriteParams carries one entry of a batched write, and
 * ToolInterface declares what a tool exposes for comms settings, online state and lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenveZa.CommsServer;

namespace FenveZa.TorsaRex.Common
{
    /// <summary>
    /// Class to control the access to the drive.  Basically, it wraps BlockingCommsUser class and makes access easier
    /// </summary>
    public class DriveAccess
    {
        // Blocking comms
        private BlockingCommsUser _commsUser = new BlockingCommsUser();

        /// <summary>
        /// Settings stored by DefineCommsSettings and only turned into a protocol and address when
        /// ConnectToDrive runs, so changing them later has no effect until the next connect.
        /// </summary>
        private bool ethernetConnection;
        private string ipAddress;
        private int comPortNumber;
        private int baudRate;
        private int nodeAddress;
        /// <summary>
        /// Address used by every request method. It stays null until ConnectToDrive has run, so
        /// requests made before connecting pass a null address to the comms user.
        /// </summary>
        private FenveZa.Connection.CommsAddress deviceAddress;

        /// <summary>
        /// Allows the definition of the device from which the communications are to be made.
        /// If the address is Ethernet based then do not call comPortNumber, baudRate or nodeAdress in order to switch to using Ethernet.
        /// </summary>
        /// <param name="ipAddress"></param>
        public void DefineCommsSettings(bool xEthernetConnection, string xIPAddress, int xComPortNumber, int xBaudRate, int xNodeAddress)
        {
            ethernetConnection = xEthernetConnection;
            ipAddress = xIPAddress;
            comPortNumber = xComPortNumber;
            baudRate = xBaudRate;
            // Node addresses outside 1 to 247 fall back to 1, so 0 or 248 become 1 while 247 is
            // kept; the other settings are stored unchecked.
            nodeAddress = (xNodeAddress < 1 || xNodeAddress > 247) ? 1 : xNodeAddress;
        }

        /// <summary>
        /// Flag to allow the calling method to check whether the drive was online when we went to talk to it (or if we were offline and things are working).
        /// The calling method can if it wishes to change around the behaviour of the thread accordingly
        /// </summary>
        public bool DriveOnlineInConnect
        {
            // Nothing in this class reads or writes this flag; it only carries state between
            // callers.
            get;
            set;
        }

        /// <summary>
        /// int value as a result of a read of a parameter
        /// </summary>
        public int ReadResponseInt
        {
            // Keeps its previous value whenever a read or object-info call fails before reaching
            // the value stage, so check the bool result before trusting it.
            get;
            private set;
        }

        /// <summary>
        /// double value as a result of a read of a parameter
        /// </summary>
        public double ReadResponseDouble
        {
            get;
            private set;
        }

        /// <summary>
        /// The status of a read or write response
        /// </summary>
        public enum ParameterAccessStatus
        {
            Okay,
            ReadOnly,
            Overrange,
            DoesNotExist,
            NotReadable,
            UndefinedError,
            CommsError
        }

        /// <summary>
        /// Set by ReadParameter, both WriteParameter overloads and GetObjectInfo; GetIdentifyData
        /// leaves it as it was.
        /// </summary>
        public ParameterAccessStatus ResponseStatus
        {
            get;
            private set;
        }

        /// <summary>
        /// Depends on DefineCommsSettings having been called first. The Ethernet branch ignores
        /// port, baud rate and node address, and the serial branch ignores the IP address.
        /// </summary>
        public void ConnectToDrive()
        {
            Protocol protocol;
            if (ethernetConnection)
            {
                protocol = FenveZa.CommsServer.Protocol.EthernetProtocol();
                this.deviceAddress = FenveZa.Connection.CommsAddress.CreateIPAddressWithOption(ipAddress);
            }
            else
            {
                // The stored baud rate as a plain number is converted to the comms library's baud
                // rate type before the RTU protocol is built.
                BaudRate.T_BAUD_RATE BaudRateParameter = BaudRate.Convert(this.baudRate);
                protocol = FenveZa.CommsServer.Protocol.RTUProtocol(this.comPortNumber, BaudRateParameter);
                this.deviceAddress = FenveZa.Connection.CommsAddress.CreateRTUAddress(this.nodeAddress);
            }
            // Starts the blocking comms user with the chosen protocol; each later request goes
            // through this same instance until DisconnectFromDrive stops it.
            _commsUser.Go(protocol);
        }

        public void DisconnectFromDrive()
        {
            _commsUser.Stop();
        }

        /// <summary>
        /// Reads a parameter from the drive.
        /// Note: this function catchs and other communications errors and does not pass them up to the calling method.  It will return with 
        /// success or fail status which can then be examined, however the detail will be lost
        /// </summary>
        /// <see cref="ReadResponseInt"/>
        /// <param name="menu"></param>
        /// <param name="parameter"></param>
        /// <returns>Success/Failure status</returns>
        public bool ReadParameter(int menu, int parameter)
        {
            // Only deal with one parameter in the request, so block on that
            // We use one variable for the response
            ECMPReadWithTypeResponse response;
            T_RESPONSE_STATUS status = _commsUser.ReadWithType(this.deviceAddress, menu, parameter, out response);
            // Status is preset to CommsError, so every early return below leaves it as CommsError;
            // only a response that gets past the null and empty checks replaces it.
            this.ResponseStatus = ParameterAccessStatus.CommsError;
            if (status != T_RESPONSE_STATUS.Success)
            {
                return false;
            }

            if (response == null)
            {
                return false;
            }

            if (response.ParameterValues == null)
            {
                return false;
            }

            // Only the first entry of ParameterValues is used later, so an empty list counts as a
            // failure rather than an index error.
            if (response.ParameterValues.Count == 0)
            {
                return false;
            }

            // The drive's overall status is narrowed to the few states a read can report; anything
            // else, such as an overrange code, becomes UndefinedError.
            switch (response.OverallStatus)
            {
                case T_PARAMETER_ACCESS_STATUS.RESPONSE_NOT_READABLE_ERROR:
                    ResponseStatus = ParameterAccessStatus.NotReadable;
                    break;

                case T_PARAMETER_ACCESS_STATUS.DOES_NOT_EXIST_ERROR:
                    ResponseStatus = ParameterAccessStatus.DoesNotExist;
                    break;

                case T_PARAMETER_ACCESS_STATUS.OKAY:
                    ResponseStatus = ParameterAccessStatus.Okay;
                    break;

                default:
                    ResponseStatus = ParameterAccessStatus.UndefinedError;
                    break;
            }

            if (ResponseStatus != ParameterAccessStatus.Okay)
            {
                return false;
            }

            // The integer result depends on the reported data type: a boolean gives 1 or 0,
            // unsigned types are cast to int, and every other type takes the signed integer field.
            switch (response.ParameterValues[0].ValueAndStatus.Value.DataType)
            {
                case ParameterValue.T_PARAMETER_ACCESS_DATA.PACCESS_BOOL_TYPE:
                    ReadResponseInt = response.ParameterValues[0].ValueAndStatus.Value.BOOLEANData ? 1 : 0;
                    break;

                case ParameterValue.T_PARAMETER_ACCESS_DATA.PACCESS_UINT_TYPE:
                case ParameterValue.T_PARAMETER_ACCESS_DATA.PACCESS_LONGUINT_TYPE:
                    ReadResponseInt = (int)response.ParameterValues[0].ValueAndStatus.Value.UINTData;
                    break;

                default:
                    ReadResponseInt = response.ParameterValues[0].ValueAndStatus.Value.INTData;
                    break;
            }

            // The double result comes from the decimal value of the same entry, independent of the
            // data type branch above, so both results are filled on every successful read.
            ReadResponseDouble = (double)response.ParameterValues[0].DecimalValue;

            return true;
        }

        /// <summary>
        /// Writes a parameter to the drive.
        /// Note: this function catchs and other communications errors and does not pass them up to the calling method.  It will return with 
        /// success or fail status which can then be examined, however the detail will be lost
        /// Note this can be called repeatedly when writing a single param...
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="param"></param>
        /// <param name="data"></param>
        /// <param name="dp"></param>
        /// <returns></returns>
        public bool WriteParameter(int menu, int param, int data, int dp = 0)
        {
            // A single write is wrapped in one request built from menu, parameter, raw data and
            // decimal places.
            ECMPWriteRequest request = new ECMPWriteRequest(menu, param, data, dp);
            ECMPWriteResponse response;
            T_RESPONSE_STATUS status = _commsUser.Write(this.deviceAddress, request, out response);
            // As in ReadParameter, CommsError stays in place for a failed transfer or a null
            // response.
            ResponseStatus = ParameterAccessStatus.CommsError;
            if (status != T_RESPONSE_STATUS.Success)
            {
                return false;
            }

            if (response == null)
            {
                return false;
            }
            // Write responses can also report overrange and read-only, which the read path does
            // not map.
            switch (response.OverallStatus)
            {
                case T_PARAMETER_ACCESS_STATUS.OVERRANGE_ERROR:
                    ResponseStatus = ParameterAccessStatus.Overrange;
                    break;

                case T_PARAMETER_ACCESS_STATUS.READONLY_ERROR:
                    ResponseStatus = ParameterAccessStatus.ReadOnly;
                    break;

                case T_PARAMETER_ACCESS_STATUS.DOES_NOT_EXIST_ERROR:
                    ResponseStatus = ParameterAccessStatus.DoesNotExist;
                    break;

                case T_PARAMETER_ACCESS_STATUS.OKAY:
                    ResponseStatus = ParameterAccessStatus.Okay;
                    break;

                default:
                    ResponseStatus = ParameterAccessStatus.UndefinedError;
                    break;
            }

            // Compares the raw drive status, which gives the same answer as checking that
            // ResponseStatus is Okay.
            return response.OverallStatus == T_PARAMETER_ACCESS_STATUS.OKAY;
        }

        /// <summary>
        /// Can be used to write to multiple parameters in the drive
        /// </summary>
        /// <param name="paramsToWrite"></param>
        /// <returns></returns>
        public bool WriteParameter(List<MultipleWriteParams> paramsToWrite)
        {
            // Batches every entry into one request so the drive sees a single write message rather
            // than one per parameter.
            ECMPWriteRequest request = new ECMPWriteRequest();
            // An empty list returns false before any comms and without touching ResponseStatus, so
            // the status from the previous call remains; a null list throws at Count.
            if (paramsToWrite.Count == 0)
            {
                return false;
            }
            foreach (MultipleWriteParams param in paramsToWrite)
            {
                // Each entry's menu, parameter, data and decimal places are copied in list order
                // into the request.
                request.Parameters.Add(new ParameterIDAndValueAndDPs(param.Menu, param.Parameter, param.Data, param.DP));
            }
            ECMPWriteResponse response;

            T_RESPONSE_STATUS status = _commsUser.Write(this.deviceAddress, request, out response);
            // Status handling matches the single write: CommsError on transfer failure or null
            // response, otherwise the mapped overall status, which covers the whole batch rather
            // than each parameter.
            ResponseStatus = ParameterAccessStatus.CommsError;
            if (status != T_RESPONSE_STATUS.Success)
            {
                return false;
            }

            if (response == null)
            {
                return false;
            }
            switch (response.OverallStatus)
            {
                case T_PARAMETER_ACCESS_STATUS.OVERRANGE_ERROR:
                    ResponseStatus = ParameterAccessStatus.Overrange;
                    break;

                case T_PARAMETER_ACCESS_STATUS.READONLY_ERROR:
                    ResponseStatus = ParameterAccessStatus.ReadOnly;
                    break;

                case T_PARAMETER_ACCESS_STATUS.DOES_NOT_EXIST_ERROR:
                    ResponseStatus = ParameterAccessStatus.DoesNotExist;
                    break;

                case T_PARAMETER_ACCESS_STATUS.OKAY:
                    ResponseStatus = ParameterAccessStatus.Okay;
                    break;

                default:
                    ResponseStatus = ParameterAccessStatus.UndefinedError;
                    break;
            }

            return response.OverallStatus == T_PARAMETER_ACCESS_STATUS.OKAY;
        }

        /// <summary>
        /// Selects which piece of object information GetObjectInfo asks for and how the answer is
        /// stored in the result properties.
        /// </summary>
        public enum ObjectInfoTypes
        {
            MinInMenu,
            MaxInMenu,
            ParameterFormat,
            MinValue,
            MaxValue,
            FirstMenu,
            LastMenu,
            CoreDatabaseVersion,
            // The power-system tool (026) reads the drive database version under this name.
            RawDataBlock
        }

        /// <summary>
        /// Works in three stages: map the requested info type to the library's info type, send one
        /// object-info request for the menu and parameter, then copy the part of the response that
        /// fits the info type into ReadResponseInt and ReadResponseDouble.
        /// </summary>
        public bool GetObjectInfo(int menu, int parameter, ObjectInfoTypes objectInfo)
        {
            T_INFO_TYPE infoType;
            switch (objectInfo)
            {
                case ObjectInfoTypes.MinInMenu:
                    infoType = T_INFO_TYPE.MENU_PARAM_MIN;
                    break;

                case ObjectInfoTypes.MaxInMenu:
                    infoType = T_INFO_TYPE.MENU_PARAM_MAX;
                    break;

                case ObjectInfoTypes.ParameterFormat:
                    infoType = T_INFO_TYPE.PARAMETER_FORMAT;
                    break;

                case ObjectInfoTypes.MinValue:
                    infoType = T_INFO_TYPE.MIN_VAL;
                    break;

                case ObjectInfoTypes.MaxValue:
                    infoType = T_INFO_TYPE.MAX_VAL;
                    break;

                case ObjectInfoTypes.FirstMenu:
                    infoType = T_INFO_TYPE.FIRST_MENU;
                    break;

                case ObjectInfoTypes.LastMenu:
                    infoType = T_INFO_TYPE.LAST_MENU;
                    break;

                case ObjectInfoTypes.CoreDatabaseVersion:
                case ObjectInfoTypes.RawDataBlock:
                    infoType = T_INFO_TYPE.CORE_DATABASE_VERSION;
                    break;

                // Every enum member has its own case, so this default is only reached for an
                // integer cast to ObjectInfoTypes outside the defined members.
                default:
                    infoType = T_INFO_TYPE.OBJECT_NAME;
                    break;
            }

            ECMPObjectInfoRequest objectInfoRequest = new ECMPObjectInfoRequest(infoType, menu, parameter);
            ECMPObjectInfoResponse response;
            T_RESPONSE_STATUS status = _commsUser.ObjectInfo(this.deviceAddress, objectInfoRequest, out response);
            this.ResponseStatus = ParameterAccessStatus.CommsError;
            if (status != T_RESPONSE_STATUS.Success)
            {
                return false;
            }

            if (response == null)
            {
                return false;
            }

            // The parameter value must be present for every info type, including the menu-only
            // queries that never read it.
            if (response.ParamValue == null)
            {
                return false;
            }

            switch (response.OverallStatus)
            {
                case T_PARAMETER_ACCESS_STATUS.RESPONSE_NOT_READABLE_ERROR:
                    ResponseStatus = ParameterAccessStatus.NotReadable;
                    break;

                case T_PARAMETER_ACCESS_STATUS.DOES_NOT_EXIST_ERROR:
                    ResponseStatus = ParameterAccessStatus.DoesNotExist;
                    break;

                case T_PARAMETER_ACCESS_STATUS.OKAY:
                    ResponseStatus = ParameterAccessStatus.Okay;
                    break;

                default:
                    ResponseStatus = ParameterAccessStatus.UndefinedError;
                    break;
            }

            if (ResponseStatus != ParameterAccessStatus.Okay)
            {
                return false;
            }

            switch (objectInfo)
            {
                case ObjectInfoTypes.MinInMenu:
                case ObjectInfoTypes.MaxInMenu:
                    // Menu range queries return only an integer; the double is zeroed so it does
                    // not carry a stale value from an earlier call.
                    ReadResponseInt = response.MenuValue;
                    ReadResponseDouble = 0;
                    break;

                case ObjectInfoTypes.ParameterFormat:
                    ReadResponseInt = response.ParamFormat;
                    ReadResponseDouble = 0;
                    break;

                case ObjectInfoTypes.MinValue:
                case ObjectInfoTypes.MaxValue:
                    // Minimum and maximum values fill both results from the returned value, the
                    // integer field and the double field.
                    ReadResponseInt = response.ParamValue.INTData;
                    ReadResponseDouble = response.ParamValue.DOUBLEData;
                    break;

                case ObjectInfoTypes.FirstMenu:
                case ObjectInfoTypes.LastMenu:
                    ReadResponseInt = response.MenuValue;
                    ReadResponseDouble = 0;
                    break;

                case ObjectInfoTypes.CoreDatabaseVersion:
                case ObjectInfoTypes.RawDataBlock:
                    int coreVersion = response.DatabaseVersion.CoreVersion;
                    // The core version packs a major number in the high byte and a minor number in
                    // the low byte; for example 0x0213 gives (2 * 100) + 19 = 219, and the double
                    // below becomes 2.19.
                    ReadResponseInt = ((coreVersion >> 8) * 100) + (coreVersion & 0xFF);
                    ReadResponseDouble = (double)ReadResponseInt / 100;
                    break;

                default:
                    // Reached for the same out-of-range values as the first switch; it still
                    // returns true with both results zeroed.
                    ReadResponseInt = 0;
                    ReadResponseDouble = 0;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Selects which identify attribute GetIdentifyData requests; ProductCategory asks for the
        /// product family but reports the category instead.
        /// </summary>
        public enum IdentifyRequest
        {
            ProductCategory,
            ManufacturesName,
            ProductFamily,
            ProductModel,
            SerialNumber,
            DateCode,
            DeviceName,
            VersionSummary,
            // The power-system tool (026) identifies the drive under this name; it asks for the
            // product family, as the default below does.
            Online
        };

        /// <summary>
        /// Out values start at -1, -1, 0 and an empty string, so a caller can tell unfilled drive
        /// fields apart from real ones after any return.
        /// </summary>
        public bool GetIdentifyData(IdentifyRequest identifyRequest, out int productType, out int driveDerivative, out int optionID, out string attribute)
        {
            productType = -1;
            driveDerivative = -1;
            optionID = 0;
            attribute = string.Empty;
            ECMPIdentifyResponse response;

            T_IDENTIFY_ATTRIBUTE requestedAttribute;

            switch (identifyRequest)
            {
                case IdentifyRequest.ProductCategory:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY;
                    break;

                case IdentifyRequest.ManufacturesName:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.MANUFACTURERS_NAME;
                    break;

                case IdentifyRequest.ProductFamily:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY;
                    break;

                case IdentifyRequest.ProductModel:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.PRODUCT_MODEL;
                    break;

                case IdentifyRequest.SerialNumber:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER;
                    break;

                case IdentifyRequest.DateCode:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.DATE_CODE;
                    break;

                case IdentifyRequest.DeviceName:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.DEVICE_NAME;
                    break;

                case IdentifyRequest.VersionSummary:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.VERSION_SUMMARY;
                    break;

                // Every member, including Online, ends up requesting the product family unless it
                // has its own case above.
                default:
                    requestedAttribute = T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY;
                    break;
            }
            ECMPIdentifyRequest identifyReq = new ECMPIdentifyRequest(requestedAttribute);

            T_RESPONSE_STATUS status = _commsUser.Identify(this.deviceAddress, identifyReq, out response);
            // Unlike the other request methods this one does not update ResponseStatus, so the
            // result is only the returned bool and the out values.
            if (status != T_RESPONSE_STATUS.Success)
            {
                return false;
            }

            if (response == null)
            {
                return false;
            }
            if (response.AttributesData == null)
            {
                return false;
            }
            // A response with no attribute entries is treated as a failure even when the transfer
            // itself succeeded.
            if (response.AttributesData.Count == 0)
            {
                return false;
            }

            // Product type and drive derivative are only copied for the Drive category; for any
            // other category they keep -1 while optionID and the attribute are still filled.
            if (response.Category == T_IDENTIFY_CATEGORY.Drive)
            {
                productType = response.ProductType;
                driveDerivative = response.DriveDerivative;
            }
            optionID = response.OptionID;
            // For ProductCategory the attribute is the category enum's name rather than the
            // returned attribute text; for example a drive reports "Drive".
            attribute = identifyRequest == IdentifyRequest.ProductCategory ? response.Category.ToString() : response.AttributeData;

            return true;
        }


    }

    /// <summary>
    /// Small convenience class to allow for easier parameter accesses
    /// </summary>
    public class MultipleWriteParams
    {
        /// <summary>
        /// Backing identity for Menu and Parameter, which read and write through to it, so
        /// replacing it with null makes both throw.
        /// </summary>
        public ParameterID ParameterID { get; set; }
        public int Data { get; set; }
        public int DP { get; set; }
        public int Menu {
            get
            {
                return ParameterID.Menu;
            }
            set
            {
                ParameterID.Menu = value;
            }
        }
        public int Parameter
        {
            get
            {
                return ParameterID.Parameter;
            }
            set
            {
                ParameterID.Parameter = value;
            }
        }
        /// <summary>
        /// Decimal places default to 0, matching the single-parameter WriteParameter overload.
        /// </summary>
        public MultipleWriteParams(int menu, int param, int data, int dp = 0)
        {
            ParameterID = new ParameterID(menu, param);
            Data = data;
            DP = dp;
        }

    }

    /// <summary>
    /// Contract for a tool: DefineCommsSettings takes the same five settings as
    /// DriveAccess.DefineCommsSettings so it can pass them straight on, alongside online-state,
    /// close, activity, version and command-line members.
    /// </summary>
    public interface ToolInterface
    {
        void DefineCommsSettings(bool EthernetConnection, string IPAddress, int ComPortNumber, int BaudRate, int nodeAddress);
        void DriveOnLine(bool OnLine);
        void Close();
        bool IsApplicationActive();
        string GetVersion();
        void SetCommandLineArguments(string[] Arg);
    }
}
