namespace FenveZa.Virgo.Project.Drives.Visual
{
    /// <summary>
    /// The sibling order of a drive's tree sections, as DriveVisualStructure sets it.
    /// </summary>
    internal static class VisualStructureIndex
    {
        public const int SetupTools = 20;
        public const int DiagnosticTools = 30;
        public const int ParameterDisplays = 50;
        public const int BlockDiagrams = 55;
    }
}
