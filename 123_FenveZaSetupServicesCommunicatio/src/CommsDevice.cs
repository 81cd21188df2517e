using System;
using System.Collections.Generic;
using FenveZa.CommsServer;
using FenveZa.Connection;
using Protocol = FenveZa.CommsServer.Protocol;
using T_PARAMETER_ACCESS_DATA = FenveZa.CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    /// <summary>
    /// Wraps one addressable device (the drive at slot 0, or an option module) over a BlockingComms
    /// link. Each call goes online, does one request and goes offline.
    /// </summary>
    public class CommsDevice
    {
        protected BlockingComms mComms;

        protected Protocol _protocol;

        protected CommsAddress _address;

        protected int _slot;

        /// <summary>
        /// Status is static and mirrors ParameterInformation.Status, so every device instance
        /// shares one last-response status. Callers reset it before a call and read it after.
        /// </summary>
        public static T_RESPONSE_STATUS Status 
        {
            get { return ParameterInformation.Status; }
            set { ParameterInformation.Status = value; } 
        }

        public string IPAddress { get; set; }

        public int Slot { get; set; }

        public CommsDevice(Protocol protocol, CommsAddress address, int slot)
        {
            // The address is rebuilt with the slot, so option modules are reached through the
            // drive's address.
            _address = new CommsAddress(address, slot);
            _protocol = protocol;
            _slot = slot;
            mComms = new BlockingComms(protocol, _address, slot);
            Status = T_RESPONSE_STATUS.RESPONSE_OK;
        }

        /// <summary>
        ///Get the first menu with any parameters in it 
        /// </summary>
        public int FirstMenu()
        {
            // Every operation brackets its request with Online and Offline, so no connection stays
            // open between calls.
            mComms.Online(500, 328); 
            int Menu = ParameterInformation.FirstMenu(mComms);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Menu;
        }
        /// <summary>
        /// Get the last menu with any parameters in it
        /// </summary>
        public int LastMenu()
        {
            mComms.Online(500, 328);
            int Menu = ParameterInformation.LastMenu(mComms);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Menu;
        }

        /// <summary>
        ///Get the first parameter in a menu
        /// </summary>
        public int FirstParameterInMenu(int Menu)
        {
            mComms.Online(500, 328);
            int Parameter = ParameterInformation.FirstParameterInMenu(mComms, Menu);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Parameter;
        }

        /// <summary>
        ///Get the last parameter in a menu
        /// </summary>
        public int LastParameterInMenu(BlockingComms Comms, int Menu)
        {
            mComms.Online(500, 328);
            int Parameter = ParameterInformation.LastParameterInMenu(mComms, Menu);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Parameter;
        }

        /// <summary>
        /// Get the fixed point format of a parameter
        /// </summary>
        public ParameterFormat ParameterFormat(int Menu, int Parameter)
        {
            mComms.Online(500, 328);
            ParameterFormat Result = ParameterInformation.ParameterFormat(mComms, Menu, Parameter);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }

        /// <summary>
        ///Get the maximum value of a numeric parameter as a 32 bit fixed point integer
        /// </summary>
        public int ParameterValueMaximumAsInt(int Menu, int Parameter)
        {
            mComms.Online(500, 328);
            int Result = ParameterInformation.ParameterValueMaximumAsInt(mComms, Menu, Parameter);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }

        /// <summary>
        ///Get the minimum value of a numeric parameter as a 32 bit fixed point integer
        /// </summary>
        public int ParameterValueMinimumAsInt(BlockingComms Comms, int Menu, int Parameter)
        {
            mComms.Online(500, 328);
            int Result = ParameterInformation.ParameterValueMinimumAsInt(mComms, Menu, Parameter);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }

        /// <summary>
        ///Get the data type of a parameter
        /// </summary>
        public T_PARAMETER_ACCESS_DATA ParameterDataType(int Menu, int Parameter)
        {
            mComms.Online(500, 328);
            T_PARAMETER_ACCESS_DATA Result = ParameterInformation.ParameterDataType(mComms, Menu, Parameter);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }


        /// <summary>
        /// Repeatedly tries to read the drive node parameter at menu 0 param 0
        /// </summary>
        /// <param name="Seconds">length of time to loop before giving up</param>
        /// <returns>success or not</returns>
        public bool WaitForDeviceToRespond(int Seconds = 3)
        {
            ParameterInformation.Status = T_RESPONSE_STATUS.RESPONSE_OK;

            ParameterValue(0, 0);//dummy read to clear the last response etc

            if (ParameterInformation.Status == T_RESPONSE_STATUS.RESPONSE_OK)
            {
                return true;
            }

            DateTime RightNow = DateTime.Now;

            // The deadline is fixed when the first read fails. If Seconds is zero or less, no
            // retry is made.
            while ((ParameterInformation.Status != T_RESPONSE_STATUS.RESPONSE_OK) && (RightNow.AddSeconds(Seconds) > DateTime.Now))
            {
                ParameterInformation.Status = T_RESPONSE_STATUS.RESPONSE_OK;

                ParameterValue(0, 0);

                if (ParameterInformation.Status == T_RESPONSE_STATUS.RESPONSE_OK)
                {
                    return true;
                }
            }
            // Status is cleared even on failure, so callers must use the return value and not
            // Status.
            ParameterInformation.Status = T_RESPONSE_STATUS.RESPONSE_OK; 
            return false;
        }

        /// <summary>
        /// Get the value of a parameter after scaling it to an integer using the fixed decimal point
        /// </summary>
        public int ParameterValue(int Menu, int Parameter)
        {
            mComms.Online(500, 328);
            int Result = ParameterInformation.ParameterValue(mComms, Menu, Parameter);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }

        /// <summary>
        ///Get the value of a parameter after scaling it to an integer using the fixed decimal point
        /// </summary>
        public int ParameterValue(ParameterID parameter)
        {
            mComms.Online(500, 328);
            int Result = ParameterInformation.ParameterValue(mComms, parameter.Menu, parameter.Parameter);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }

        /// <summary>
        /// Get the values of a list of parameters
        /// </summary>
        public List<int> ParameterValues(List<ParameterID> parameters)
        {
            mComms.Online(500, 328);
            List<int> Result = ParameterInformation.ParameterValues(mComms, parameters);
            Status = ParameterInformation.Status;
            mComms.Offline();
            return Result;
        }

        /// <summary>
        /// Write an integer value to a parameter when that integer is expressed in fixed point format
        /// </summary>
        public void WriteParameter(int Menu, int Parameter, int Value, int dpos = 0)
        {
            mComms.Online(500, 328);
            ParameterInformation.WriteParameter(mComms, Menu, Parameter, Value, dpos);
            mComms.Offline();
            Status = ParameterInformation.Status;
        }

        public void WriteParameter(ParameterIDAndValue parameter)
        {
            mComms.Online(500, 328);
            ParameterInformation.WriteParameter(mComms,
                parameter.Menu,
                parameter.Parameter,
                parameter.Value,
                parameter.DPos);
            mComms.Offline();
            Status = ParameterInformation.Status;
        }

        public void WriteParameters(List<ParameterIDAndValue> values)
        {
            mComms.Online(500, 328);
            ParameterInformation.WriteParameters(mComms, values);
            mComms.Offline();
            Status = ParameterInformation.Status;
        }

        /// <summary>
        ///Write a floating point value to a parameter 
        /// </summary>
        public void WriteParameter(int Menu, int Parameter, double Value)
        {
            mComms.Online(500, 328);
            ParameterInformation.WriteParameter(mComms, Menu, Parameter, Value);
            mComms.Offline();
            Status = ParameterInformation.Status;
        }

        /// <summary>
        ///Write a file to the device
        /// </summary>
        public void WriteFile(string destinationPath, byte[] data)
        {
            mComms.Online(500, 328);
            FileWriteBytesMessageResponse response;
            mComms.FileWrite(destinationPath, data, out response);
            mComms.Offline();
            // Only FILE_ACCEPTED counts as success. Every other file status maps to
            // RESPONSE_FAILED.
            Status = response.Status == T_FILE_STATUS.FILE_ACCEPTED ? T_RESPONSE_STATUS.RESPONSE_OK : T_RESPONSE_STATUS.RESPONSE_FAILED;
        }

        /// <summary>
        /// Read a file from the device as bytes
        /// </summary>
        public bool UploadBytes(string FileName, out FileReadBytesMessageResponse Response)
        {
            mComms.Online(500, 328);
            T_RESPONSE_STATUS Status = mComms.FileReadToBytes(FileName, out Response);
            mComms.Offline();
            if ((Status == T_RESPONSE_STATUS.RESPONSE_OK) && (Response != null) && (Response.Status == T_FILE_STATUS.FILE_ACCEPTED))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the last two characters off Value and returns them, zero-padded to two. A null or
        /// empty value gives "00".
        /// </summary>
        protected static string Last2Chars(ref string Value)
        {
            if (Value == null) return "00";

            Value = Value.Trim();

            if (Value.Length >= 2)
            {
                string Result = Value.Substring(Value.Length - 2, 2);
                Value = Value.Substring(0, Value.Length - 2);
                return Result;
            }
            if (Value.Length == 0) return "00";
            if (Value.Length == 1) return "0" + Value;
            return Value;
        }

        protected static string VersionToString(int Version)
        {
            string Temp = Version.ToString();
            string A, B, C, D;

            D = Last2Chars(ref Temp);
            C = Last2Chars(ref Temp);
            B = Last2Chars(ref Temp);
            A = Last2Chars(ref Temp);

            return A + "." + B + "." + C + "." + D;
        }

    }
}
