namespace RENLEZA.Aoi.Services.ContentService
{
    /// <summary>
    /// A content service: it builds the content a setup page shows from its coordinators.
    /// </summary>
    public interface IContentService
    {
    }
}
