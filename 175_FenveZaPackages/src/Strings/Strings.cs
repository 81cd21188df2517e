/*
 * Groups the fixed text the package code matches against: action type names, XML attribute and
 * element names, and the names of files expected inside an extracted package. XML names are
 * compared with their exact case, so these spellings must match package contents character for
 * character.
 */
namespace FenveZa.Packages.Strings
{
    class ActionType
    {
        internal const string DeleteFile = "DeleteFile";
        internal const string FileWriteTransfer = "FileWriteTransfer";
        internal const string Reset = "Reset";
        internal const string Delay = "Delay";
        internal const string ECMPPollResponseOk = "ECMPPollResponseOk";
    }

    class Attribute
    {
        internal const string Name = "Name";
        internal const string NumberOfRetries = "NumberOfRetries";
        internal const string ContinueOnError = "ContinueOnError";
        internal const string PreActions = "PreActions";
        internal const string PostActions = "PostActions";
        internal const string Action = "Action";
        internal const string Path = "Path";
        internal const string Parameter = "Parameter";
        internal const string Menu = "Menu";
        internal const string MaxPollDuration = "MaxPollDuration";
        internal const string Timeout = "Timeout";
        internal const string PostWriteDelay = "PostWriteDelay";
        internal const string WriteBufferSize = "WriteBufferSize";
        internal const string Type = "Type";
        internal const string Value = "Value";
        internal const string FileDisplayName = "FileDisplayName";
        internal const string Family = "Family";
        internal const string Product = "Product";
        internal const string MinimumFirmware = "MinimumFirmware";
        internal const string MinimumVersion = "MinimumVersion";
    }

    class Element
    {
        internal const string ActionValue = "Action.Value";
        internal const string FilePath = "FilePath";
        internal const string Parameter = "Parameter";
        /// <summary>
        /// Matches the root element name that Manifest.ParseFromXml requires, where the same text
        /// is written as a literal.
        /// </summary>
        internal const string PackageInfo = "PackageInfo";
        internal const string PackageScheme = "PackageScheme";
        internal const string PackageVersion = "PackageVersion";
        internal const string Title = "Title";
        internal const string Description = "Description";
    }

    class ProcessorStrings
    {
        /// <summary>
        /// Passed to the zip library as the archive password when the package is opened.
        /// </summary>
        internal const string TopSecretPassword = "<package-password>";
        /// <summary>
        /// Both file names are joined directly to the extraction folder, so they must sit at the
        /// top level of the archive.
        /// </summary>
        internal const string PackageInfo = "package.info";
        internal const string CtActionScriptXml = "CTActionScript.xml";
    }
}
