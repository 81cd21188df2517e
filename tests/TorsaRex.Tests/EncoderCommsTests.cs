using System;
using System.Threading;
using Comms.Tests;
using DriveSimulator;
using FenveZa.TorsaRex.EncoderCommsTool;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The encoder tool's user comms through the drive stand-in: a test encoder behind the drive's P2 interface
    /// parameters answers the EnDat read requests the drive hands on, from the nameplate it holds.
    /// </summary>
    [Collection("Drive")]
    public class EncoderCommsTests
    {
        private const int P2 = 220;
        private readonly DriveFixture _drive;

        public EncoderCommsTests(DriveFixture drive)
        {
            _drive = drive;
            for (int parameter = P2; parameter < P2 + 16; parameter++)
                drive.Drive.Set(DriveInteraction.Menu, parameter, 0);
            drive.Drive.Set(DriveInteraction.Menu, P2, 2);     // EnDat 2.2
            drive.Drive.Set(DriveInteraction.Menu, P2 + 1, 1); // initialised
        }

        /// <summary>Answers each exchange the drive starts with the word of its memory at the request's address.</summary>
        private sealed class TestEncoder : IDisposable
        {
            private readonly Drive _drive;
            private readonly byte[] _memory;
            private volatile bool _stop;
            private readonly Thread _thread;

            public TestEncoder(Drive drive, byte[] memory)
            {
                _drive = drive;
                _memory = memory;
                _thread = new Thread(Answer) { IsBackground = true };
                _thread.Start();
            }

            private void Answer()
            {
                while (!_stop)
                {
                    if (_drive.TryGet(DriveInteraction.Menu, P2 + 4, out int count) && count != 0)
                    {
                        _drive.TryGet(DriveInteraction.Menu, P2 + 8, out int request);
                        int address = (request >> 8) & 0xFF;
                        _drive.Set(DriveInteraction.Menu, P2 + 8, address | (_memory[2 * address] << 8) | (_memory[(2 * address) + 1] << 16));
                        _drive.Set(DriveInteraction.Menu, P2 + 5, 3);
                        _drive.Set(DriveInteraction.Menu, P2 + 4, 0);
                    }
                    Thread.Sleep(1);
                }
            }

            public void Dispose()
            {
                _stop = true;
                _thread.Join();
            }
        }

        [Fact]
        public void Nameplate_IsReadFromTheEncoderOnTheSelectedFeedbackInterface()
        {
            var nameplate = new Nameplate();
            var written = new[,] { { 5, 7, 1500 }, { 3, 25, -42 } };
            var memory = new byte[128];
            nameplate.ConvertNameplateParametersToByteArray(written, out int size).CopyTo(memory, 0);
            var comms = _drive.Access();
            comms.ConnectToDrive();
            try
            {
                var drive = new DriveInteraction();
                Assert.True(drive.GetFeedbackDeviceInitialisationState(comms, FeedbackInterfaces.DriveP2, out bool initialised));
                Assert.True(initialised);
                Assert.Equal(DeviceTypes.EnDat, drive.GetDeviceTypeOnSelectedFeedbackInterface(comms, FeedbackInterfaces.DriveP2));
                Assert.True(drive.EnableEncoderUserComms(comms, FeedbackInterfaces.DriveP2, true));

                var read = new byte[memory.Length];
                int[,] parameters = null;
                var status = Nameplate.Status.Incomplete;
                using (new TestEncoder(_drive.Drive, memory))
                {
                    for (int word = 0; status == Nameplate.Status.Incomplete; word++)
                    {
                        byte[] request = { 0x23, (byte)word, 0, 0 };
                        Assert.True(drive.TransferData(comms, FeedbackInterfaces.DriveP2, ref request, request.Length, out byte[] answer, out int length));
                        Assert.Equal(new[] { 3, 0, word }, new int[] { length, answer[length], answer[0] });
                        read[2 * word] = answer[1];
                        read[(2 * word) + 1] = answer[2];
                        status = nameplate.ConvertNamePlateByteArrayToParameters(read, null, (2 * word) + 2, false, out parameters, out _);
                    }
                }
                Assert.Equal(Nameplate.Status.Complete, status);
                Assert.Equal(written, parameters);
                Assert.True(_drive.Drive.TryGet(DriveInteraction.Menu, P2 + 2, out int enabled) && enabled == 1);

                // A corrupted byte fails the checksum; an encoder that never answers fails the exchange.
                read[14]++;
                Assert.Equal(Nameplate.Status.Failed, nameplate.ConvertNamePlateByteArrayToParameters(read, null, size, false, out _, out string error));
                Assert.Equal("checksum error", error);
                DriveInteraction.TransferTimeout = TimeSpan.FromMilliseconds(200);
                byte[] unanswered = { 0x23, 0, 0, 0 };
                Assert.False(drive.TransferData(comms, FeedbackInterfaces.DriveP2, ref unanswered, unanswered.Length, out _, out _));
            }
            finally
            {
                DriveInteraction.TransferTimeout = TimeSpan.FromSeconds(2);
                comms.DisconnectFromDrive();
            }
        }
    }
}
