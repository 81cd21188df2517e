/*
 * Wraps an ExtendedConfig struct, decoded from bytes by the base class or left default, and
 * exposes only its Signature value, read-only.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    public class ExtendedConfigWrapper : StructWrapper<ExtendedConfig>
    {
        internal ExtendedConfigWrapper()
        {
        }

        public ExtendedConfigWrapper(byte[] bytes) : base(bytes)
        {
        }

        public ulong Signature
        {
            get { return this.Content.Signature; }
        }
    }
}
