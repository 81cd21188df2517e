
namespace FenveZa.CommsServer
{
    /// <summary>
    /// This class contains a definition of the parameter for the recorder to record.
    /// </summary>
    public class Scope01ChannelDefinition
    {

#region Constants

#endregion

#region Enumerations

        /// <summary>
        /// The order matters because the byte read in the channel header is cast straight to this
        /// enum.
        /// </summary>
        public enum T_DATA_SIZE
        {
            DISABLED,
            BIT_1,
            SIGNED_8_BIT,
            SIGNED_16_BIT,
            SIGNED_32_BIT,
            SIGNED_32_BIT_COMPOSITE,
            // Names the scope (039) uses.
            NOT_ALLOCATED = DISABLED,
            BYTE = SIGNED_8_BIT,
            WORD = SIGNED_16_BIT,
        }

#endregion

#region Properties
        public int Slot { get; set; }

        public int Menu { get; set; }

        public int Param { get; set; }

        public T_DATA_SIZE RequiredDataSize { get; set; }

        /// <summary>
        /// A Maximum of 0 is the default for a channel that has no maximum set.
        /// </summary>
        public int Maximum { get; set; }
#endregion

#region Constructors

        /// <summary>
        /// Create a new instance of the Scope01ChannelDefinition class.
        /// </summary>
        public Scope01ChannelDefinition()
        {
            Slot = 0;
            Menu = 0;
            Param = 0;
            RequiredDataSize = T_DATA_SIZE.DISABLED;
            Maximum = 0;
        }

#endregion
    }
}
