namespace RENLEZA.Aoi.Services.DocumentationService.Default
{
    /// <summary>
    /// Documentation service.
    /// </summary>
    /// <seealso cref="DocumentationServiceBase" />
    public sealed class DocumentationService : DocumentationServiceBase
    {
        /// <summary>
        /// Gets the full path.
        /// </summary>
        /// <value>
        /// The full path.
        /// </value>
        public override string FullPath => string.Empty;
    }
}
