using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

#nullable enable

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Selections
{
    /// <summary>
    /// Special selection which directly links to the safety device
    /// state, so will always match the state set by the safety device.
    /// </summary>
    public class SystemFixedInput : FixedInput
    {
        /// <summary>
        /// Called when creating a new <see cref="SystemFixedInput"/>
        /// </summary>
        internal SystemFixedInput()
            : base(FixedInput.System, SR.InputSelector_System_Caption, SR.InputSelector_System_Tooltip)
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="InputSelectorParameter"/> that represents the out-of-the-box system input.<br/>
        /// This is used to set the output if the input is set to direct match
        /// to the safety device state, and the safety device is in reset.
        /// </summary>
        internal InputSelectorParameter? SystemResetInputSelectorParameter { get; set; }

        #endregion
    }
}
