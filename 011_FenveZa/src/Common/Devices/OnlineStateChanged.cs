/*
 * Declares the handler signature for reporting a sender's new online state.
 */
namespace FenveZa.Common.Devices
{
    public delegate void OnlineStateChanged(object sender, OnlineState state);
}
