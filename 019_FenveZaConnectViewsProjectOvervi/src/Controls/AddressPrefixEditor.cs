/*
 * Abstract WPF control base for editing an address prefix. It exposes a two-way bound
 * AddressPrefix, a caption and a read-only flag, plus read-only status properties for text box
 * width, validity, warning and info messages. When AddressPrefix changes from outside, or when the
 * template is applied, UpdateEditorFromAddressPrefix recomputes validity and clears the warning if
 * the prefix is valid. While IgnoreDpChange is true, outside changes are not forwarded to that
 * method. A preview handler lets typed text through only when it parses as an integer.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.Common.Extensions;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Controls
{
	public abstract class AddressPrefixEditor : Control
	{
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		#region Dependency properties

        /// <summary>
        /// Binds two-way by default, so values the editor writes reach the bound source without
        /// Mode=TwoWay in XAML. Every change runs OnAddressPrefixChanged.
        /// </summary>
        public static readonly DependencyProperty AddressPrefixProperty = DependencyProperty.Register(
            nameof(AddressPrefix), typeof(AddressPrefix), typeof(AddressPrefixEditor), new FrameworkPropertyMetadata
            {
                DefaultValue = null,
                BindsTwoWayByDefault = true,
                PropertyChangedCallback = OnAddressPrefixChanged,
            });

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            nameof(Caption), typeof(string), typeof(AddressPrefixEditor));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(AddressPrefixEditor), new PropertyMetadata(false));

        /// <summary>
        /// Starts at 30 and is replaced in OnApplyTemplate by the measured width of "255" in the
        /// control's own font.
        /// </summary>
        private static readonly DependencyPropertyKey TextBoxWidthPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(TextBoxWidth), typeof(double), typeof(AddressPrefixEditor), new PropertyMetadata(30.0));

        public static readonly DependencyProperty TextBoxWidthProperty = TextBoxWidthPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to false, so the editor reads as invalid until UpdateEditorFromAddressPrefix
        /// first runs.
        /// </summary>
        public static readonly DependencyPropertyKey IsValidPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsValid), typeof(bool), typeof(AddressPrefixEditor), new PropertyMetadata(false));

        public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey WarningMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(WarningMessage), typeof(string), typeof(AddressPrefixEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty WarningMessageProperty = WarningMessagePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey InfoMessagePropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(InfoMessage), typeof(string), typeof(AddressPrefixEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty InfoMessageProperty = InfoMessagePropertyKey.DependencyProperty;
		#endregion

		#region Properties

        public AddressPrefix AddressPrefix
        {
            get => (AddressPrefix)GetValue(AddressPrefixProperty);
            set => SetValue(AddressPrefixProperty, value);
        }

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public double TextBoxWidth
        {
            get => (double)GetValue(TextBoxWidthProperty);
            private set => SetValue(TextBoxWidthPropertyKey, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            protected set => SetValue(IsValidPropertyKey, value);
        }

        public string WarningMessage
        {
            get => (string)GetValue(WarningMessageProperty);
            protected set => SetValue(WarningMessagePropertyKey, value);
        }

        public string InfoMessage
        {
            get => (string)GetValue(InfoMessageProperty);
            protected set => SetValue(InfoMessagePropertyKey, value);
        }

        /// <summary>
        /// When true, OnAddressPrefixChanged returns before updating the editor, so the
        /// AddressPrefix value changes without the editor being refreshed.
        /// </summary>
        protected bool IgnoreDpChange
        {
            get;
            set;
        }
		#endregion

        #region event handling

        private static void OnAddressPrefixChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AddressPrefixEditor editor)
            {
                if (editor.IgnoreDpChange)
                {
                    return;
                }

                // The as-cast turns a cleared value into null, which UpdateEditorFromAddressPrefix
                // treats as invalid unless the editor is read-only.
                var newPrefix = e.NewValue as AddressPrefix;

                editor.UpdateEditorFromAddressPrefix(newPrefix);
            }
        }

    #endregion

        public override void OnApplyTemplate()
        {
            Logger.Debug("Applying template");
            base.OnApplyTemplate();

            // measure how wide a text box needs to be so it can show 255
            var formattedText = new FormattedText(
                "255",
                CultureInfo.CurrentUICulture,
                FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize,
                Foreground);

            // Measuring in the current font family, size, style and weight lets the box width
            // follow font settings; the result is recomputed only when the template is applied.
            TextBoxWidth = formattedText.Width + 4;

            // Syncs the editor with any AddressPrefix value that was set before the template
            // existed.
            UpdateEditorFromAddressPrefix(AddressPrefix);
        }

        internal virtual void UpdateEditorFromAddressPrefix(AddressPrefix prefix)
        {
            var ip = prefix != null ? prefix.DisplayText : "null";

            Logger.Trace("Address prefix has changed to {0}.", ip);

            // For example, a null prefix with IsReadOnly false gives IsValid false and leaves
            // WarningMessage unchanged; a null prefix with IsReadOnly true counts as valid and
            // clears the warning.
            IsValid = (prefix != null) || IsReadOnly;
            if (IsValid)
            {
                WarningMessage = null;
            }
        }

        #region Methods

        protected void OnTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true cancels the typed text, so "7" passes while "a" or "." is
            // dropped; the parsed value itself is not used.
            e.Handled = !Int32.TryParse(e.Text, out var value);
        }
		#endregion
	}
}
