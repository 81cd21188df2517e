using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters.Values;

#nullable enable

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Selections
{
    /// <summary>
    /// View model for an option safety setup tool parameter that does not connect
    /// to an output but instead has a fixed value to use, such as disabled or unassigned.
    /// </summary>
    public class FixedInput : ViewModelBase
    {
        /// <summary>
        /// The address used when the user has not chosen a safety input.<br/>
        /// This represents a Zero Type Input.
        /// </summary>
        public const decimal Unassigned = 0.000M;

        /// <summary>
        /// The address used when the user has chosen to disable the safety function.<br/>
        /// This represents a One Type Input.
        /// </summary>
        public const decimal Disabled = 0.001M;

        /// <summary>
        /// The address used when the user has chosen for the safety device to set
        /// the safety function state.
        /// </summary>
        public const decimal Auto = 0.001M;

        /// <summary>
        /// The address used when the user has chosen to use the safety function state
        /// as provided to the option by the drive.
        /// </summary>
        public const decimal System = 0.002M;

        /// <summary>
        /// Called when creating a new <see cref="FixedInput"/>.
        /// </summary>
        internal FixedInput(decimal value, string caption, string? tooltip)
        {
            Requires.NotNullOrEmpty(caption, "caption");

            this.Address = new PValue(value);
            this.Caption = caption;
            this.ToolTip = tooltip;
        }

        #region Properties

        /// <summary>
        /// Gets the address, which represents the parameter value this option selection
        /// represents.
        /// </summary>
        public PValue Address { get; }

        /// <summary>
        /// Gets the name of the selection. This is the same as the ContextCaption
        /// property, but encompasses all options labels, whether they are generated
        /// by outputs or by selections like this.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Gets tool tip to use when the parameter value has been set to this option.
        /// </summary>
        public string? ToolTip { get; }

        /// <summary>
        /// Gets the caption that will be used to identify and distinguish this selection from other selections.
        /// As this is a fixed selection the value is returned from <see cref="Caption"/>.
        /// </summary>
        public string ContextCaption => this.Caption;

        /// <summary>
        /// Gets a human readable description of the selection.
        /// </summary>
        public string SelectionDescription => this.Caption;

        #endregion
    }
}
