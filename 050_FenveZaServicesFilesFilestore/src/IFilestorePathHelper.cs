namespace FenveZa.Services.Files.Filestore
{
    using Core.Data;
    using System;

    /// <summary>
    /// The folders of a drive's file stores (children of the drive found by the store id) and the
    /// working directory last used for each.
    /// </summary>
    public interface IFilestorePathHelper
    {
        string GetLastPath(Guid filestoreId, CTItem drive);

        void SetLastPath(Guid filestoreId, CTItem drive, string path);

        string GetFilestorePath(Guid filestoreId, CTItem drive);
    }
}
