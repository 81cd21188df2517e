/*
 * A user control with a Parameters dependency property, a sequence of parameter view models that
 * can be set or bound from markup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RENLEZA.Aoi.ViewModels.Parameter;

namespace RENLEZA.Aoi.CustomizeControls
{
    /// <summary>
    /// Interaction logic for ParameterViewModelControl.xaml
    /// </summary>
    public partial class ParameterViewModelControl : UserControl
    {
        /// <summary>
        /// Defaults to null and has no change callback, so nothing here reacts when a new sequence
        /// is assigned.
        /// </summary>
        public static readonly DependencyProperty ParametersProperty =
            DependencyProperty.Register("Parameters", typeof(IEnumerable<IParameterViewModel>), typeof(ParameterViewModelControl), new PropertyMetadata(null));

        public IEnumerable<IParameterViewModel> Parameters
        {
            get { return (IEnumerable<IParameterViewModel>)GetValue(ParametersProperty); }
            set { SetValue(ParametersProperty, value); }
        }

        public ParameterViewModelControl()
        {
            InitializeComponent();
        }

    }
}
