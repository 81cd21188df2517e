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
        Cancel = DontGoOnline,
        // Names the drive commands and online manager (FenveZa.Virgo.Project.Drives) use; ResolveAutomatically takes a
        // resolvable drive online without the resolver dialog.
        DoNotValidate = DontValidate,
        DoNotCheckForMismatch = DontValidate,
        UseOnlineAlwaysAsk = PromptUser,
        ResolveAutomatically = 5,
        // The name the safety view host (FenveZa.Virgo.UI.Views.Common.DriveViewHost) uses: the usual behaviour.
        Default = PromptUser
    }
}
