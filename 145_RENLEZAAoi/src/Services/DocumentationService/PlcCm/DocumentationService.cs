namespace RENLEZA.Aoi.Services.DocumentationService.PlcCm
{
    using System;
    using System.IO;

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
        public override string FullPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), Path.Combine("FenveZa", "PLC Controlled Motion"));
    }
}
