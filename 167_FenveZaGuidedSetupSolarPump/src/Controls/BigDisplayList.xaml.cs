/*
 * A WPF user control whose code-behind only registers bindable properties for its XAML: the
 * collection of parameter view models, a font size, the list orientation and a maximum width. None
 * of them has a change or coerce callback, so the control reacts to new values only through its
 * XAML bindings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    public partial class BigDisplayList : UserControl
    {
        /// <summary>
        /// Defaults to null. Assigning a different collection replaces the reference, and the
        /// code-behind does no work on it.
        /// </summary>
        public static readonly DependencyProperty ParameterDataProperty = DependencyProperty.Register(
            "ParameterData",
            typeof(IEnumerable<IParameterViewModel>),
            typeof(BigDisplayList),
            new PropertyMetadata(null));

        /// <summary>
        /// The default of 24 matches the ParFontSize default in BigDisplay and BigDisplayPar.
        /// </summary>
        public static readonly DependencyProperty UserFontSizeProperty =
            DependencyProperty.Register(nameof(UserFontSize), typeof(int), typeof(BigDisplayList), new PropertyMetadata(24));

        /// <summary>
        /// The default metadata value is the default Orientation, unless a binding or an explicit
        /// value sets another.
        /// </summary>
        public static readonly DependencyProperty UserListOrientationProperty =
            DependencyProperty.Register(nameof(UserListOrientation), typeof(Orientation), typeof(BigDisplayList),
                new PropertyMetadata(default(Orientation)));

        /// <summary>
        /// Held as int, not double; the default 245 matches BigDisplayPar's ControlMaxWidth
        /// default.
        /// </summary>
        public static readonly DependencyProperty UserMaxWidthProperty =
            DependencyProperty.Register(nameof(UserMaxWidth), typeof(int), typeof(BigDisplayList), new PropertyMetadata(245));

        public BigDisplayList()
        {
            InitializeComponent();
        }

        public IEnumerable<IParameterViewModel> ParameterData
        {
            get => (IEnumerable<IParameterViewModel>)GetValue(ParameterDataProperty);
            set => SetValue(ParameterDataProperty, value);
        }

        public int UserFontSize
        {
            get => (int)GetValue(UserFontSizeProperty);
            set => SetValue(UserFontSizeProperty, value);
        }

        public Orientation UserListOrientation
        {
            get => (Orientation)GetValue(UserListOrientationProperty);
            set => SetValue(UserListOrientationProperty, value);
        }

        public int UserMaxWidth
        {
            get => (int)GetValue(UserMaxWidthProperty);
            set => SetValue(UserMaxWidthProperty, value);
        }
    }
}
