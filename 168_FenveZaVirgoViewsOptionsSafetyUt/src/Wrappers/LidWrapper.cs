/*
 * Wraps a LidBlock struct and exposes its block id, three SecurityId values and timestamp as
 * read-write properties that go straight to the wrapped Content field.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    public class LidWrapper : StructWrapper<LidBlock>
    {
        internal LidWrapper()
        {
        }

        public LidWrapper(byte[] bytes) : base(bytes)
        {
        }

        public uint BlockId
        {
            get
            {
                return this.Content.BlockId;
            }
            set
            {
                // Writing a member in place works because Content is a field; through a property,
                // the assignment would hit a copy and not compile.
                this.Content.BlockId = value;
            }
        }

        public SecurityId LoginId
        {
            get
            {
                return this.Content.LoginId;
            }
            set
            {
                this.Content.LoginId = value;
            }
        }

        public SecurityId ModuleId
        {
            get
            {
                return this.Content.ModuleId;
            }
            set
            {
                this.Content.ModuleId = value;
            }
        }

        public SecurityId SessionId
        {
            get
            {
                return this.Content.SessionId;
            }
            set
            {
                this.Content.SessionId = value;
            }
        }

        public ulong Timestamp
        {
            get
            {
                return this.Content.Timestamp;
            }
            set
            {
                this.Content.Timestamp = value;
            }
        }

        public LidWrapper Clone()
        {
            // The struct is copied by value, so the clone's fields change independently, but a
            // SecurityId copied along still points at the same byte array.
            return new LidWrapper() {Content = this.Content};
        }
    }
}
