namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// MEF maps export metadata onto this view by property name, so Ordinal must keep the same name
    /// as the attribute property. Unless overridden, its value is 1000.
    /// </summary>
    public interface IExportActivityMetadataView
    {
        /// <summary>
        /// Ordinal used to order activities loaded autonomously from MEF - makes interface predictable.
        /// </summary>
        int Ordinal { get;}
    }
}
