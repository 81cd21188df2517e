namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties
{
    /// <summary>
    /// Depicts the various layouts for how parameters may be contained...
    /// </summary>
    public enum StructureType
    {
        /// <summary>
        /// Unselectable, remains displayed
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Selectable to hide/unhide parameters
        /// </summary>
        Selector,

        /// <summary>
        /// Boolean, if ON => parameters inside this selector are unused
        /// </summary>
        DisableSelector,

        /// <summary>
        /// Selectable to hide/unhide parameters inside,
        /// borderline width can't be changed.
        /// </summary>
        SystemSelector,

        /// <summary>
        /// The three System* variants mirror Selector and DisableSelector.
        /// </summary>
        SystemAutoSelector,

        /// <summary>
        /// By analogy with DisableSelector, turning this on would leave the contained parameters
        /// unused.
        /// </summary>
        SystemDisableSelector,
        /// <summary>
        /// Function blocks a selector can be wired to (no FB_TYPE code gives them).
        /// </summary>
        Evaluator,
        TriggerLatch,
        Counter,
        Hysteresis,
        Timer,
        Compare
    }
}
