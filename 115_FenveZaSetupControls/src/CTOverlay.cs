/*
 * Wraps content with an overlay whose shown state is the IsOverlayActive dependency property. That
 * property binds two-way by default, so opening and closing flow back to a bound source. Every
 * change of it is forwarded to the virtual OnActiveChanged. ShowOverlay, CloseOverlay and
 * CloseCommand all work by setting it, so subclasses can react in one place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.Common.Utils.MVVM.Commands;

namespace FenveZa.Setup.Controls
{
    public class CTOverlay : ContentControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The default is half-transparent gray. As a metadata default, this one brush instance is
        /// shared by every overlay that doesn't set its own.
        /// </summary>
        public static readonly DependencyProperty OverlayBackgroundProperty =
                DependencyProperty.Register("OverlayBackground", typeof(Brush), typeof(CTOverlay),
                    new PropertyMetadata(new SolidColorBrush(Colors.Gray) { Opacity = 0.5 }));

        public static readonly DependencyProperty IsOverlayActiveProperty =
            DependencyProperty.Register("IsOverlayActive", typeof(bool), typeof(CTOverlay),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsActiveChanged));


        public Brush OverlayBackground
        {
            get { return (Brush)GetValue(OverlayBackgroundProperty); }
            set { SetValue(OverlayBackgroundProperty, value); }
        }

        public bool IsOverlayActive
        {
            get { return (bool)GetValue(IsOverlayActiveProperty); }
            set { SetValue(IsOverlayActiveProperty, value); }
        }

        /// <summary>
        /// Created once per instance in the constructor and wired to the virtual CloseOverlay, so
        /// overriding CloseOverlay changes what the command does.
        /// </summary>
        public ICommand CloseCommand { get; }

        public CTOverlay()
        {
            CloseCommand = new DelegateCommand(CloseOverlay);
        }

        static CTOverlay()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTOverlay), new FrameworkPropertyMetadata(typeof(CTOverlay)));
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered as bool.
            if (d is CTOverlay o)
                o.OnActiveChanged((bool)e.NewValue);
        }


        #region Virtual Methods
        protected virtual void OnActiveChanged(bool newValue)
        {

        }

        protected virtual void CloseOverlay()
        {
            // SetCurrentValue changes the value without replacing a binding on the property, so a
            // two-way binding stays in place and receives false.
            SetCurrentValue(IsOverlayActiveProperty, false);
        }

        protected virtual void ShowOverlay()
        {
            SetCurrentValue(IsOverlayActiveProperty, true);
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion
    }
}
