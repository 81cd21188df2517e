namespace RENLEZA.Aoi.Services.FeedbackService.Default
{
    using RENLEZA.Aoi.ViewModels;

    /// <summary>
    /// Feedback core service.
    /// </summary>
    /// <seealso cref="BindableBase" />
    /// <seealso cref="IFeedbackCoreService" />
    public sealed class FeedbackCoreService : BindableBase, IFeedbackCoreService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is basic closed loop setup.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is basic closed loop setup; otherwise, <c>false</c>.
        /// </value>
        public bool IsBasicClosedLoopSetup => true;

        /// <summary>
        /// Gets a value indicating whether the feedback is a dual encoder.
        /// </summary>
        /// <value>
        /// <c>true</c> if the feedback is a dual encoder otherwise, <c>false</c>.
        /// </value>
        public bool IsDualEncoder { get => false; set { } }

        /// <summary>
        /// Gets a value indicating whether the feedback in linear model.
        /// </summary>
        /// <value>
        /// <c>true</c> if the feedback in linear model otherwise, <c>false</c>.
        /// </value>
        public bool IsLinear { get => false; set { } }
    }
}
