/*
 * Keeps a toggle button's IsChecked and its SideSelected value in step, with Right matching
 * checked and Left matching unchecked. A change to SideSelected sets IsChecked through the
 * property callback, and the Checked and Unchecked handlers set SideSelected back. The round trip
 * stops because a dependency property raises its callback only when the value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace FenveZa.Setup.Controls
{
    public class CTSplitButton : System.Windows.Controls.Primitives.ToggleButton, INotifyPropertyChanged
    {
        #region DependencyProperties
        public static DependencyProperty LeftImageSourceProperty =
            DependencyProperty.Register(nameof(LeftImageSource), typeof(ImageSource), typeof(CTSplitButton));

        public static DependencyProperty RightImageSourceProperty =
            DependencyProperty.Register(nameof(RightImageSource), typeof(ImageSource), typeof(CTSplitButton));

        /// <summary>
        /// Binds two-way by default, so a toggle made by clicking flows back to a bound source.
        /// </summary>
        public static DependencyProperty SideSelectedProperty =
            DependencyProperty.Register(nameof(SideSelected), typeof(SelectionSideEnum), typeof(CTSplitButton),
                new FrameworkPropertyMetadata(SelectionSideEnum.Left, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnSideSelectedChanged));

        private static void OnSideSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CTSplitButton)d).SetCurrentValue(IsCheckedProperty, (SelectionSideEnum)e.NewValue == SelectionSideEnum.Right);
        }

        public ImageSource LeftImageSource
        {
            get => (ImageSource)GetValue(LeftImageSourceProperty);
            set => SetValue(LeftImageSourceProperty, value);
        }

        public ImageSource RightImageSource
        {
            get => (ImageSource)GetValue(RightImageSourceProperty);
            set => SetValue(RightImageSourceProperty, value);
        }

        public SelectionSideEnum SideSelected
        {
            get => (SelectionSideEnum)GetValue(SideSelectedProperty);
            set => SetValue(SideSelectedProperty, value);
        }

        #endregion

        private SelectionSideEnum _sideSelected;

        #region Enums

        public enum SelectionSideEnum
        {
            Left,
            Right
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Constructors
        public CTSplitButton()
        {
            Checked += CTSplitButton_Checked;
            Unchecked += CTSplitButton_Unchecked;
            // The default Left never raises the change callback, so the constructor sets IsChecked
            // to match it (false) itself.
            SetCurrentValue(IsCheckedProperty, SideSelected == SelectionSideEnum.Right);
        }

        static CTSplitButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTSplitButton),
                new FrameworkPropertyMetadata(typeof(CTSplitButton)));
        }
        #endregion

        private void CTSplitButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // SetCurrentValue keeps any two-way binding on SideSelected in place while the click
            // updates it.
            if (sender is CTSplitButton)
                SetCurrentValue(SideSelectedProperty, SelectionSideEnum.Left);
        }

        private void CTSplitButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CTSplitButton)
                SetCurrentValue(SideSelectedProperty, SelectionSideEnum.Right);
        }
    }
}
