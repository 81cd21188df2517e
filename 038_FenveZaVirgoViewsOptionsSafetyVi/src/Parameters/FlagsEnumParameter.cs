/*
 * Exposes each member of a flags enum type as an EnumBitFlag tied to this parameter, giving one
 * selectable item per bit. The constructor builds the BitFlags array once. Each flag gets its
 * caption from BitFlagCaptionAttribute when that attribute has non-empty text, and the member name
 * otherwise. RaiseIsSelectedChanged passes a change notice to every flag so that all their
 * selection states refresh together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class FlagsEnumParameter : SafetyParameter, IMultipleSelectionParameter
    {
        internal FlagsEnumParameter(string parameterName, IParameters data, object context, Enum flagsEnum)
            : base(parameterName, data, context)
        {
            // BitFlags is filled before the log call reads its length, so this order must stay.
            BuildBitFlags(flagsEnum);

            Logger.Debug("Defined {0} bit flags for parameter {1}", BitFlags.Length, parameterName);
        }

        public EnumBitFlag[] BitFlags { get; private set; }

        private void BuildBitFlags(Enum flagsEnum)
        {
            var bitFlags = new List<EnumBitFlag>();

            // Only the enum's type is used, not its value. Members come in the order
            // Enum.GetValues returns them, which is sorted by unsigned value. A null flagsEnum
            // throws here.
            var values = Enum.GetValues(flagsEnum.GetType());
            foreach (var value in values)
            {
                // Unboxing to int works only for enums with an int underlying type. A zero member
                // such as None becomes a flag with bitmask 0.
                int bitmask = (int)value;
                string caption = GetCaption(flagsEnum, value);

                // The flag has no tool tip; its selection follows the parameter's value.
                bitFlags.Add(new EnumBitFlag(this, bitmask, caption, null));
            }

            BitFlags = bitFlags.ToArray();
        }

        private string GetCaption(Enum flagsEnum, object enumMember)
        {
            string name = enumMember.ToString();
            // The caption attribute is looked up on the member's field by name. An attribute that
            // is missing or has an empty caption falls back to the plain name.
            var attribute = flagsEnum.GetType().GetField(name).GetCustomAttributes(typeof(BitFlagCaptionAttribute), false).FirstOrDefault() as BitFlagCaptionAttribute;
            if (attribute != null && !String.IsNullOrEmpty(attribute.Caption))
            {
                return attribute.Caption;
            }

            return name;
        }

        public void RaiseIsSelectedChanged()
        {
            // Every flag is notified, whether or not its own bit changed.
            foreach (var bitFlag in BitFlags)
            {
                bitFlag.RaiseIsSelectedChanged();
            }
        }

        #region Logging

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
