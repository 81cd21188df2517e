/*
 * Turns a Protocol value into four boolean flags and keeps the protocol itself in
 * ActiveAddressType. The constructor and later calls both go through SetAddressType, so the flags
 * always match the last protocol given.
 */
namespace FenveZa.Common.WPFUserControls.CommsType
{
    using FenveZa.Connection;
    public class CommsAddressType
    {
        public bool IsEthernet { get; private set; }

        public bool IsRTU { get; private set; }

        public bool IsBluetooth { get; private set; }

        public bool IsTwinCATADS { get; private set; }

        public Protocol ActiveAddressType { get; private set; }

        public CommsAddressType(Protocol addressType)
        {
            this.SetAddressType(addressType);

        }

        public void SetAddressType(Protocol addressType)
        {
            this.ActiveAddressType = addressType;
            // All four flags are cleared first, so at most one stays true after each call.
            this.IsRTU = this.IsEthernet = this.IsBluetooth = this.IsTwinCATADS = false;
            switch (addressType)
            {
                case Protocol.Ethernet:
                    this.IsEthernet = true;
                    break;
                // Serial maps to IsRTU; no flag carries the Serial name.
                case Protocol.Serial:
                    this.IsRTU = true;
                    break; 
                case Protocol.Bluetooth:
                    this.IsBluetooth = true;
                    break;
                case Protocol.TwinCATADS:
                    this.IsTwinCATADS = true;
                    break;
                // Any other protocol leaves every flag false, while ActiveAddressType still
                // records it.
                default:
                    break;
            }
        }
    }
}
