namespace RENLEZA.Aoi.Coordinators.ApplySetup
{
    /// <summary>
    /// An apply setup coordinator that also reports a documentation error; the summary page shows
    /// a non-empty ErrorMessage in a message box.
    /// </summary>
    public interface IApplySetupWithDocumentationFeedbackCoordinator : IApplySetupCoordinator
    {
        string ErrorMessage { get; }
    }
}
