/*
 * Defines the request and reply for setting up the parameter recorder with a list of parameter
 * definitions. ToBytes and UserRequestFromBytes are the two directions of one layout: a count
 * byte, then five bytes per definition in the order rate, data size, slot, menu, parameter. The
 * reply carries only an overall status byte, which CreateFrom copies into OverallStatus.
 */
using NLog;
using FenveZa.CommsServer.Internal;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    public class ECMPRecorderSetupRequest : ECMPUserRequest
    {
        public List<ParameterRecorderDefinition> Parameters { get; set; }

        public ECMPRecorderSetupRequest()
        {
            Parameters = new List<ParameterRecorderDefinition>();
        }

        public ECMPRecorderSetupRequest(List<ParameterRecorderDefinition> parameters)
        {
            // The given list is stored, not copied, so AddParameter appends to the caller's list.
            Parameters = parameters;
        }

        public void AddParameter(int Slot, int Menu, int Parameter, ParameterRecorderDefinition.T_DATA_SIZE DataSize, ParameterRecorderDefinition.T_RATE Rate)
        {
            Parameters.Add(new ParameterRecorderDefinition(Slot, Menu, Parameter, DataSize, Rate));
        }
    }

    public class ECMPRecorderSetupResponse : ECMPUserResponse
    {
        public ECMPRecorderSetupRequest Request { get; internal set; }
        public T_PARAMETER_RECORDER_STATUS OverallStatus { get; internal set; }

        public ECMPRecorderSetupResponse(ECMPRecorderSetupRequest TheRequest)
            : base()
        {
            Request = TheRequest;
        }
    }

    internal class ECMPRecorderSetupMessageRequest : ECMPMessageRequestBase
    {
        public ECMPRecorderSetupRequest Request { get; set; }

        public ECMPRecorderSetupMessageRequest()
            : base()
        {
            Request = new ECMPRecorderSetupRequest();
        }

        public ECMPRecorderSetupMessageRequest(ECMPRecorderSetupRequest TheRequest)
        {
            Request = TheRequest;
        }

        // Setter Constructor
        public ECMPRecorderSetupMessageRequest(List<ParameterRecorderDefinition> Parameters)
        {
            Request = new ECMPRecorderSetupRequest(Parameters);
        }

        internal override byte[] ToBytes()
        {
            int Count = Request.Parameters.Count;
            int Cursor = 0;

            // One count byte plus five bytes per definition, so two definitions need an 11-byte
            // buffer.
            byte[] Bytes = new byte[1 + (Count * 5)];

            // The count, slot, menu and parameter are truncated to a byte, so only values 0 to 255
            // arrive unchanged. A count of 300, for example, is sent as 44.
            Bytes[Cursor] = (byte)Count;
            Cursor++;

            for (int ParameterCount = 0; ParameterCount < Count; ParameterCount++)
            {
                // On the wire the rate comes before the data size, the reverse of AddParameter's
                // argument order, and UserRequestFromBytes reads them back in the same wire order.
                Bytes[Cursor] = (byte)Request.Parameters[ParameterCount].Rate;
                Cursor++;

                Bytes[Cursor] = (byte)Request.Parameters[ParameterCount].DataSize;
                Cursor++;

                Bytes[Cursor] = (byte)Request.Parameters[ParameterCount].Slot;
                Cursor++;

                Bytes[Cursor] = (byte)Request.Parameters[ParameterCount].Menu;
                Cursor++;

                Bytes[Cursor] = (byte)Request.Parameters[ParameterCount].Parameter;
                Cursor++;
            }

            return Bytes;
        }

        internal static ECMPRecorderSetupRequest UserRequestFromBytes
            (
                byte[] b,
                ref int From
            )
        {
            // The count byte is read without a length check, so From must point inside b.
            int Count = b[From++];

            List<ParameterRecorderDefinition> Parameters = new List<ParameterRecorderDefinition>();

            // Definitions are decoded only when all five bytes of every one are present. Otherwise
            // the request comes back with an empty list, and From has moved only past the count
            // byte. For example, a count of 2 needs 10 more bytes.
            if (b.Length >= From + (Count * 5))
            {
                for (int ParameterCount = 0; ParameterCount < Count; ParameterCount++)
                {
                    ParameterRecorderDefinition Parameter = new ParameterRecorderDefinition();
                    Parameter.Rate = (ParameterRecorderDefinition.T_RATE)b[From++];
                    Parameter.DataSize = (ParameterRecorderDefinition.T_DATA_SIZE)b[From++];
                    Parameter.Slot = b[From++];
                    Parameter.Menu = b[From++];
                    Parameter.Parameter = b[From++];
                    Parameters.Add(Parameter);
                }
            }

            ECMPRecorderSetupRequest UserRequest = new ECMPRecorderSetupRequest(Parameters);

            return UserRequest;
        }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_RECORDER_SETUP_MESSAGE_ID;
        }

        public override string ToString()
        {
            // Each definition is written as rate.size.slot.menu.parameter followed by a comma, so
            // a non-empty list gives text ending in a comma.
            string strr = "RecorderSetup: ";

            int Count = Request.Parameters.Count;
            for (int ParameterCount = 0; ParameterCount < Count; ParameterCount++)
            {
                strr += Request.Parameters[ParameterCount].Rate.ToString() + ".";
                strr += Request.Parameters[ParameterCount].DataSize.ToString() + ".";
                strr += Request.Parameters[ParameterCount].Slot.ToString() + ".";
                strr += Request.Parameters[ParameterCount].Menu.ToString() + ".";
                strr += Request.Parameters[ParameterCount].Parameter.ToString() + ",";
            }

            return strr;
        }
    }

    internal class ECMPRecorderSetupMessageResponse : ECMPMessageResponseBase
    {
        public ECMPRecorderSetupResponse Response { get; set; }

        public ECMPRecorderSetupMessageResponse()
            : base()
        {
            Response = new ECMPRecorderSetupResponse(null);
        }

        public static ECMPRecorderSetupMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPRecorderSetupMessageResponse MessageResponse = new ECMPRecorderSetupMessageResponse();

            // Only the first byte is read: Length is not consulted, and From must point inside
            // Frame.
            MessageResponse.Response.OverallStatus = (T_PARAMETER_RECORDER_STATUS)Frame[From++];

            return MessageResponse;
        }
    }
}
