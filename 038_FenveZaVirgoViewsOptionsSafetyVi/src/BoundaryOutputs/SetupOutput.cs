/*
 * BOS output, built only from an input selector, an activate parameter and a ready parameter;
 * reset is null. It keeps the base IsEnabled and CanDisable, so it is always enabled and cannot be
 * switched off. Only the input selector is exposed as a parameter. Validate reports an input
 * source whose address, in fixed-point form, is below 7000, and it clears the input warning when
 * nothing fails.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using System.Collections.Generic;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs
{
    /// <summary>
    /// Represents SBOS output
    /// </summary>
    public class SetupOutput : BoundaryOutput
    {
        #region Constructors

        public SetupOutput(Parameters.InputSelectorParameter inputSelector, ISafetyParameter activate, ISafetyParameter ready)
            : base(inputSelector, activate, null, ready)
        {

        }

        #endregion Constructors

        #region OverridenMethods

        public override string Type => "BOS";

        public override IEnumerable<ISafetyParameter> Parameters
        {
            get
            {
                return new ISafetyParameter[] { InputParameter };
            }
        }
        internal override bool Validate()
        {
            bool isValid = base.Validate();
            if(InputParameter != null && InputParameter.CurrentDynamicInput != null )
            {
                // Compares the address in its fixed-point representation rather than as a decimal.
                if (InputParameter.CurrentDynamicInput.Address.FixedPointValue < 7000)
                {
                    string warningText = string.Format(Strings.SR.WarningMessage_ReservedOutput, InputParameter.CurrentDynamicInput.Caption);
                    AddWarning(warningText);
                    InputParameter.WarningMessage = warningText;
                    isValid = false;
                }
            }
            // Removes a warning left on the input selector by an earlier failed run once all
            // checks pass.
            if (isValid) { if (InputParameter?.WarningMessage != null) { InputParameter.WarningMessage = null; } }
            return isValid;
        }

        #endregion OverridenMethods
    }
}
