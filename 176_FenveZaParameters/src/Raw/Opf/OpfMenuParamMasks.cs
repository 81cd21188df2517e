using FenveZa.Common.Utils;

namespace FenveZa.Parameters.Raw.Opf
{
    using System;

    /// <summary>
    /// Describes a request for multiple parameters from the specified menu.
    /// </summary>
    internal class OpfMenuParamMasks
    {
        /// <summary>
        /// The 32 bit masks indicating which parameters are requested.
        /// </summary>
        /// <remarks>
        /// <para>This array contains multiple uints where each bit within the uint represents a parameter Pm.0 - Pm.m-1.</para>
        /// <para>0x00000001 indicates requesting only parameter 0</para>
        /// <para>0xFFFFFFFF indiciates requesting parameters 0 - 31</para>
        /// <para>0x00000003 indicates requesting only parameters 0 &amp; 1 etc.</para>
        /// <para>The mask array length is fixed at 8 (i.e. containing up to 256 bits).</para>
        /// </remarks>
        private readonly uint[] _masks = {
            0u, 0u, 0u, 0u,
            0u, 0u, 0u, 0u
        };

        /// <summary>
        /// The requested menu number.
        /// </summary>
        public int Menu, HighestParNumber;

        /// <summary>
        /// Starts with no parameters requested and HighestParNumber 0.
        /// </summary>
        public OpfMenuParamMasks(int menu)
        {
            this.Menu = menu;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance requests all
        /// parameters from the associated menu.
        /// Setting to false requests NO parameters.
        /// </summary>
        /// <value>
        /// <c>true</c> if [all parameters]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// For performance sending individual parameter numbers that we know to 1) exist and 2) can be written,
        /// is better than sending a vast bitmask which asks certain ones to not be sent back.
        /// However, sending the entire menu at once is also sometimes useful.
        /// </remarks>
        public bool AllParameters
        {
            // 255 is reserved to mean the whole menu. SetPar only accepts up to 254, so setting
            // bits can never turn this on.
            get { return this.HighestParNumber == 255; }
            set
            {
                // Setting false resets the highest number to 0 and clears every bit in _masks,
                // so no parameter is sent.
                if (!value)
                {
                    Array.Clear(this._masks, 0, this._masks.Length);
                }

                this.HighestParNumber = value ? 255 : 0;
            }
        }

        /// <summary>
        /// Sets a single parameter to request.
        /// </summary>
        /// <param name="p">Target parameter.</param>
        public void SetPar(int p)
        {
            if (p < 0 || p > 254)
            {
                throw new ArgumentOutOfRangeException(nameof(p));
            }

            if (p > this.HighestParNumber)
            {
                this.HighestParNumber = p;
            }

            // Parameter 37 lands in word 1, bit 5, because 37 / 32 = 1 and 37 % 32 = 5.
            int mask = p / 32;
            int bit = p % 32;

            this._masks[mask] |= (1u << bit);
        }

        /// <summary>
        /// Gets the data to send to the drive to describe this request.
        /// </summary>
        public byte[] GetData()
        {
            // A whole-menu request is just two bytes, the menu and 255, with no masks.
            if (this.AllParameters)
            {
                return new byte[] {
                    (byte)this.Menu, 255
                };
            }

            // Only the words up to the highest requested parameter are sent. A highest number of
            // 40 gives 2 words and 2 + 8 = 10 bytes.
            int numMasks = (this.HighestParNumber / 32) + 1;
            byte[] ret = new byte[2 + numMasks * 4];

            ret[0] = (byte)this.Menu;
            // The drive uses this byte to know how many mask words follow, so it must match
            // numMasks.
            ret[1] = (byte)this.HighestParNumber;

            int pos = 2;
            for (int i = 0; i < numMasks; i++)
            {
                // Mask words are big-endian, unlike the little-endian values written by
                // BinaryWriter elsewhere.
                ByteManipulators.ToBigEndianBytesUINT32(ret, ref pos, this._masks[i]);
            }

            return ret;
        }
    }
}
