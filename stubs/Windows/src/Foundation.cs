// Stand-in for Windows.Foundation (WinRT): the asynchronous operation and typed event handler
// shapes the callers use. GetAwaiter stands for the awaiter the .NET WinRT extensions supply.
namespace Windows.Foundation
{
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public interface IAsyncOperation<TResult>
    {
        TaskAwaiter<TResult> GetAwaiter();
    }

    internal sealed class CompletedOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly TResult _result;

        public CompletedOperation(TResult result)
        {
            _result = result;
        }

        public TaskAwaiter<TResult> GetAwaiter() => Task.FromResult(_result).GetAwaiter();
    }
}
