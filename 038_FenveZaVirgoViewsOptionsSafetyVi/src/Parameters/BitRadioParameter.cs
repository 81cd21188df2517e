/*
 * Presents a safety parameter as a choice between two members for multiple-selection UI; the
 * constructor builds the members once, and RaiseIsSelectedChanged forwards a change notification
 * to each of them.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class BitRadioParameter : SafetyParameter, IMultipleSelectionParameter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal BitRadioParameter(string parameterName, IParameters data, object context, string[] captions, string[] toolTips)
            : base(parameterName, data, context)
        {
            BuildEnumMembers(captions, toolTips);

            Logger.Debug("Defined {0} enum members for parameter {1}", this.EnumMembers.Length, parameterName);
        }

        public EnumMember[] EnumMembers { get; private set; }

        public void RaiseIsSelectedChanged()
        {
            foreach (EnumMember member in this.EnumMembers)
            {
                member.RaiseIsSelectedChanged();
            }
        }

        /// <summary>
        /// Uses the first caption source that fits: explicit captions when exactly two are given,
        /// with tooltips only when exactly two tooltips are given as well. Next it tries the
        /// parameter's mnemonic captions when there are exactly two. Last it uses the localized Off
        /// and On texts at values 0 and 1. Every branch adds two members, so EnumMembers always has
        /// length 2.
        /// </summary>
        private void BuildEnumMembers(string[] captions, string[] toolTips)
        {
            var members = new List<EnumMember>();

            if (captions != null && captions.Length == 2)
            {
                string toolTip0 = toolTips != null && toolTips.Length == 2 ? toolTips[0] : null;
                string toolTip1 = toolTips != null && toolTips.Length == 2 ? toolTips[1] : null;

                members.Add(new EnumMember(this, 0, captions[0], toolTip0));
                members.Add(new EnumMember(this, 1, captions[1], toolTip1));
            }
            else if (MnemonicCaptionList.Count() == 2)
            {
                foreach (IEnum mnemonicCaption in MnemonicCaptionList)
                {
                    members.Add(new EnumMember(this, mnemonicCaption));
                }
            }
            else
            {
                members.Add(new EnumMember(this, 0, SR.ParameterValue_Off));
                members.Add(new EnumMember(this, 1, SR.ParameterValue_On));
            }

            this.EnumMembers = members.ToArray();
        }
    }
}
