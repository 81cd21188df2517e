namespace FenveZa.Setup.Resources.Common.Images
{
    /// <summary>
    /// The shared images of the setup tools, each a png of the same name under Common/Images.
    /// </summary>
    public enum CommonImages
    {
        Cross,
        Error,
        Info,
        PerformanceArrowLeft16,
        PerformanceArrowRight16,
        Warning,
    }
}
