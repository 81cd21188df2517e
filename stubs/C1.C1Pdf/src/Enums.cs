// Stand-in for ComponentOne C1.C1Pdf (not served): the font and image quality settings 057 sets.
namespace C1.C1Pdf
{
    public enum FontTypeEnum
    {
        Standard,
        TrueType,
        Embedded
    }

    public enum ImageQualityEnum
    {
        Low,
        Medium,
        Default,
        High
    }
}
