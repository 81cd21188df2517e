namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// TitleOnly shows the view title without any added text.
    /// </summary>
    public enum ViewTitleFormat
    {
        Default,
        TitleOnly
    }
}
