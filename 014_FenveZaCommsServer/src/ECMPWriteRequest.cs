/*
 * Holds the list of parameter writes that make up one write request and reports the addressing
 * scheme they share. The parameterless constructor leaves Parameters empty, and every other
 * constructor fills it with exactly one entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenveZa.CommsServer
{
  [ComVisible(false)]
  public class ECMPWriteRequest : ECMPUserRequest
  {

    #region Construction and Destruction

    public ECMPWriteRequest() : base()
    {
      Parameters = new List<ParameterIDAndValueAndDPs>();
    }

    /// <summary>
    /// Builds the ID from menu and parameter only. The overloads below that take a slot pass it
    /// into the ID as well.
    /// </summary>
    public ECMPWriteRequest(int menu, int parameter, ParameterValue value, int dpos) : this()
    {
      ParameterIDAndValueAndDPs newParam = new ParameterIDAndValueAndDPs(
          new ParameterID(menu, parameter), value, dpos);

      Parameters = new List<ParameterIDAndValueAndDPs>();
      Parameters.Add(newParam);
    }

    public ECMPWriteRequest(int menu, int parameter, int value, int dpos)
    {
      ParameterIDAndValueAndDPs newParam = new ParameterIDAndValueAndDPs(
          new ParameterID(menu, parameter), ParameterValue.CreateINT32Value(value), dpos);

      Parameters = new List<ParameterIDAndValueAndDPs>();
      Parameters.Add(newParam);
    }

    public ECMPWriteRequest(int slot, int menu, int parameter, ParameterValue value, int dpos)
    {
      ParameterIDAndValueAndDPs newParam = new ParameterIDAndValueAndDPs(
          new ParameterID(slot, menu, parameter), value, dpos);

      Parameters = new List<ParameterIDAndValueAndDPs>();
      Parameters.Add(newParam);
    }

    public ECMPWriteRequest(int slot, int menu, int parameter, int value, int dpos)
    {
      ParameterIDAndValueAndDPs newParam = new ParameterIDAndValueAndDPs(
          new ParameterID(slot, menu, parameter), ParameterValue.CreateINT32Value(value), dpos);

      Parameters = new List<ParameterIDAndValueAndDPs>();
      Parameters.Add(newParam);
    }

    public ECMPWriteRequest(ParameterID parameter, ParameterValue value, int dpos)
    {
      ParameterIDAndValueAndDPs newParam = new ParameterIDAndValueAndDPs(parameter, value, dpos);

      Parameters = new List<ParameterIDAndValueAndDPs>();
      Parameters.Add(newParam);
    }

    #endregion Construction and Destruction

    public List<ParameterIDAndValueAndDPs> Parameters
    { get; set; }

    /// <summary>
    /// Returns the scheme shared by all parameters, or SLOT_SPECIFIC for an empty list. It throws
    /// ApplicationException when schemes are mixed, and ECMPWriteMessageRequest.ToBytes reads it.
    /// </summary>
    public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme
    {
      get
      {
        T_PARAMETER_ADDRESSING_SCHEME? addressingScheme = null;

        foreach (ParameterIDAndValueAndDPs PandV in Parameters)
        {
          if (addressingScheme.HasValue)
          {
            if (addressingScheme.Value != PandV.ParameterID.AddressingScheme)
            {
              throw new ApplicationException("Mixed addressing schemes for parameter read");
            }
          }
          else
          {
            addressingScheme = PandV.ParameterID.AddressingScheme;
          }
        }

        return addressingScheme == null ? T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC : addressingScheme.Value;
      }
    }

    /// <summary>
    /// Makes the same check as AddressingScheme without throwing. An empty list counts as a single
    /// scheme.
    /// </summary>
    internal bool IsSingleAddressingScheme()
    {
      T_PARAMETER_ADDRESSING_SCHEME? addressingScheme = null;
      foreach (ParameterIDAndValueAndDPs PandV in Parameters)
      {
        if (addressingScheme.HasValue)
        {
          if (addressingScheme.Value != PandV.ParameterID.AddressingScheme)
          {
            return false;
          }
        }
        else
        {
          addressingScheme = PandV.ParameterID.AddressingScheme;
        }
      }

      return true;
    }
  }
}
