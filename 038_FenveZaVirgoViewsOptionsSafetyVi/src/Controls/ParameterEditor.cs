/*
 * A lookless control that shows and edits an ISafetyParameter through its theme template. It adds
 * properties for a caption suffix, caption visibility, radio button orientation and two read-only
 * warning strings. After the template is applied it registers a paste handler on itself. Pastes
 * coming from a control inside a DoubleEditBox template have surrounding spaces and question marks
 * trimmed, and if the rest parses as a decimal it is re-emitted in current-culture form before the
 * box receives it. Its automation peer reports a Custom control with a fixed class name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class ParameterEditor : Control
    {
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(ISafetyParameter), typeof(ParameterEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty CaptionSuffixProperty = DependencyProperty.Register("CaptionSuffix", typeof(string), typeof(ParameterEditor), new PropertyMetadata(null));


        /// <summary>
        /// The key stays private, so only this class and subclasses, through the protected setter,
        /// can assign the warning; outside code can only read or bind through
        /// WarningMessageProperty.
        /// </summary>
        private static readonly DependencyPropertyKey WarningMessagePropertyKey = DependencyProperty.RegisterReadOnly("WarningMessage", typeof(string), typeof(ParameterEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty WarningMessageProperty = WarningMessagePropertyKey.DependencyProperty;


        /// <summary>
        /// Set the same way as WarningMessage: its key is private and its setter protected, so only
        /// this class and subclasses can change it.
        /// </summary>
        private static readonly DependencyPropertyKey WarningToolTipPropertyKey = DependencyProperty.RegisterReadOnly("WarningToolTip", typeof(string), typeof(ParameterEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty WarningToolTipProperty = WarningToolTipPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to true, so the caption shows unless a caller turns it off.
        /// </summary>
        public static readonly DependencyProperty IsCaptionVisibleProperty = DependencyProperty.Register("IsCaptionVisible", typeof(bool), typeof(ParameterEditor), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to Horizontal for any radio buttons the template lays out.
        /// </summary>
        public static readonly DependencyProperty RadioButtonOrientationProperty = DependencyProperty.Register("RadioButtonOrientation", typeof(Orientation), typeof(ParameterEditor), new PropertyMetadata(Orientation.Horizontal));

        static ParameterEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterEditor), new FrameworkPropertyMetadata(typeof(ParameterEditor)));
            // Gives this type a zero default margin, which a style or local value can still
            // override.
            MarginProperty.OverrideMetadata(typeof(ParameterEditor), new FrameworkPropertyMetadata(new Thickness(0)));
        }

        public ISafetyParameter Parameter
        {
            get => (ISafetyParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        public string CaptionSuffix
        {
            get => (string)GetValue(CaptionSuffixProperty);
            set => SetValue(CaptionSuffixProperty, value);
        }

        public string WarningMessage
        {
            get => (string)GetValue(WarningMessageProperty);
            protected set => SetValue(WarningMessagePropertyKey, value);
        }

        public string WarningToolTip
        {
            get => (string)GetValue(WarningToolTipProperty);
            protected set => SetValue(WarningToolTipPropertyKey, value);
        }

        public bool IsCaptionVisible
        {
            get => (bool)GetValue(IsCaptionVisibleProperty);
            set => SetValue(IsCaptionVisibleProperty, value);
        }

        public Orientation RadioButtonOrientation
        {
            get => (Orientation)GetValue(RadioButtonOrientationProperty);
            set => SetValue(RadioButtonOrientationProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Paste events bubble from template children up to this control, so one handler here
            // sees pastes from every nested edit box.
            DataObject.AddPastingHandler(this, PastingHandler);
        }

        /// <summary>
        ///             In the case where a DoubleEditBox is pasting data,
        ///             this function is responsible for removing
        ///             any invalid elements before the DataObject
        ///             object is pasted to Double Edit Box.
        /// </summary>
        /// <param name="sender">Object pasting the text</param>
        /// <param name="pasteEvent">
        ///             Contains the DataObject object describing the pasted content
        /// </param>
        private void PastingHandler(object sender, DataObjectPastingEventArgs pasteEvent)
        {
            // OriginalSource is the inner element that received the paste, so its TemplatedParent
            // shows whether it belongs to a DoubleEditBox; pastes into other controls, or null
            // event args, pass through unchanged.
            if(pasteEvent?.OriginalSource is Control source && source.TemplatedParent is DoubleEditBox)
            {
                FilterDoubleEditBoxPasteData(pasteEvent);
            }
        }

        /// <summary>
        ///             Primary function for removing invalid DataObject elements
        ///             (e.g. trailing whitespace or "?" characters)
        ///             before a DoubleEditBox data is pasted.
        /// </summary>
        /// <param name="pasteEvent">
        ///             Contains the DataObject object describing the pasted content
        ///             to remove invalid characters from. 
        /// </param>
        private void FilterDoubleEditBoxPasteData(DataObjectPastingEventArgs pasteEvent)
        {
            // If the data has no string form, the paste continues with the original content.
            if(!(pasteEvent.DataObject.GetData(typeof(string)) is string pasteContent))
            {
                return;
            }

            // Trim removes only leading and trailing characters, so " 12.5? " becomes "12.5" while
            // "1?2" keeps its inner mark and fails to parse below.
            string cleansedData = pasteContent.Trim(' ', '?');
            // TryParse without a provider uses the current culture; if parsing fails, the original
            // data object is pasted unchanged.
            if(decimal.TryParse(cleansedData, out decimal cleansedValue))
            {
                // The same culture parses and formats the value, so in en-US "1,234.5" is pasted
                // as "1234.5". The new DataObject carries only the text format.
                pasteEvent.DataObject = new DataObject(DataFormats.Text, cleansedValue.ToString(CultureInfo.CurrentCulture));
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomParameterEditorAutomationPeer(this);
        }

        private class CustomParameterEditorAutomationPeer : FrameworkElementAutomationPeer
        {
            public CustomParameterEditorAutomationPeer(ParameterEditor parameterEditor) : base(parameterEditor)
            {

            }

            protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
            {
                // Custom is reported because the editor is a composite host and not a single
                // standard control type.
                return System.Windows.Automation.Peers.AutomationControlType.Custom;
            }

            protected override string GetClassNameCore()
            {
                return "ParameterEditor";
            }
        }
    }

}
