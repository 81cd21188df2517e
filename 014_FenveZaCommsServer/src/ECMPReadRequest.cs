/*
 * Holds the parameter IDs for a multi-parameter read, built through the constructors or
 * AddParameter in either menu-and-parameter or slot-menu-parameter form. Two members check that
 * every ID uses the same addressing scheme. IsSingleAddressingScheme reports this as a bool.
 * AddressingScheme returns the shared scheme and throws when the IDs disagree.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// An ECMP read which takes a list of parameters, reads them and returns a list of read parameter values.  In the response, each requested parameter has its value and a status/
    /// </summary>
    public class ECMPReadRequest : ECMPUserRequest
    {
        public List<ParameterID> Parameters { get; set; }

        public ECMPReadRequest()
        {
            Parameters = new List<ParameterID>();
        }

        public ECMPReadRequest(List<ParameterID> parameters)
        {
            // The caller's list is kept as given, so later changes to it show up in this request.
            // A null list makes AddParameter and both scheme checks throw.
            Parameters = parameters;
        }

        public ECMPReadRequest(int menu, int parameter)
        {
            Parameters = new List<ParameterID> { new ParameterID(menu, parameter) };
        }

        public ECMPReadRequest(int slot, int menu, int parameter)
        {
            Parameters = new List<ParameterID> { new ParameterID(slot, menu, parameter) };
        }

        public void AddParameter(int menu, int parameter)
        {
            // Appends to the end, so parameters are read in the order they were added.
            Parameters.Add(new ParameterID(menu, parameter));
        }

        public void AddParameter(int slot, int menu, int parameter)
        {
            Parameters.Add(new ParameterID(slot, menu, parameter));
        }

        /// <summary>
        /// Checks if all the ParameterIDs have the same addressing scheme.
        /// </summary>
        internal bool IsSingleAddressingScheme()
        {
            // An empty list never sets a scheme and so counts as a single scheme, returning true.
            T_PARAMETER_ADDRESSING_SCHEME? currentScheme = null;

            foreach (ParameterID id in Parameters)
            {
                if (currentScheme != null)
                {
                    // An addressing scheme has been see, need to make sure this is the same.
                    if (currentScheme != id.AddressingScheme)
                    {
                        return false;
                    }
                }
                else
                {
                    // Haven't seen an addressing scheme yet.
                    currentScheme = id.AddressingScheme;
                }
            }
            return true;
        }

        public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme
        {
            get
            {
                T_PARAMETER_ADDRESSING_SCHEME? currentScheme = null;

                foreach (ParameterID id in Parameters)
                {
                    if (currentScheme.HasValue)
                    {
                        // An addressing scheme has been see, need to make sure this is the same.
                        if (currentScheme != id.AddressingScheme)
                        {
                            throw new ApplicationException("Mixed addressing schemes for parameter read");
                        }
                    }
                    else
                    {
                        // Haven't seen an addressing scheme yet.
                        currentScheme = id.AddressingScheme;
                    }
                }
                // With no parameters this falls back to SLOT_SPECIFIC. A list whose IDs report two
                // different schemes throws above instead of choosing between them.
                return currentScheme ?? T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC;
            }
        }
    }
}
