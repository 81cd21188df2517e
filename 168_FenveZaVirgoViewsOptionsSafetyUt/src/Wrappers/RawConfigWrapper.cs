/*
 * Wraps a RawConfig struct, decoded from bytes by the base class or left default, and exposes its
 * RawBytes read-only.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    public class RawConfigWrapper : StructWrapper<RawConfig>
    {
        internal RawConfigWrapper()
        {
        }

        public RawConfigWrapper(byte[] bytes) : base(bytes)
        {
        }

        public byte[] RawBytes
        {
            get { return this.Content.RawBytes; }
        }
    }
}
