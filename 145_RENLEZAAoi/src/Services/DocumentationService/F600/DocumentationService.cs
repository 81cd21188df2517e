
/*
 * Provides an F600 documentation service whose FullPath always returns an empty string.
 */
namespace RENLEZA.Aoi.Services.DocumentationService.F600
{
    public sealed class DocumentationService : DocumentationServiceBase
    {
        #region Overrides of DocumentationServiceBase

        public override string FullPath
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
