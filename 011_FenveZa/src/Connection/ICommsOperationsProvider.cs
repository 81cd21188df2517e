/*
 * Gives access to one source's general comms operations and its file operations.
 */
namespace FenveZa.Connection
{
    public interface ICommsOperationsProvider
    {
        ICommsOperations Operations { get; }

        ICommsFileOperations FileOperations { get; }
    }
}
