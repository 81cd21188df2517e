namespace FenveZa.Connection
{
    /// <summary>
    /// Device operations over a connection. Members are added as the parts calling them come in.
    /// </summary>
    public interface ICommsOperations
    {
        /// <summary>
        /// Performs a general reset of a cpu/slot; true when the device accepted it.
        /// </summary>
        bool Reset(ResetType operation);

        bool GetMenuCustomisationInfo(int[] menus, out MenuCustomisationData[] customisationData);
    }
}
