namespace FenveZa.Services.Files.Filestore
{
    using System;

    /// <summary>
    /// Ids of a drive's file stores (the ObjectGuid-like keys its file store children are found by).
    /// The values are made here: none is given in the tree.
    /// </summary>
    public static class FileStoreIdentifiers
    {
        public static readonly Guid ParameterFileStore = new Guid("3f1c8a52-6b0e-4d6a-9a5e-2c7d4e1b0a01");

        public static readonly Guid MacroFileStore = new Guid("3f1c8a52-6b0e-4d6a-9a5e-2c7d4e1b0a02");

        public static readonly Guid DriveCustomListFileStore = new Guid("3f1c8a52-6b0e-4d6a-9a5e-2c7d4e1b0a03");
    }
}
