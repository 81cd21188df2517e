namespace FenveZa.Virgo.Views.Options.SafetyViews.ImportExport
{
    /// <summary>
    /// Where a paired configuration stands in an import or export.
    /// </summary>
    public enum TransportStatus
    {
        /// <summary>Can be transported, not chosen.</summary>
        NotUpdated,

        /// <summary>Chosen for the transport.</summary>
        Ready,

        Completed,

        Failed,

        /// <summary>Cannot be transported (incompatible).</summary>
        Disabled
    }
}
