using FenveZa.Common.Utils;

namespace FenveZa.Parameters.Raw.Opf
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Describes a parameter request to send to a drive.
    /// </summary>
    public class OpfParameterRequest
    {
        /// <summary>
        /// Sent as the first byte of every request.
        /// </summary>
        private const int RequestSchemaVersion = 1;

        public int StartMenuNumber { get; set; }

        /// <summary>
        /// Never assigned here, so the slot byte is always 0.
        /// </summary>
        private int StartSlotNumber { get; set; }

        /// <summary>
        /// Map associating a slot number to a dictionary of parameter masks (indexed by menu number).
        /// </summary>
        private SortedDictionary<int, List<OpfMenuParamMasks>> _pars = new SortedDictionary<int, List<OpfMenuParamMasks>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OpfParameterRequest"/> class.
        /// </summary>
        public OpfParameterRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpfParameterRequest"/> class.
        /// </summary>
        /// <param name="pars">Parameters to request.</param>
        public OpfParameterRequest(IEnumerable<IParameter> pars)
        {
            foreach (IParameter par in pars)
            {
                this.AddParameter(par.MenuNumber, par.Number);
            }
        }

        /// <summary>
        /// Requests the entire specified menu.
        /// </summary>
        /// <param name="m">The menu.</param>
        public void AddFullMenu(int m)
        {
            // Slot 0 is always used. GetData rejects any other slot.
            this.GetOrAddMenuMasks(0, m).AllParameters = true;
        }

        /// <summary>
        /// Adds the parameter request.
        /// </summary>
        /// <param name="m">The menu.</param>
        /// <param name="p">The parameter.</param>
        public void AddParameter(int m, int p)
        {
            this.GetOrAddMenuMasks(0, m).SetPar(p);
        }

        /// <summary>
        /// Get the data to send to the drive to describe this request.
        /// </summary>
        public byte[] GetData()
        {
            List<byte> ret = new List<byte>();

            // Start with schema mask. In future, can allow various optional flags to change the schema.
            ret.Add(OpfParameterRequest.RequestSchemaVersion);

            // Specify the start slot.
            ret.Add((byte)this.StartSlotNumber);

            // Specify the menu + param number to start the block of masks following.
            ret.Add((byte)this.StartMenuNumber);

            // Number of slots we're configuring. 0 at the moment because it's not implemented.
            if (this._pars.Count == 0)
            {
                // An empty request still sends a 0 count byte.
                ret.Add(0);
            }
            else
            {
                // Bit of duplication but we can maintain the order of slots this way.
                foreach (KeyValuePair<int, List<OpfMenuParamMasks>> kvp in this._pars)
                {
                    if (kvp.Key != 0)
                    {
                        throw new NotImplementedException("Request for option module parameters not yet implemented.");
                    }

                    // Number of menu masks for this slot. Only 8 bytes max to define a param now so limit to 255.
                    ret.Add((byte)kvp.Value.Count);

                    // Maintain same order as the drive sent the data in, though this shouldn't be important.
                    foreach (OpfMenuParamMasks masks in kvp.Value.OrderBy(m => m.Menu))
                    {
                        ret.AddRange(masks.GetData());
                    }
                }
            }

            // The whole request, header included, must fit in 255 bytes. This is checked only
            // after building it.
            if (ret.Count > 255)
            {
                throw new OverflowException("Request has too many parameters. Max overall data size must be <= 255 bytes.");
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Gets or adds an <see cref="OpfMenuParamMasks"/> for the specified parameter menu within
        /// this request.
        /// </summary>
        /// <param name="s">The slot.</param>
        /// <param name="m">The menu.</param>
        /// <returns>The menu parameter masks. Never null.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// s
        /// or
        /// m
        /// </exception>
        private OpfMenuParamMasks GetOrAddMenuMasks(int s, int m)
        {
            if (s < 0 || s > 254)
            {
                throw new ArgumentOutOfRangeException(nameof(s));
            }

            if (m < 0 || m > 254)
            {
                throw new ArgumentOutOfRangeException(nameof(m));
            }

            // Menus are looked up by number in each slot list, so adding the same menu twice
            // merges into one mask set.
            if (!this._pars.ContainsKey(s))
            {
                this._pars.Add(s, new List<OpfMenuParamMasks>());
            }

            OpfMenuParamMasks mask = this._pars[s].FirstOrDefault(mnu => mnu.Menu == m);

            if (mask == null)
            {
                mask = new OpfMenuParamMasks(m);
                this._pars[s].Add(mask);
            }

            return mask;
        }
    }
}
