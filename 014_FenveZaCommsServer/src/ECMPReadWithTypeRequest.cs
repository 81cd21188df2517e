using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Describes a list of ESP parameters to read from a slave
    /// </summary>
    public class ECMPReadWithTypeRequest : ECMPUserRequest
    {

        /// <summary>
        /// The list of parameters to read
        ///  - they must all use the same addressing scheme
        ///  (can't mix and match slot specific and standard addressing)
        /// </summary>
        public List<ParameterID> Parameters { get; set; }

        /// <summary>
        /// The addressing scheme used by the read - throws an
        /// exception if the parameters in the collection don't all
        /// use the same addressing scheme
        /// </summary>
        public T_PARAMETER_ADDRESSING_SCHEME AddressingScheme
        {
            // Takes the scheme of the first parameter, so for a valid list, order doesn't matter.
            get
            {
                T_PARAMETER_ADDRESSING_SCHEME? ret = null;

                // Gets the first   addressing scheme and throws
                // and exception if any other addressing schemes are present
                foreach (ParameterID p in Parameters)
                {
                    if (ret == null)
                    {
                        ret = p.AddressingScheme;
                    }
                    else if (ret.Value != p.AddressingScheme)
                    {
                        // Throws rather than choosing a scheme, because one header byte can't
                        // describe mixed addressing.
                        throw (new System.ApplicationException("Mixed addressing schemes for parameter read"));
                    }
                }

                // An empty list reports SLOT_SPECIFIC, so the header still gets a defined scheme
                // byte.
                return ret ?? T_PARAMETER_ADDRESSING_SCHEME.SLOT_SPECIFIC;
            }
        }


        public ECMPReadWithTypeRequest()
        {
            Parameters = new List<ParameterID>();
        }

        public ECMPReadWithTypeRequest(int slot, int menu, int parameter)
        {
            Parameters = new List<ParameterID>();
            Parameters.Add(new ParameterID(slot, menu, parameter));
        }

        public ECMPReadWithTypeRequest(int menu, int parameter)
        {
            Parameters = new List<ParameterID>();
            Parameters.Add(new ParameterID(menu, parameter));
        }

        public ECMPReadWithTypeRequest(List<ParameterID> parameters)
        {
            // Keeps the caller's list instance rather than a copy, so later changes to that list
            // change this request.
            Parameters = parameters;
        }

        public ECMPReadWithTypeRequest(ParameterID parameter)
        {
            Parameters = new List<ParameterID>() { parameter };
        }

        public void AddParameter(int menu, int parameter)
        {
            Parameters.Add(new ParameterID(menu, parameter));
        }

        public void AddParameter(int slot, int menu, int parameter)
        {
            Parameters.Add(new ParameterID(slot, menu, parameter));
        }

        public override string ToString()
        {
            string s = "";
            foreach (ParameterID p in Parameters)
            {
                s += p.Menu.ToString() + "." + p.Parameter.ToString() + ",";
            }

            return s;
        }

        /// <summary>
        /// Returns true only if all the parameters in the list are using the
        /// same addressing scheme
        /// </summary>
        internal bool IsSingleAddressingScheme()
        {
            // Uses the same rule as AddressingScheme but returns false instead of throwing; an
            // empty list returns true.
            T_PARAMETER_ADDRESSING_SCHEME? ret = null;

            foreach (ParameterID p in Parameters)
            {
                if (ret == null)
                {
                    ret = p.AddressingScheme;
                }
                else if (ret.Value != p.AddressingScheme)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
