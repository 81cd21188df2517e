namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.DocumentationService
{
    using System;
    using System.IO;

    /// <summary>
    /// Opens the PLC Controlled Motion folder (PLC code and documentation) under the public documents.
    /// </summary>
    public sealed class DocumentationService : Shared.Services.DocumenationService.DocumentationService
    {
        public override string FullPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), Path.Combine("FenveZa", "PLC Controlled Motion"));
    }
}
