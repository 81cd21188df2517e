using System;
using System.Runtime.CompilerServices;
using FenveZa.CommsServer;
using FenveZa.Connection;

namespace FenveZa.Scope
{
    /// <summary>
    /// Parameter Recorder Parameter
    /// </summary>
    public class RecorderParameter
    {
        /// <summary>
        /// Define if the paramter should be recorded or not.
        /// </summary>
        public bool Enabled { set; get; }
        /// <summary>
        /// The address of drive this is for
        /// </summary>
        public CommsAddress Address { set; get; }
        /// <summary>
        /// Display title
        /// </summary>
        public string Title { set; get; }
        /// <summary>
        /// The number of DPs to display.
        /// </summary>
        public int NumberOfDPs { set; get; }

        /// <summary>
        /// Parameter shall be interppreted as UNIPOLAR
        /// </summary>
        public bool UniPolar { set; get; }

        /// <summary>
        /// The definition of the Parameter
        /// </summary>
        public ParameterRecorderDefinition Parameter;
        /// <summary>
        /// The vertical offset of the output in the graph.
        /// </summary>
        public int Offset { set; get; }

        /// <summary>
        /// Override to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the display title, which the constructor sets to an empty string rather than
            // null.
            return Title;
        }

        /// <summary>
        /// Override on equals.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            //Check for null and compare types.
            if ((obj == null) || !(obj is RecorderParameter))
            {
                return false;
            }
            else
            {
                // The type check above guarantees this cast yields a non-null instance.
                RecorderParameter p = obj as RecorderParameter;
                // Two recorder parameters with a missing definition or address are never equal,
                // not even to themselves, so such entries cannot be found by list lookups.
                if ((Parameter == null) || (this.Address == null) || (p.Parameter == null) || (p.Address == null))
                {
                    return false;
                }
                else
                {
                    // Equality depends only on the parameter definition and drive address, so
                    // title, decimal places, offset and polarity do not make entries distinct.
                    return (Parameter.Equals(p.Parameter) && Address.Equals(p.Address));
                }
            }

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RecorderParameter()
        {
            // A new parameter starts disabled with no decimal places and zero offset, so it stays
            // off the graph until configured.
            Enabled = false;
            Title = "";
            NumberOfDPs = 0;
            Parameter = new ParameterRecorderDefinition();
            // Defaults to drive address 1 so that Equals never sees a null address on a freshly
            // constructed instance.
            Address = new FenveZa.Connection.CommsAddress(1);
            UniPolar = false;
            Offset = 0;

        }
    }
}
