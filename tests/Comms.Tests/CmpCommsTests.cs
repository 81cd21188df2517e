using System;
using System.Threading;
using System.Windows.Forms;
using FenveZa.Comms.CMPInterop;
using Xunit;

namespace Comms.Tests
{
    /// <summary>
    /// 004's CMP requests against the drive stand-in, through the comms server stand-in's CMP
    /// interface. CMPComms runs them on a WPF HwndSource window, which Mono lacks; here a WinForms
    /// window takes the server's WM_COMMS and hands it on as CMPComms.WndProc does.
    /// </summary>
    [Collection("Drive")]
    public class CmpCommsTests
    {
        private const int WM_COMMS = 0x8001;
        private readonly DriveFixture _drive;

        public CmpCommsTests(DriveFixture drive)
        {
            _drive = drive;
        }

        private sealed class CommsWindow : Control
        {
            public CommsState State;

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_COMMS && State.ActiveRequest != null)
                {
                    // A WParam of 1 marks a timeout and completes the active request with a
                    // TimeoutResponse. Any other value is a response code, handed to the request
                    // together with LParam. Handled messages return without reaching base.WndProc.
                    if (m.WParam == new IntPtr(1))
                        State.Complete(State.ActiveRequest, new TimeoutResponse(State.ActiveRequest));
                    else
                        State.ActiveRequest.HandleResponse(State, m.WParam.ToInt32(), m.LParam.ToInt32());
                    return;
                }
                base.WndProc(ref m);
            }
        }

        [Fact]
        public void WriteThenRead_GoesToTheDrive()
        {
            CommsResponse last = null;
            var done = new AutoResetEvent(false);
            var window = new CommsWindow();
            var state = new CommsState((request, response) => { last = response; done.Set(); });
            var ready = new ManualResetEventSlim();
            // Reading window.Handle on the new thread creates the window there, so its messages
            // reach the loop that Application.Run starts on that thread.
            var thread = new Thread(() => { state.CommsWindowHandle = window.Handle; ready.Set(); Application.Run(); }) { IsBackground = true };
            window.State = state;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(ready.Wait(30000));

            // run sets the active request, starts it on the window thread with BeginInvoke, and
            // waits up to five seconds for the callback; the AutoResetEvent rearms itself for the
            // next call.
            Func<CommsRequest, CommsResponse> run = request =>
            {
                state.ActiveRequest = request;
                window.BeginInvoke(new Action(() => request.Run(state)));
                Assert.True(done.WaitOne(5000));
                return last;
            };
            string address = _drive.Address.ToString();
            // Parameter 4 is reset to 0 first, so a later read of 5678 can only come from this
            // test's write.
            _drive.Drive.Set(DriveFixture.Menu, 4, 0);
            Assert.Null(run(new StartCommsRequest(new CommsSettings { Protocol = Protocol.CTMODTCP })));

            Assert.Equal(StatusCodes.KN_ST_ACK, run(new WriteRequest(address, DriveFixture.Menu, 4, 5678, 0)).Status);
            var read = (ReadResponse)run(new ReadRequest(address, DriveFixture.Menu, 4));
            Assert.Equal(StatusCodes.KN_ST_ACK, read.Status);
            Assert.Equal(5678, read.Value);

            Assert.Equal(StatusCodes.KN_ST_UNAVAILABLE, run(new ReadRequest(address, 99, 99)).Status);
            // ExitThread is invoked on the window's thread so that it ends that thread's message
            // loop.
            window.BeginInvoke(new Action(Application.ExitThread));
        }
    }
}
