namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    /// <summary>
    /// Safety State
    /// </summary>
    enum SafetyState
    {
        /// <summary>
        /// Explicit numbers fix each state's value independently of member order. Failure is 0, so
        /// it is also the default.
        /// </summary>
        Failure = 0,
        Standby = 1,
        Executing = 2,
        Downloading = 3,
        TestingWithCommsOn = 4,
        TestingWithCommsOff = 5,

        /// <summary>
        /// Not read from the module (chosen value, outside the module's range).
        /// </summary>
        Unknown = -1,
    }
}
