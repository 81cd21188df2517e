/*
 * Raises RefreshUi whenever the parameter value changes, so listeners can rebuild the view. It
 * also hides options named "Disabled" from the caption list. Both constructors subscribe the
 * handler, so every instance forwards value changes however it was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    /// <summary>
    /// Used for the Feedback Source parameters which causes the UI to refresh
    /// </summary>
    public class RefreshUiFeedbackParameter : SimpleFeedbackParameter
    {
        #region Constructors

        internal RefreshUiFeedbackParameter(string parameterName, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterName, data, interfaceCaption, encoderTypes)
        {
            ParameterValueChanged += OnParameterValueChanged;
        }

        internal RefreshUiFeedbackParameter(ParameterNumber parameterNumber, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterNumber, data, interfaceCaption, encoderTypes)
        {
            ParameterValueChanged += OnParameterValueChanged;
        }

        #endregion

        /// <summary>
        /// Occurs when [refresh UI].
        /// </summary>
        internal event EventHandler RefreshUi = delegate { };

        #region Public Properties

        /// <summary>
        /// Filtered on every read, so callers always get the base list without the Disabled
        /// entries.
        /// </summary>
        public override IEnumerable<IEnum> MnemonicCaptionList
        {
            get { return GetFilteredList(base.MnemonicCaptionList); }
        }

        #endregion

        #region Static Private Methods

        private static IEnumerable<IEnum> GetFilteredList(IEnumerable<IEnum> enumItems)
        {
            // Drops items whose Name equals either the literal "Disabled" or SR.Disabled. ToList
            // makes the result a snapshot taken when the property is read.
            var outputList = enumItems.Where(item => item.Name != "Disabled"
                                                        && item.Name != SR.Disabled).ToList();
            return outputList;
        }

        #endregion

        #region Private Methods

        private void OnParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // RefreshUi starts as an empty delegate, so this call needs no null check even when
            // nothing has subscribed.
            RefreshUi(this, EventArgs.Empty);
        }

        #endregion
    }
}
