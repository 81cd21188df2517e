namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// Chooses what happens when the drive and the project differ: ask, make one side match the
    /// other, skip checks, or stay offline.
    /// </summary>
    public enum MismatchBehaviour
    {
        PromptUser,
        ForceTargetMatch,
        ForceProjectMatch,
        DontValidate,
        DontGoOnline,
        // Names Project.GoOnline uses: Prompt asks the user, Connect goes online with the project made to match
        // the drive, Cancel does not go online.
        Prompt = PromptUser,
        Connect = ForceProjectMatch,
        Cancel = DontGoOnline
    }
}
