/*
 * A safety parameter whose state depends on an encoder type. When checked with an EncoderType, it
 * reports Valid if that type is among those given at construction and Disabled otherwise, and then
 * lets the base check refine that status. Any other check object goes to the base check unchanged.
 */
using System;
using System.Linq;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class FeedbackParameter : SafetyParameter
    {
        private readonly EncoderType[] _encoderTypes;

        internal FeedbackParameter(string parameterName, IParameters data, object context, EncoderType[] encoderTypes)
            : base(parameterName, data, context)
        {
            _encoderTypes = encoderTypes;
        }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            if (checkObject is EncoderType)
            {
                var encoderType = (EncoderType)checkObject;
                // Contains throws on a null source, so _encoderTypes must be non-null whenever an
                // EncoderType is checked.
                UiValidStatus newParameterState = _encoderTypes.Contains(encoderType) ? UiValidStatus.Valid : UiValidStatus.Disabled;

                // The base check receives the derived status, not the encoder type.
                return base.CheckParameterState(newParameterState);
            }

            return base.CheckParameterState(checkObject);
        }
    }
}
