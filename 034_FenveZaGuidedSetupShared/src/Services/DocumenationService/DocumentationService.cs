using System;
using System.Diagnostics;
using System.IO;
using FenveZa.GuidedSetup.Shared.Properties;

namespace FenveZa.GuidedSetup.Shared.Services.DocumenationService
{
    /// <summary>
    /// Opens the setup's documentation folder. The default setup names no folder, so FullPath is
    /// empty and opening it reports the error.
    /// </summary>
    public class DocumentationService : IDocumentationService
    {
        public virtual string FullPath => string.Empty;

        public bool TryLoadPath(out string errorMessage)
        {
            errorMessage = string.Empty;

            try
            {
                // Any failure, such as an invalid path, is reported as the exception message.
                var directoryInfo = new DirectoryInfo(FullPath);
                if (directoryInfo.Exists)
                {
                    // Starting a directory path opens it with the shell's default handler.
                    var process = new Process
                    {
                        StartInfo = new ProcessStartInfo(directoryInfo.FullName)
                    };
                    process.Start();

                    return true;
                }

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
