using System.Linq;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// Describes an enumerated parameter shown as radio buttons, one for each of its mnemonic values but the hidden ones.
    /// </summary>
    public class EnumRadioParameter : SafetyParameter, IMultipleSelectionParameter
    {
        internal EnumRadioParameter(string parameterName, IParameters data, object context, int[] hiddenValues)
            : base(parameterName, data, context)
        {
            this.EnumMembers = this.MnemonicCaptionList
                .Where(mnemonic => hiddenValues == null || !hiddenValues.Contains((int)mnemonic.Value))
                .Select(mnemonic => new EnumMember(this, mnemonic))
                .ToArray();
        }

        public EnumMember[] EnumMembers { get; }

        public void RaiseIsSelectedChanged()
        {
            foreach (EnumMember member in this.EnumMembers)
            {
                member.RaiseIsSelectedChanged();
            }
        }
    }
}
