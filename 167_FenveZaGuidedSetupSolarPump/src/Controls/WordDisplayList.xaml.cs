/*
 * A WPF user control whose code-behind only registers two bindable properties for its XAML: the
 * collection of parameter view models and the list orientation. Neither has a change callback, so
 * the values are used only through the XAML bindings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    public partial class WordDisplayList : UserControl
    {
        /// <summary>
        /// Defaults to null; the code-behind does no work when a new collection is assigned.
        /// </summary>
        public static readonly DependencyProperty ParameterDataProperty = DependencyProperty.Register(
            "ParameterData",
            typeof(IEnumerable<IParameterViewModel>),
            typeof(WordDisplayList),
            new PropertyMetadata(null));

        /// <summary>
        /// The default metadata value is the default Orientation, as the property type Orientation
        /// is a value type.
        /// </summary>
        public static readonly DependencyProperty UserListOrientationProperty =
            DependencyProperty.Register(nameof(UserListOrientation), typeof(Orientation), typeof(WordDisplayList),
                new PropertyMetadata(default(Orientation)));

        public WordDisplayList()
        {
            InitializeComponent();
        }

        public IEnumerable<IParameterViewModel> ParameterData
        {
            get => (IEnumerable<IParameterViewModel>)GetValue(ParameterDataProperty);
            set => SetValue(ParameterDataProperty, value);
        }

        public Orientation UserListOrientation
        {
            get => (Orientation)GetValue(UserListOrientationProperty);
            set => SetValue(UserListOrientationProperty, value);
        }
    }
}
