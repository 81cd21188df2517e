/*
 * Wraps a BchBlock header for the native header calls and exposes the timestamp held in its CRC
 * field. The internal constructor gives the empty header that CreateBcHeaders fills.
 */
using BchBlock = FenveZa.Virgo.Views.Options.SafetyUtilities.Structures.BchBlock;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    public class BchWrapper : StructWrapper<BchBlock>
    {
        internal BchWrapper()
        {
            
        }

        public BchWrapper(byte[] bytes) : base(bytes)
        {
        }

        public ulong Timestamp
        {
            get { return Content.CrcField.Timestamp; }
        }
    }
}
