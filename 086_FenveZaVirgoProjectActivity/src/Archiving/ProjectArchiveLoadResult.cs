namespace FenveZa.Virgo.ProjectActivity.Archiving
{
    /// <summary>
    /// PartialSuccess means at least one source loaded and others did not, so the project may be
    /// open but incomplete.
    /// </summary>
    public enum ProjectArchiveLoadResult
    {
        //! Indicates all went well
        Success,
        //! Indicates that at least one source was loaded successfully, other sources were not 
        PartialSuccess,
        //! Indicates sources were not loaded
        LoadFail,
        //! Indicates that a problem occurred with the version and the user decided not to proceed
        UserAborted,
        //! Indicates that a problem occurred when converting the DB
        ConversionFailure,
        //! Indicates that a problem occurred when extracting the DB from the archive
        ExtractionFailure,
        // Names callers use for the same results.
        NoError = Success,
        Loaded = Success,
        FatalError = LoadFail
    }
}
