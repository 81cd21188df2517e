namespace FenveZa.CommsServer
{
    /// <summary>
    /// Represents a node that supports CANopen
    /// </summary>
    public interface ICANopenNode : INode
    {
        /// <summary>
        /// Profile id used by this node.
        /// </summary>
        int ProfileId { get; }
    }
}
