namespace FenveZa.MotorAndFeedbackSetup.Properties
{
    /// <summary>The page's texts (Strings.resx; wording chosen, the tree gives none).</summary>
    internal static class Strings
    {
        private static global::System.Resources.ResourceManager _resourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new global::System.Resources.ResourceManager("FenveZa.MotorAndFeedbackSetup.Properties.Strings", typeof(Strings).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string HeliumMotorAndFeedbackSetup_ViewTitle => ResourceManager.GetString("HeliumMotorAndFeedbackSetup_ViewTitle", Culture);

        internal static string HeliumMotorAndFeedbackSetup_ViewToolTip => ResourceManager.GetString("HeliumMotorAndFeedbackSetup_ViewToolTip", Culture);

        internal static string HeliumMotorAndFeedbackSetup_ViewDescription => ResourceManager.GetString("HeliumMotorAndFeedbackSetup_ViewDescription", Culture);

        internal static string ParameterCommitNotification_Title => ResourceManager.GetString("ParameterCommitNotification_Title", Culture);

        internal static string ParameterCommitNotification_Description => ResourceManager.GetString("ParameterCommitNotification_Description", Culture);
    }
}
