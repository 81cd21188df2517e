using System.Windows;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters
{
    /// <summary>
    /// A Freezable inherits the data context even where it is not in the visual tree, so a converter
    /// parameter can carry the data it needs through DataContext.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));

        public object DataContext
        {
            get => GetValue(DataContextProperty);
            set => SetValue(DataContextProperty, value);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
