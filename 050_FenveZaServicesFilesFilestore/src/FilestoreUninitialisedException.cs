namespace FenveZa.Services.Files.Filestore
{
    using System;

    /// <summary>
    /// Thrown when a file store is listed or its tree built before Initialise gave it a folder.
    /// </summary>
    public class FilestoreUninitialisedException : InvalidOperationException
    {
        public FilestoreUninitialisedException()
            : base("The file store has not been initialised.")
        {
        }
    }
}
