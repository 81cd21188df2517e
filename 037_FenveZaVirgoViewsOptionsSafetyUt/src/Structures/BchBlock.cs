/*
 * Pairs a LID block with the CRC header that follows it.
 */
namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Structures
{
    public struct BchBlock
    {
        public LidBlock LidField;
        public CrcHeader CrcField;
    }
}
