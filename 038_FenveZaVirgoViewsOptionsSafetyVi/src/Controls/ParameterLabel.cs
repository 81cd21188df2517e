/*
 * A lookless control that holds an ISafetyParameter and a caption suffix for the template of its
 * theme style to render. It has no logic beyond these two dependency properties and a default
 * minimum width.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class ParameterLabel : Control
    {
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(ISafetyParameter), typeof(ParameterLabel), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null, so there is no suffix unless one is set or bound.
        /// </summary>
        public static readonly DependencyProperty CaptionSuffixProperty = DependencyProperty.Register("CaptionSuffix", typeof(string), typeof(ParameterLabel), new PropertyMetadata(null));

        static ParameterLabel()
        {
            // Lets WPF find the theme style keyed by this type, which supplies the visual tree.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterLabel), new FrameworkPropertyMetadata(typeof(ParameterLabel)));
            // Sets this type's default MinWidth to 30 device-independent units; a style or local
            // value can still change it.
            MinWidthProperty.OverrideMetadata(typeof(ParameterLabel), new FrameworkPropertyMetadata(30D));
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
    }

}
