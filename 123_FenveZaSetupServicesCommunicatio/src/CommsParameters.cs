using FenveZa.CommsServer;
using System.Collections.Generic;
using AccessData = FenveZa.CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA;
using T_PARAMETER_ACCESS_DATA = FenveZa.CommsServer.ParameterValue.T_PARAMETER_ACCESS_DATA;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    /// <summary>
    /// Parameter ID
    /// </summary>
    public class ParameterID
    {
        /// <summary>
        /// Menu Number
        /// </summary>
        public int Menu { get; set; }
        /// <summary>
        /// Parameter Number
        /// </summary>
        public int Parameter { get; set; }
    }

    /// <summary>
    /// Holds its own menu and parameter numbers rather than a ParameterID, so setting null stores
    /// -1/-1 and reading always builds a fresh copy. DPos of -1 marks the decimal position as not
    /// set.
    /// </summary>
    public class ParameterIDAndValue
    {
        /// <summary>
        /// Menu number and Parameter number
        /// </summary>
        public ParameterID ParameterID
        {
            set
            {
                if (value == null)
                {
                    Menu = Parameter = -1;
                }
                else
                {
                    Menu = value.Menu;
                    Parameter = value.Parameter;
                }
            }
            get
            {
                return new ParameterID()
                {
                    Menu = Menu,
                    Parameter = Parameter
                };
            }
        }

        /// <summary>
        /// Menu Number
        /// </summary>
        public int Menu { get; set; }
        /// <summary>
        /// Parameter Number
        /// </summary>
        public int Parameter { get; set; }

        /// <summary>
        /// Value to Set
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Decimal Placing 
        /// </summary>
        public int DPos { get; set; } = -1;
    }
	/// <summary>
	/// Holds status for transactions
	/// </summary>
    public class ParameterInformation
	{
        // parameter information status code
        public static T_RESPONSE_STATUS Status { get; set; }

        /// <summary>
        /// Holds the first Menu number min Value
        /// </summary>
        public static int FirstMenu(BlockingComms Comms)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_MIN_MENU,
				0, //MIN_MENU may not count MENU 0, so just use 0 in case it does
				0, //we don't need a parameter
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return infoResponse.MenuValue;
			}

			return 0;
		}

		/// <summary>
		/// holds the last Menu number max Value
		/// </summary>
		public static int LastMenu(BlockingComms Comms)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_MAX_MENU,
				0, //MAX_MENU may not count MENU 0, so just use 0 in case it does
				0, //we don't need a parameter
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return infoResponse.MenuValue;
			}

			return 0;
		}

		/// <summary>
		/// Holds the first parameter in Menu number 1st Value
		/// </summary>
		public static int FirstParameterInMenu(BlockingComms Comms, int Menu)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_MIN_PARAMETER_IN_MENU,
				Menu,
				0, //no parameter needed for info on parameter number range within a Menu
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				// The parameter-number bound comes back in the MenuValue field of the response.
				return infoResponse.MenuValue;
			}

			return 0;
		}

		/// <summary>
		/// Holds the last parameter in Menu number Max Value
		/// </summary>
		public static int LastParameterInMenu(BlockingComms Comms, int Menu)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_MAX_PARAMETER_IN_MENU,
				Menu,
				0, //no parameter needed for info on parameter number range within a Menu
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return infoResponse.MenuValue;
			}

			return 0;
		}

		/// <summary>
		/// Holds the specific Menu/parameter # info class
		/// </summary>
		public static ParameterFormat ParameterFormat(BlockingComms Comms, int Menu, int Parameter)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_PARAMETER_FORMAT,
				Menu,
				Parameter,
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return new ParameterFormat(infoResponse.ParamFormat);
			}

			return null;
		}

		/// <summary>
		/// Unsigned 32-bit values above int.MaxValue wrap to negative numbers. Data types not
		/// listed here give 0.
		/// </summary>
		private static int IntValue(ParameterValue Value)
		{
			switch (Value.DataType)
			{
				case AccessData.INTEGER8:
				case AccessData.INTEGER16:
				case AccessData.INTEGER32:
					return Value.INTData;
				case AccessData.UNSIGNED8:
				case AccessData.UNSIGNED16:
				case AccessData.UNSIGNED32:
					return (int)Value.UINTData;
				case AccessData.BOOLEAN:
					return Value.BOOLEANData == true ? 1 : 0;
			}

			return 0;
		}

        /// <summary>
        /// Holds the maximum as an integer
        /// </summary>
		public static int ParameterValueMaximumAsInt(BlockingComms Comms, int Menu, int Parameter)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_PARAM_VALUE_MAXIMUM,
				Menu,
				Parameter,
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return IntValue(infoResponse.ParamValue);
			}

			return 0;
		}

        /// <summary>
        /// Holds the minimum as an integer
        /// </summary>
		public static int ParameterValueMinimumAsInt(BlockingComms Comms, int Menu, int Parameter)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_PARAM_VALUE_MINIMUM,
				Menu,
				Parameter,
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return IntValue(infoResponse.ParamValue);
			}

			return 0;
		}

        /// <summary>
        /// Holds the Data type information
        /// </summary>
		public static T_PARAMETER_ACCESS_DATA ParameterDataType(BlockingComms Comms, int Menu, int Parameter)
		{
			ECMPObjectInfoResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.ObjectInfo(
				T_INFO_TYPE.OI_T_DATATYPE,
				Menu,
				Parameter,
				out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				return infoResponse.DataType;
			}

			// On failure this returns the enum's default member, which cannot be told apart from a
			// real result of that type.
			return default(T_PARAMETER_ACCESS_DATA);
		}

        /// <summary>
        /// Holds the specified parameter # for this drive
        /// </summary>
		public static int CMPParameterValue(BlockingComms Comms, int Menu, int Parameter)
		{
			// The value is returned even when the device did not acknowledge, so callers must
			// check Status.
			int result = Comms.CmpParameterValue(Menu, Parameter);

			if (Comms.CmpStatusCode == FenteVio.enmKnStatusCodes.KN_ST_ACK)
			{
				ParameterInformation.Status = T_RESPONSE_STATUS.Success;
				return (result);
			}

			ParameterInformation.Status = T_RESPONSE_STATUS.DeviceError;
			return (result);
		}

		public static int[] CMPParameterValueList(BlockingComms Comms, int[] Menu, int[] Parameter)
		{
			int[] result = Comms.CmpParameterValueList(Menu, Parameter);

			if (Comms.CmpStatusCode == FenteVio.enmKnStatusCodes.KN_ST_ACK)
			{
				ParameterInformation.Status = T_RESPONSE_STATUS.Success;
				return result;
			}

			ParameterInformation.Status = T_RESPONSE_STATUS.DeviceError;
			return result;
		}

		/// <summary>
		/// Holds the specified parameter # for this drive
		/// </summary>
		public static int ParameterValue(BlockingComms Comms, int Menu, int Parameter)
		{
			ECMPReadResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.Read(
				Menu,
				Parameter,
                out infoResponse);
			ParameterInformation.Status = responseStatus;

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				if (infoResponse.ParameterValues != null && infoResponse.ParameterValues.Count > 0)
				{
					if (infoResponse.ParameterValues[0].OK)
					{
						switch(infoResponse.ParameterValues[0].Value.DataType)
						{
							case AccessData.INTEGER8:
							case AccessData.INTEGER16:
							case AccessData.INTEGER32:
								return infoResponse.ParameterValues[0].Value.INTData;
							case AccessData.UNSIGNED8:
							case AccessData.UNSIGNED16:
							case AccessData.UNSIGNED32:
								return (int)infoResponse.ParameterValues[0].Value.UINTData;
							case AccessData.BOOLEAN:
								return infoResponse.ParameterValues[0].Value.BOOLEANData == true ? 1 : 0;

							default:
								responseStatus = T_RESPONSE_STATUS.InvalidResponse;
								break;
						}
					}
					else
					{
						responseStatus = T_RESPONSE_STATUS.InvalidResponse;
					}
				}
				else
				{
					responseStatus = T_RESPONSE_STATUS.NoData;
				}
			}

			ParameterInformation.Status = responseStatus;

			return 0;
		}

		/// <summary>
		/// Holds the specified parameter # for this drive
		/// </summary>
		public static List<int> ParameterValues(BlockingComms Comms, List<ParameterID> parameters)
		{
			ECMPReadResponse infoResponse;
			T_RESPONSE_STATUS responseStatus = Comms.Read(
				parameters,
				out infoResponse);

			List<int> results = new List<int>();

			if (responseStatus == T_RESPONSE_STATUS.Success)
			{
				if (infoResponse.ParameterValues != null && infoResponse.ParameterValues.Count > 0)
				{
					foreach (var PV in infoResponse.ParameterValues)
					{
						if (PV.OK)
						{
							switch (PV.Value.DataType)
							{
								case AccessData.INTEGER8:
								case AccessData.INTEGER16:
								case AccessData.INTEGER32:
									results.Add(PV.Value.INTData);
									break;
								case AccessData.UNSIGNED8:
								case AccessData.UNSIGNED16:
								case AccessData.UNSIGNED32:
									results.Add((int)PV.Value.UINTData);
									break;
								case AccessData.BOOLEAN:
									results.Add(PV.Value.BOOLEANData == true ? 1 : 0);
									break;

								default:
									responseStatus = T_RESPONSE_STATUS.InvalidResponse;
									results.Add(0);
									break;
							}
						}
						else
						{
							responseStatus = T_RESPONSE_STATUS.InvalidResponse;
							results.Add(0);
						}
					}
				}
				else
				{
					responseStatus = T_RESPONSE_STATUS.NoData;
				}
			}

			ParameterInformation.Status = responseStatus;

			return results;
		}

		/// <summary>
		/// Writes the specified value to the specified parameter # 
		/// </summary>
		public static void CMPWriteParameter(BlockingComms Comms, int Menu, int Parameter, int Value)
		{
			Comms.CmpWriteParameter(Menu, Parameter, Value);

			if (Comms.CmpStatusCode == FenteVio.enmKnStatusCodes.KN_ST_ACK)
			{
				ParameterInformation.Status = T_RESPONSE_STATUS.Success;
				return;
			}

			ParameterInformation.Status = T_RESPONSE_STATUS.DeviceError;
		}

		public static void CMPWriteParameterList(BlockingComms Comms, int[] Menu, int[] Parameter, int[] Value)
		{
			Comms.CmpWriteParameterList(Menu, Parameter, Value);

			if (Comms.CmpStatusCode == FenteVio.enmKnStatusCodes.KN_ST_ACK)
			{
				ParameterInformation.Status = T_RESPONSE_STATUS.Success;
				return;
			}

			ParameterInformation.Status = T_RESPONSE_STATUS.DeviceError;
		}

		/// <summary>
		/// Writes the specified value to the specified parameter # 
		/// </summary>
		public static void WriteParameter(BlockingComms Comms, int Menu, int Parameter, int Value, int dpos = 0)
		{
			ECMPWriteResponse infoResponse;
			ParameterInformation.Status = Comms.Write(
					Menu,
					Parameter,
					Value,
                    dpos,
					out infoResponse);
		}

		public static void WriteParameters(BlockingComms Comms, List<ParameterIDAndValue> parameters)
		{
			var request = new ECMPWriteRequest();
			request.Parameters = new List<ParameterIDAndValueAndDPs>();
			foreach (var item in parameters)
            {
				// An unset DPos of -1 is passed through unchanged.
				request.Parameters.Add(new ParameterIDAndValueAndDPs(item.Menu, item.Parameter, item.Value, item.DPos));
			}

			ECMPWriteResponse infoResponse;
			ParameterInformation.Status = Comms.Write(request, out infoResponse);
		}

		/// <summary>
		/// Writes the specified value to the specified parameter #
		/// </summary>
		public static void WriteParameter(BlockingComms Comms, int Menu, int Parameter, double Value)
		{
			ECMPWriteResponse infoResponse;
			ParameterInformation.Status = Comms.Write(
					Menu,
					Parameter,
					Value,
					out infoResponse);
		}
	}
}
