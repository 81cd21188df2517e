/*
 * A lookless control whose theme style, keyed by its own type, renders and edits a
 * ScopeSelectorParameter bound through its single dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class ScopeSelectorValueEditor : Control
    {
        /// <summary>
        /// Defaults to null; the template has no parameter to show until one is set or bound.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(ScopeSelectorParameter), typeof(ScopeSelectorValueEditor), new PropertyMetadata(null));

        static ScopeSelectorValueEditor()
        {
            // Without this override the control would fall back to the Control style and render no
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScopeSelectorValueEditor), new FrameworkPropertyMetadata(typeof(ScopeSelectorValueEditor)));
        }

        public ScopeSelectorParameter Parameter
        {
            get => (ScopeSelectorParameter)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }
    }

}
