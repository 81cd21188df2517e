namespace FenveZa.Services.Print
{
    /// <summary>
    /// A printed parameter comparison: what is compared, the name of the second source and the two value column headings.
    /// </summary>
    public class ParameterCompareSettings
    {
        public ParameterCompareSettings(ParameterListingsCompareType compareType, string sourceName2, string valueHeading1, string valueHeading2)
        {
            CompareType = compareType;
            SourceName2 = sourceName2;
            ValueHeading1 = valueHeading1;
            ValueHeading2 = valueHeading2;
        }

        public ParameterListingsCompareType CompareType { get; }

        public string SourceName2 { get; }

        public string ValueHeading1 { get; }

        public string ValueHeading2 { get; }
    }
}
