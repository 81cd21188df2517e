using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.Virgo.Common.DriveControls.Strings;

namespace FenveZa.Virgo.Common.DriveControls.ParameterEditors
{
    /// <summary>
    /// Represents a text box that presents and edits the caption of instances of the <see cref="IParameter"/> interface.
    /// </summary>
    public class CaptionEditBox : Control
    {
        #region Constructor

        /// <summary>
        /// Initializes the static members of the <see cref="CaptionEditBox"/> class.
        /// </summary>
        static CaptionEditBox()
        {
            // Without this override the control keeps the base Control style, so the theme
            // template that supplies PART_TextBox is never applied and no editing box appears.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CaptionEditBox), new FrameworkPropertyMetadata(typeof(CaptionEditBox)));
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Identifies the Parameter dependency property.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(IParameter), typeof(CaptionEditBox),
            new UIPropertyMetadata(null, OnParameterPropertyChanged));

        /// <summary>
        /// Identifies the TextAlignment dependency property.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(CaptionEditBox),
            new UIPropertyMetadata(TextAlignment.Left));

        /// <summary>
        /// Identifies the DefaultCaption dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultCaptionProperty =
            DependencyProperty.Register("DefaultCaption", typeof(string), typeof(CaptionEditBox),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Identifies the WatermarkText dependency property.
        /// </summary>
        internal static readonly DependencyProperty WatermarkTextProperty =
            DependencyProperty.Register("WatermarkText", typeof(string), typeof(CaptionEditBox),
            new UIPropertyMetadata(string.Empty));

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the <see cref="IParameter"/> whose Caption that will be presented and edited.
        /// </summary>
        public IParameter Parameter
        {
            get { return (IParameter)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the horizontal alignment of the contents of the control.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }
        
        /// <summary>
        /// Gets the caption of the <see cref="Parameter"/> before any editing, if present.
        /// </summary>
        public string DefaultCaption
        {
            get { return (string)GetValue(DefaultCaptionProperty); }
            set { SetValue(DefaultCaptionProperty, value); }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets the watermark text that reflects the default caption of the <see cref="Parameter"/>. This is a
        /// dependency property.
        /// </summary>
        internal string WatermarkText
        {
            get { return (string)GetValue(WatermarkTextProperty); }
            set { SetValue(WatermarkTextProperty, value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Ensures the proper visual appearance exists when the object is initialized.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must name its text box PART_TextBox; under any other name or type the
            // lookup yields null and edits are saved only by the binding's own trigger.
            var textBox = Template.FindName("PART_TextBox", this) as TextBox;

            if (textBox != null)
            {
                // The handler is static, so subscribing it twice adds a second delegate and the
                // source update runs twice for each focus loss.
                textBox.LostFocus += OnTextBox_LostFocus;
            }
        }

        #endregion
        
        #region WPF event handlers

        /// <summary>
        /// Handles the LostFocus event of edit box template, attempting to update the target of the
        /// binding expression.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private static void OnTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // A text box with a literal Text rather than a binding has no expression, and the
                // update is skipped.
                BindingExpression be = textBox.GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    // The source is written only when focus leaves; with a binding trigger of
                    // LostFocus this repeats an update that already happened.
                    be.UpdateSource();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called when the Parameter dependency property changes.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The DependencyProperty update event.</param>
        private static void OnParameterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as CaptionEditBox;
            var parameter = e.NewValue as IParameter;

            // A null new value leaves DefaultCaption and WatermarkText holding the previous
            // parameter's values rather than clearing them.
            if (instance != null && parameter != null)
            {
                instance.DefaultCaption = GetDefaultCaption(parameter);
                // GetDefaultCaption returns null when the parameter has no string "Caption"
                // property; the watermark then stays as it was rather than showing a null caption.
                if (instance.DefaultCaption != null)
                {
                    // The format string is expected to hold a {0} slot for the caption; a format
                    // with a higher index throws a FormatException here.
                    instance.WatermarkText = string.Format(SR.CaptionEditingWatermarkFormat, instance.DefaultCaption);
                }
            }
        }

        /// <summary>
        /// Get the default Caption of the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter to retrieve the default Caption for.</param>
        /// <returns>The default Caption of the specified <paramref name="parameter"/>.</returns>
        private static string GetDefaultCaption(IParameter parameter)
        {
            if (parameter != null)
            {
                // The direct cast throws InvalidCastException for a parameter that does not also
                // implement IPropertyAccessor, while a missing or non-string property only gives
                // null.
                var caption = parameter.Property("Caption") as IStringProperty;
                if (caption != null)
                {
                    // BaseValue is taken as the caption before editing, which is why it serves as
                    // the hint and not the edited value.
                    return caption.BaseValue;
                }
            }

            return null;
        }

        #endregion
    }
}
