/*
 * Checks that BlockingComms, opened over the Ethernet protocol on the DriveFixture address, reads
 * a parameter first through Read and then through the CMP calls, and that CMP list writes and
 * reads handle eleven parameters in one call. Each test opens its own BlockingComms in a using
 * block and puts its CMP calls between CMPOnline and CmpOffline. The Drive collection gives every
 * class in it the same DriveFixture, and xUnit does not run tests of one collection in parallel.
 */
using FenveZa.CommsServer;
using FenveZa.Setup.Services.Communications.ECMP;
using Xunit;

namespace Comms.Tests
{
    /// <summary>Setup's BlockingComms (123) against the drive stand-in, over eCMP and over CMP.</summary>
    [Collection("Drive")]
    public class SetupCommsTests
    {
        private readonly DriveFixture _drive;

        public SetupCommsTests(DriveFixture drive)
        {
            _drive = drive;
        }

        [Fact]
        public void BlockingComms_ReadsOverEcmpAndCmp()
        {
            using (var comms = new BlockingComms(Protocol.EthernetProtocol(), _drive.Address, 0))
            {
                // Read returns a status and fills the response; the value checked is the INTData
                // of the first entry in ParameterValues.
                Assert.Equal(T_RESPONSE_STATUS.RESPONSE_OK, comms.Read(DriveFixture.Menu, DriveFixture.Parameter, out ECMPReadResponse response));
                Assert.Equal(DriveFixture.Value, response.ParameterValues[0].Value.INTData);

                // CMP calls are made only after CMPOnline, and CmpOffline is the last call before
                // the using block disposes the connection.
                comms.CMPOnline();
                Assert.Equal(DriveFixture.Value, comms.CmpParameterValue(DriveFixture.Menu, DriveFixture.Parameter));
                // CmpStatusCode holds the status of the last CMP exchange, here the
                // CmpParameterValue read just above.
                Assert.Equal(FenteVio.enmKnStatusCodes.KN_ST_ACK, comms.CmpStatusCode);
                comms.CmpOffline();
            }
        }

        [Fact]
        public void BlockingComms_CmpListsOfMoreThanTenParameters()
        {
            // Eleven entries, one more than the ten in the test name, so the list has to go past
            // ten.
            int[] menus = new int[11], parameters = new int[11], values = new int[11];
            for (int i = 0; i < 11; i++)
            {
                // All entries sit on the menu after DriveFixture.Menu, with parameters 1 to 11 and
                // values 100 to 110; for example i = 10 gives parameter 11 and value 110.
                menus[i] = DriveFixture.Menu + 1;
                parameters[i] = i + 1;
                values[i] = 100 + i;
                // Each parameter is first set to 0 on the drive, so reading back 100 to 110 shows
                // that the write took effect.
                _drive.Drive.Set(menus[i], parameters[i], 0);
            }

            using (var comms = new BlockingComms(Protocol.EthernetProtocol(), _drive.Address, 0))
            {
                comms.CMPOnline();
                Assert.True(comms.CmpWriteParameterList(menus, parameters, values));
                // Assert.Equal on arrays compares element by element, so the values must come back
                // in the order they were asked for.
                Assert.Equal(values, comms.CmpParameterValueList(menus, parameters));
                comms.CmpOffline();
            }
        }
    }
}
