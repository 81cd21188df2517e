namespace FenveZa.ActivityShell.Commands
{
    /// <summary>
    /// Used to indicate the role of a <see cref="Command"/> in the context of the UI presentation of this Command The intention is that this this Command 
    /// can be used to help drive the UI, where the UI can use this information to indicate how a 
    /// <see cref="Command"/> in a group of <see cref="Command"/> should be presented.
    /// </summary>
    /// <seealso cref="Command"/>
    public enum CommandRole
    {
        /// <summary>
        /// Default case - when no role given. The Command is one of a group of Commands that fit in a single list, with no special designations of how it should be represented
        /// in the User Interface. Contrast with these other roles, where some Commands may have special ways of being represented, or not represented in the User Interface.
        /// </summary>
        Default,
        /// <summary>
        /// Indicates that this Command acts as one item in a list but also acts as a container of more Commands. The consequence of this is that s the Command should be executed
        /// when selected, the results of which should be visible in probably another position in the User Interface, but the act of selecting this item should also cause a collection
        /// of <see cref="SubCommands"/> to be visible that are connected to this Command..
        /// </summary>
        Container,
        /// <summary>
        /// A Command whose role is <see cref="SubCommand"/> is intended to be an item that appears in a list of <see cref="SubCommands"/>
        /// </summary>
        SubCommand,
        /// <summary>
        /// A Command whose role is <see cref="Separator"/> is intended to represent a separator that appears between items in a list of Command instances.
        /// </summary>
        Separator

    }
}
