namespace FenveZa.Identification
{
    /// <summary>
    /// What identification found at a node.
    /// </summary>
    public class CommsNodeIdentification
    {
        public int ProductType { get; set; }

        public int DriveDerivative { get; set; }

        public TargetCommsProtocol CommsProtocol { get; set; }
    }
}
