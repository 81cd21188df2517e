using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Services.ContentService
{
    /// <summary>
    /// Base of the content services: they raise PropertyChanged when a content must be rebuilt.
    /// </summary>
    public class ContentServiceBase : BindableBase, IContentService
    {
    }
}
