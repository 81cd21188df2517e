namespace RENLEZA.Aoi.Coordinators.Shared {
    /// <summary>
    /// Provides error message for documentation view model
    /// </summary>
    public interface IDocumentationFeedback {
        /// <summary>
        /// Gets the error message.
        /// </summary>
        string ErrorMessage { get; }
    }
}
