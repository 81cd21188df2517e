using System.Collections.Generic;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Common.Devices;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    /// <summary>
    /// The drive device at slot 0. It holds four option slots, numbered 1 to 4.
    /// </summary>
    public class CommsDrive : CommsDevice
    {
        readonly List<CommsOption> _mOptionSlots;
                
        public CommsDrive(Protocol protocol, CommsAddress address) : 
            base(protocol, address, 0)
        {
            _mOptionSlots = new List<CommsOption>();
            _mOptionSlots.Add(new CommsOption(this, protocol, address, 1));
            _mOptionSlots.Add(new CommsOption(this, protocol, address, 2));
            _mOptionSlots.Add(new CommsOption(this, protocol, address, 3));
            _mOptionSlots.Add(new CommsOption(this, protocol, address, 4));
        }

        /// <summary>
        /// The slot is 1-based, so any value outside 1 to 4 throws.
        /// </summary>
        public CommsOption OptionSlot(int slot)
        {
            return _mOptionSlots[slot - 1];
        }

        public MCi MCiSlot(int slot)
        {
            int n = slot - 1;

            if (_mOptionSlots[n] == null)
            {
                return null;
            }

            // The generic slot object is replaced by an MCi on first request. After that the same
            // instance is returned.
            if (!(_mOptionSlots[n] is MCi))
            {
                _mOptionSlots[n] = new MCi(this, _protocol, _address, slot);
            }
            return _mOptionSlots[n] as MCi;
        }


        /// <summary>
        /// Simulates the reset drive button
        /// </summary>
        public void Reset()
        {
            // Writing 100 to 10.38 resets the drive. The loop below waits until the drive no
            // longer reads 100 there.
            WriteParameter(10, 38, 100);

            // This busy-polls with no timeout. Each pass goes online and offline once.
            do
            {
            } while (ParameterValue(10, 38) == 100);

            // Reads made during the reset may fail, so the shared status is cleared afterwards.
            ParameterInformation.Status = T_RESPONSE_STATUS.RESPONSE_OK;
        }

        /// <summary>
        /// Set a single value trip variable to the value written
        /// </summary>
        public void TripDrive(byte tripNumber)
        {
            WriteParameter(10, 38, tripNumber);

            BlockingComms.WaitForSeconds(1);
        }

        /// <summary>
        /// Save all parameters to flash memory 
        /// </summary>
        public void SaveParameters()
        {
            // The save code takes effect only on the reset that follows.
            WriteParameter(11, 0, 1001);
            Reset();
        }

        /// <summary>
        /// Default the drive
        /// </summary>
        public void Default50Hz()
        {
            WriteParameter(0, 0, 1233);
            Reset();
        }

        /// <summary>
        /// Default the drive
        /// </summary>
        public void Default60Hz()
        {
            WriteParameter(0, 0, 1244);
            Reset();
        }

        /// <summary>
        /// Set Control Mode 
        /// </summary>
        public void SetMode(DriveModes mode)
        {
            // The mode code in 0.0 must be written before the mode value in 11.31, and the reset
            // applies both.
            WriteParameter(0, 0, 1253);
            WriteParameter(11, 31, (int)mode);
            Reset();
        }

        /// <summary>
        /// Set the drive to servo so that it is in a healthy state with some inhibits, but not others
        /// </summary>
        public bool MakeHealthy()
        {
            if (!Healthy)
            {
                SetMode(DriveModes.ServoDrive);
                // The wait gives the drive time to settle after the mode change and reset, before
                // health is checked again.
                BlockingComms.WaitForSeconds(2);
                return Healthy;
            }
            return true;
        }

        /// <summary>
        /// Check whether the drive is healthy or not
        /// </summary>
        public bool Healthy
        {
            get
            {
                return (ParameterValue(10, 1) == 1);
            }
        }

        public int TripNumber
        {
            get
            {
                return ParameterValue(10, 20);
            }
        }

        public int SubTripNumber
        {
            get
            {
                return ParameterValue(10, 70);
            }
        }

    }
}
