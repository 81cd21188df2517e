namespace FenveZa.Connection
{
    /// <summary>
    /// File operations over a connection. Members are added as the parts calling them come in.
    /// </summary>
    public interface ICommsFileOperations
    {
    }
}
