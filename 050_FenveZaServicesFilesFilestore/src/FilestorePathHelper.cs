/*
 * Finds the working directory to offer for a file store: the last path stored on the drive item if
 * there is one, otherwise the store's own path. Stored paths are properties on the drive item,
 * keyed per store. Only the parameter and macro stores have keys, so for other stores SetLastPath
 * does nothing and GetLastPath always falls back.
 */
namespace FenveZa.Services.Files.Filestore
{
    using Core.Data;
    using PropertyCollection;
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// The shared creation policy gives one instance per container.
    /// </summary>
    [Export(typeof(IFilestorePathHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilestorePathHelper : IFilestorePathHelper
    {
        public string GetLastPath(Guid filestoreId, CTItem drive)
        {
            var propertyCollection = drive as IPropertyCollection;
            string lastPath = null;
            string pathKey = GetWorkingDirPropertyKeyForFileStore(filestoreId);

            if (propertyCollection != null && pathKey != null)
            {
                lastPath = propertyCollection.GetPropertyValue(pathKey, null);
            }

            // An empty stored value counts as unset and falls through to the store path.
            if (!string.IsNullOrEmpty(lastPath))
            {
                return lastPath;
            }

            return GetFilestorePath(filestoreId, drive);
        }

        public void SetLastPath(Guid filestoreId, CTItem drive, string path)
        {
            var propertyCollection = drive as IPropertyCollection;
            string pathKey = GetWorkingDirPropertyKeyForFileStore(filestoreId);

            if (propertyCollection != null && pathKey != null)
            {
                propertyCollection.SetProperty(pathKey, path, false);
            }
        }

        /// <summary>
        /// Looks up the provider child registered under the store id on the drive. A null drive or
        /// a missing provider gives an empty string rather than null.
        /// </summary>
        public string GetFilestorePath(Guid filestoreId, CTItem drive)
        {
            if (drive == null)
            {
                return string.Empty;
            }

            IFilestoreServiceProvider filestoreProvider = drive.GetChild<IFilestoreServiceProvider>(filestoreId);
            if (filestoreProvider == null)
            {
                return string.Empty;
            }

            return filestoreProvider.Filestore.Path;
        }

        private static string GetWorkingDirPropertyKeyForFileStore(Guid filestoreId)
        {
            if (filestoreId == FileStoreIdentifiers.ParameterFileStore)
            {
                return "LastParameterFileWorkingDirectory";
            }

            if (filestoreId == FileStoreIdentifiers.MacroFileStore)
            {
                return "LastMacroFileWorkingDirectory";
            }

            return null;
        }
    }
}
