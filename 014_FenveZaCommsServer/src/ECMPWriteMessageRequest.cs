/*
 * Represents an ECMP write request for one or more parameters and converts it to and from the
 * payload bytes that follow the ECMP header. ToBytes writes the addressing scheme, the parameter
 * count, then for each parameter its address, data type, decimal places and value.
 * UserRequestFromBytes reads the same layout back into an ECMPWriteRequest. The value-taking
 * constructors each add a single parameter to a fresh request.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
  internal sealed class ECMPWriteMessageRequest : ECMPMessageRequestBase
  {
    public ECMPWriteRequest Request
    { get; set; }

    public ECMPWriteMessageRequest()
    {
      Request = new ECMPWriteRequest();
    }

    /// <summary>
    /// Integer writes without explicit decimal places pass -1, which ToBytes writes as 0xFF and
    /// UserRequestFromBytes reads back as -1.
    /// </summary>
    public ECMPWriteMessageRequest(int menu, int parameter, int value, int slot = 0)
      : this(menu, parameter, value, -1, slot)
    {
    }

    public ECMPWriteMessageRequest(int menu, int parameter, int value, int dps, int slot = 0) : this()
    {
      ParameterIDAndValueAndDPs PandV = new ParameterIDAndValueAndDPs(
        new ParameterID(slot, menu, parameter),
        new ParameterValue()
        {
          DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.INT32_TYPE,
          INTData = value
        }, dps
      );

      Request.Parameters.Add(PandV);
    }

    public ECMPWriteMessageRequest(int menu, int parameter, double value, int slot = 0) : this()
    {
      ParameterIDAndValueAndDPs PandV = new ParameterIDAndValueAndDPs(
        new ParameterID(
          slot,
          menu,
          parameter
        ),
        new ParameterValue()
        {
          DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.DOUBLE_TYPE,
          DOUBLEData = value
        }, -1);

      Request.Parameters.Add(PandV);
    }

    /// <summary>
    /// Each parameter is written as a slot byte (slot-specific addressing only), then a big-endian
    /// 16-bit index and a subindex byte for CANopen, or big-endian 16-bit menu and parameter
    /// otherwise, then the data type, the decimal places and the value. Reading AddressingScheme
    /// throws if the parameters mix schemes. The count takes one byte, so 256 parameters would be
    /// written as 0, and output past 1024 bytes overruns the scratch array.
    /// </summary>
    internal sealed override byte[] ToBytes()
    {
      int n = Request.Parameters.Count;
      T_PARAMETER_ADDRESSING_SCHEME addressingScheme = Request.AddressingScheme;

      // We make the byte buffer 1024 just to be safe
      byte[] b = new byte[1024];

      b[0] = (byte)addressingScheme;
      b[1] = (byte)n;

      int pos = 2;

      for (int i = 0; i < n; i++)
      {
        if (addressingScheme == T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC)
        {
          b[pos++] = (byte)Request.Parameters[i].ParameterID.Slot;
        }

        if (addressingScheme == T_PARAMETER_ADDRESSING_SCHEME.CANOPEN_OD)
        {
          ByteManipulators.ToBigEndianBytesINT16(b, ref pos, Request.Parameters[i].ParameterID.Index);
          b[pos++] = (byte)Request.Parameters[i].ParameterID.SubIndex;
        }
        else
        {
          ByteManipulators.ToBigEndianBytesINT16(b, ref pos, Request.Parameters[i].ParameterID.Menu);
          ByteManipulators.ToBigEndianBytesINT16(b, ref pos, Request.Parameters[i].ParameterID.Parameter);
        }

        b[pos] = (byte)Request.Parameters[i].Value.DataType;
        pos++;
        b[pos] = (byte)Request.Parameters[i].DecimalPlaces;
        pos++;

        Request.Parameters[i].Value.ToBytes(b, ref pos);
      }

      // Copies only the bytes actually written out of the scratch buffer.
      byte[] returnVal = new byte[pos];

      for (int i2 = 0; i2 < pos; i2++)
      {
        returnVal[i2] = b[i2];
      }

      return returnVal;
    }

    /// <summary>
    /// Parses from the given position and leaves from just after the last value. Decimal places are
    /// read as a signed byte, so 0xFF becomes -1.
    /// </summary>
    internal static ECMPWriteRequest UserRequestFromBytes(byte[] b, ref int from)
    {
      T_PARAMETER_ADDRESSING_SCHEME addressingScheme = (T_PARAMETER_ADDRESSING_SCHEME)b[from];
      from++;

      byte noOfParameters = b[from];
      from++;

      List<ParameterIDAndValueAndDPs> myParameters = new List<ParameterIDAndValueAndDPs>(noOfParameters);

      for (int i = 0; i < noOfParameters; i++)
      {
        ParameterID parameterID = ParameterID.FromBytes(b, ref from, addressingScheme);

        // Read in the data type
        ParameterValue.T_PARAMETER_ACCESS_DATA dataType = (ParameterValue.T_PARAMETER_ACCESS_DATA)b[from];
        from++;

        sbyte DPs = unchecked((sbyte)b[from]);
        from++;

        ParameterValue value = ParameterValue.CreateValue(
            b, ref from, dataType);

        myParameters.Add(new ParameterIDAndValueAndDPs(parameterID, value, DPs));
      }

      return new ECMPWriteRequest()
      {
        Parameters = myParameters
      };
    }
    public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
    {
      return T_MESSAGE_ID.REQ_WRITE_MESSAGE_ID;
    }

    /// <summary>
    /// Lists menu.parameter.value for each parameter, each followed by a comma. Slot and decimal
    /// places are left out.
    /// </summary>
    public override string ToString()
    {
      string s = "WReq: ";
      int n = Request.Parameters.Count;

      for (int i = 0; i < n; i++)
      {
        s += Request.Parameters[i].ParameterID.Menu.ToString() + ".";
        s += Request.Parameters[i].ParameterID.Parameter.ToString() + ".";
        s += Request.Parameters[i].Value.ToString() + ",";
      }

      return s;
    }
  }
}
