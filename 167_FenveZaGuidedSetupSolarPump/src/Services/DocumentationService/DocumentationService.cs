namespace FenveZa.GuidedSetup.SolarPump.Services.DocumentationService
{
    using System;
    using System.IO;

    /// <summary>
    /// Opens the Solar Pump Solution folder (its programs and documentation) under the public documents, where the
    /// summary's program download finds them.
    /// </summary>
    public sealed class DocumentationService : Shared.Services.DocumenationService.DocumentationService
    {
        public override string FullPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), Path.Combine("FenveZa", "Solar Pump Solution"));
    }
}
