namespace FenveZa.UICommon.WPFCustomControls.BluetoothPairing
{
    /// <summary>
    /// A window (the comms address editor) told when a device is paired or unpaired from a
    /// Bluetooth address control inside it.
    /// </summary>
    public interface IBluetoothPairingControl
    {
        void OnPairingChanged(string macAddress, string numericAddress, bool paired);
    }
}
