namespace ValsaLia {
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The coclass interface: the type callers name to create the control through SelleTixClass,
    /// with the newest control interface and the control's events.
    /// </summary>
    [Guid("F6E5139F-E246-4942-93E0-10747891A880")]
    [CoClass(typeof(SelleTixClass))]
    [ComImport()]
    public interface SelleTix : ISelleTix4, _ISelleTixEvents_Event {
    }
}
