namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum IoType
    {
        /// <summary>
        /// Digital is 0, which is also the default value.
        /// </summary>
        Digital = 0,
        Analog = 1,
        // The name the HVAC setup (FenveZa.GuidedSetup.HVAC) uses.
        Analogue = Analog,
        // Digital and analog terminals together (the pump and flow setup, FenveZa.GuidedSetup.PumpAndFlow).
        All = 2,
        // The I/O the PLC controlled motion setup (033) offers for its hardware limit switches; its value is not known,
        // so clear of the others. The I/O factory lists the digital I/O for it.
        RemoteKeypad = 3,
    }
}
