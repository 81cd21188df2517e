namespace FenveZa.Services.Print
{
    /// <summary>
    /// What a printed parameter listing is compared with.
    /// </summary>
    public enum ParameterListingsCompareType
    {
        None,
        Default,
        File,
        Files
    }
}
