using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Common.DriveControls.Views
{
    /// <summary>
    /// Inverter of a logic signal: the bubble on a gate input or output. Its DataContext is the
    /// boolean invert parameter; the bubble shows when the parameter is set, and a click toggles it.
    /// </summary>
    public class InverterUC : UserControl
    {
        /// <summary>
        /// The button the user clicks to toggle the inversion
        /// </summary>
        private readonly ToggleButton _toggle;

        /// <summary>
        /// The inversion bubble
        /// </summary>
        private readonly Ellipse _bubble;

        /// <summary>
        /// The invert parameter (the DataContext)
        /// </summary>
        private IParameter _parameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="InverterUC"/> class.
        /// </summary>
        public InverterUC()
        {
            _bubble = new Ellipse { Width = 10, Height = 10, Stroke = Brushes.Black, StrokeThickness = 1, Fill = Brushes.White };
            _toggle = new ToggleButton { Content = _bubble, Width = 16, Height = 16, VerticalAlignment = VerticalAlignment.Center };
            _toggle.Click += OnToggleClick;
            Content = _toggle;
            DataContextChanged += OnDataContextChanged;
            Refresh();
        }

        /// <summary>
        /// Follows the parameter given as DataContext
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_parameter != null)
            {
                _parameter.PropertyChanged -= OnParameterPropertyChanged;
            }

            _parameter = e.NewValue as IParameter;
            if (_parameter != null)
            {
                _parameter.PropertyChanged += OnParameterPropertyChanged;
            }

            Refresh();
        }

        /// <summary>
        /// The parameter's value may change from the drive, off the UI thread
        /// </summary>
        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Value")
            {
                Dispatcher.BeginInvoke(Refresh);
            }
        }

        /// <summary>
        /// Writes the toggled state to the parameter
        /// </summary>
        private void OnToggleClick(object sender, RoutedEventArgs e)
        {
            if (_parameter != null)
            {
                _parameter.Value = new PValue(_toggle.IsChecked == true);
            }

            Refresh();
        }

        /// <summary>
        /// Shows the parameter's state
        /// </summary>
        private void Refresh()
        {
            bool isInverted = _parameter != null && _parameter.Value.AsBool;
            _toggle.IsEnabled = _parameter != null;
            _toggle.IsChecked = isInverted;
            _bubble.Visibility = isInverted ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
