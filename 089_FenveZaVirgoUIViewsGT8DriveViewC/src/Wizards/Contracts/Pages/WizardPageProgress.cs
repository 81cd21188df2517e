namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages
{
    /// <summary>
    /// A page's place in the wizard's progress: before, at or after the current page.
    /// </summary>
    public enum WizardPageProgress
    {
        Pending,
        Current,
        Completed,
    }
}
