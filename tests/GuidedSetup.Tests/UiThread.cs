using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Xunit;

// The program's UI thread, on which the guided setups run: a dispatcher runs it, and its synchronisation context posts
// to the dispatcher (Mono's WindowsBase gives none), as 079's online manager needs: it runs a drive's online
// validation as a progress task continued on that context, and activates the drive through the dispatcher.
internal static class UiThread
{
    internal static void Run(Func<Task> test)
    {
        Exception failed = new InvalidOperationException("The test did not run to its end");
        var thread = new Thread(() =>
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            SynchronizationContext.SetSynchronizationContext(new DispatcherContext(dispatcher));
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
            {
                try { await test(); failed = null; }
                catch (Exception e) { failed = e; }
                finally { frame.Continue = false; }
            }));
            Dispatcher.PushFrame(frame);
        });
        thread.Start();
        thread.Join();
        if (failed != null) ExceptionDispatchInfo.Capture(failed).Throw();
    }

    /// <summary>Lets the dispatcher work (the online manager's steps) until the condition holds, for up to a minute.</summary>
    internal static async Task Until(Func<bool> condition)
    {
        var time = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(time.Elapsed < TimeSpan.FromMinutes(1), "timed out");
            await Task.Delay(20);
        }
    }

    private sealed class DispatcherContext : SynchronizationContext
    {
        private readonly Dispatcher _dispatcher;

        internal DispatcherContext(Dispatcher dispatcher) => _dispatcher = dispatcher;

        public override void Post(SendOrPostCallback d, object state) => _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => d(state)));

        public override SynchronizationContext CreateCopy() => this;
    }
}
