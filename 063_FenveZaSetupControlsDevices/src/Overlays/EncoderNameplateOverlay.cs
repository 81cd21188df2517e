namespace FenveZa.Setup.Controls.Devices.Overlays
{
    /// <summary>
    /// Overlay shown over a setup control while the encoder nameplate decides the settings it covers.
    /// </summary>
    public class EncoderNameplateOverlay : CTOverlay
    {
    }
}
