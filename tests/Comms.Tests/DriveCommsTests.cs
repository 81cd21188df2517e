using System.Threading;
using FenveZa.CommsServer;
using Xunit;

namespace Comms.Tests
{
    /// <summary>014's own comms users against the drive stand-in, through the comms server stand-in.</summary>
    [Collection("Drive")]
    public class DriveCommsTests
    {
        private readonly DriveFixture _drive;

        public DriveCommsTests(DriveFixture drive)
        {
            _drive = drive;
        }

        /// <summary>
        /// Go must return OK before any request is sent; otherwise the test stops here.
        /// </summary>
        private BlockingCommsUser Connect()
        {
            var user = new BlockingCommsUser();
            Assert.Equal(T_STATUS.OK, user.Go(Protocol.EthernetProtocol()));
            return user;
        }

        [Fact]
        public void Identify_GetsTheDriveSerialNumber()
        {
            using (var user = Connect())
            {
                Assert.Equal(T_RESPONSE_STATUS.OK, user.Identify(_drive.Address, new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER), out ECMPIdentifyResponse response));
                Assert.Equal(T_IDENTIFY_CATEGORY.DRIVE, response.Category);
                Assert.Equal(_drive.Drive.SerialNumber, response.AttributeData);
            }
        }

        [Fact]
        public void Read_GetsTheValueTheDriveHolds()
        {
            using (var user = Connect())
            {
                Assert.Equal(T_RESPONSE_STATUS.OK, user.Read(_drive.Address, DriveFixture.Menu, DriveFixture.Parameter, out ECMPReadResponse response));
                Assert.Equal(T_PARAMETER_ACCESS_STATUS.OK, response.OverallStatus);
                Assert.Equal(DriveFixture.Value, response.ParameterValues[0].Value.INTData);
            }
        }

        [Fact]
        public void Write_ThenReadBack()
        {
            using (var user = Connect())
            {
                // -321 checks that a negative value survives both the write and the read back.
                Assert.Equal(T_RESPONSE_STATUS.OK, user.Write(_drive.Address, DriveFixture.Menu, DriveFixture.WritableParameter, -321, 0, out ECMPWriteResponse written));
                Assert.Equal(T_PARAMETER_ACCESS_STATUS.OK, written.OverallStatus);
                user.Read(_drive.Address, DriveFixture.Menu, DriveFixture.WritableParameter, out ECMPReadResponse read);
                Assert.Equal(-321, read.ParameterValues[0].Value.INTData);
            }
        }

        [Fact]
        public void Read_OfAMissingParameter_GetsDoesNotExist()
        {
            using (var user = Connect())
            {
                // The request succeeds at the response level; the failure is carried only in the
                // per-parameter status and OK flag.
                Assert.Equal(T_RESPONSE_STATUS.OK, user.Read(_drive.Address, 99, 99, out ECMPReadResponse response));
                Assert.Equal(T_PARAMETER_ACCESS_STATUS.FAIL_DOES_NOT_EXIST, response.OverallStatus);
                Assert.False(response.ParameterValues[0].OK);
            }
        }

        [Fact]
        public void DataLoop_DeliversAChangedValue()
        {
            const int parameter = 3;
            // The parameter starts at 10 so the loop's first report can be told apart from the
            // later change to 20.
            _drive.Drive.Set(DriveFixture.Menu, parameter, 10);
            int latest = int.MinValue;
            var changed = new ManualResetEventSlim();
            using (var loop = new DataLoopUser())
            {
                // The handler is attached before Go so no report is missed. It ignores failed
                // reads and other parameters, and sets the event only on 20.
                loop.ParameterWithAddressUpdated += (user, address, ok, value, tag) =>
                {
                    if (ok && value.ParameterID.Menu == DriveFixture.Menu && value.ParameterID.Parameter == parameter)
                    {
                        latest = value.Value.INTData;
                        if (latest == 20)
                        {
                            changed.Set();
                        }
                    }
                };
                Assert.Equal(T_STATUS.OK, loop.Go(Protocol.EthernetProtocol()));
                Assert.True(loop.AddParameter(_drive.Address, DriveFixture.Menu, parameter, null));
                // SpinUntil gives up after ten seconds without failing, so the next assertion
                // checks that 10 was actually seen.
                SpinWait.SpinUntil(() => latest == 10, 10000);
                Assert.Equal(10, latest);

                // A change made on the drive side must reach the handler through the loop with no
                // further request.
                _drive.Drive.Set(DriveFixture.Menu, parameter, 20);
                Assert.True(changed.Wait(10000));
            }
        }
    }
}
