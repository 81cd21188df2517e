using System.Windows;
using System.Windows.Controls;
using FenveZa.Parameters;
using FenveZa.Virgo.Common.DriveControls.Enums;

namespace FenveZa.Virgo.Common.DriveControls.Views
{
    /// <summary>
    /// Interaction logic for OutputParameterDisplay.xaml
    /// </summary>
    public partial class OutputParameterDisplay
    {
        /// <summary>
        /// Identifies the Parameter dependency property
        /// </summary>
        public static readonly DependencyProperty OutputProperty = DependencyProperty.Register(
        "Parameter", typeof(IParameter), typeof(OutputParameterDisplay),
        new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Identifies the ParameterDisplayFormat dependency property
        /// </summary>
        public static readonly DependencyProperty ParameterDisplayFormatProperty = DependencyProperty.Register(
        "ParameterDisplayFormat", typeof(Format), typeof(OutputParameterDisplay),
        new FrameworkPropertyMetadata(Format.Numeric));

        /// <summary>
        /// Identifies the CustomDisplayFormat dependency property
        /// </summary>
        public static readonly DependencyProperty CustomDisplayFormatProperty = DependencyProperty.Register(
        "CustomDisplayFormat", typeof(string), typeof(OutputParameterDisplay),
        new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputParameterDisplay"/> class.
        /// </summary>
        public OutputParameterDisplay()
        {
            // The named parts of the XAML exist only after this call, so it runs before anything
            // else here.
            InitializeComponent();
            // Bindings in the XAML resolve against the control's own Parameter,
            // ParameterDisplayFormat and CustomDisplayFormat properties, so a DataContext set by a
            // parent does not reach them.
            DataContext = this;
        }

        /// <summary>
        /// Gets or sets parameter value to be displayed
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public IParameter Parameter
        {
            // The backing property is registered under the name "Parameter", so bindings and
            // styles use that name even though the field is called OutputProperty.
            get { return (IParameter)GetValue(OutputProperty); }
            set { SetValue(OutputProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating how to display the parameter e.g. text, percentage, numeric, unit
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public Format ParameterDisplayFormat
        {
            // Falls back to Format.Numeric when nothing has been set.
            get { return (Format)GetValue(ParameterDisplayFormatProperty); }
            set { SetValue(ParameterDisplayFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the custom display format
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public string CustomDisplayFormat
        {
            // Null unless a caller sets it.
            get { return (string)GetValue(CustomDisplayFormatProperty); }
            set { SetValue(CustomDisplayFormatProperty, value); }
        }
    }
}
