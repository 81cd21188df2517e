namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum DriveDefaults
    {
        /// <summary>
        /// The values are explicit codes and must be kept exactly.
        /// </summary>
        Hz50 = 1233,

        Hz60 = 1244,

        /// <summary>
        /// Fan defaults (code chosen: the tree gives none).
        /// </summary>
        Fan = 1255,
    }
}
