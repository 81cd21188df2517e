namespace RENLEZA.Aoi.Services.DocumentationService
{
    using RENLEZA.Aoi.Properties;
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Documentation service base.
    /// </summary>
    /// <seealso cref="IDocumentationService" />
    public abstract class DocumentationServiceBase : IDocumentationService
    {
        /// <summary>
        /// Gets the full path.
        /// </summary>
        /// <value>
        /// The full path.
        /// </value>
        public abstract string FullPath { get; }

        /// <summary>
        /// Try to load the path.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if successfully loaded path, <c>false</c> otherwise.</returns>
        public bool TryLoadPath(out string errorMessage)
        {
            // The message starts empty, so callers get a non-null string even on success.
            errorMessage = string.Empty;

            try
            {
                // Any failure here, such as an invalid path, is caught below and reported as the
                // exception message instead of being thrown.
                var directoryInfo = new DirectoryInfo(FullPath);
                if (directoryInfo.Exists)
                {
                    // Starting a directory path opens it with the shell's default handler; the
                    // process object is not kept.
                    var process = new Process
                    {
                        StartInfo = new ProcessStartInfo(directoryInfo.FullName)
                    };
                    process.Start();

                    return true;
                }

                // A missing folder is reported with the full resolved path, so the user can see
                // where the lookup happened.
                errorMessage = Resources.ErrorCantFindDocFolder + ": " + directoryInfo.FullName;
                return false;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
                return false;
            }
        }
    }
}
