/*
 * Extends CTPanel with dependency properties that describe a notification: its kind, title, header
 * form and visibility, orientation, whether it has an icon, and an optional action given as a
 * command plus text. None of these properties has a change callback, so they take effect only
 * through styles, templates and bindings that read them. The class also implements
 * INotifyPropertyChanged with a SetField helper for plain backing-field properties, separate from
 * dependency-property notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenveZa.Setup.Controls
{
    public class CTNotificationPanel : CTPanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults: None for the type, Title for the header form, Visible for the header,
        /// Horizontal for orientation, false for HasIcon, and null for the title, command and text.
        /// </summary>
        public static readonly DependencyProperty NotificationTypeProperty =
            DependencyProperty.Register("NotificationType", typeof(CTNotificationType), typeof(CTNotificationPanel),
                new PropertyMetadata(CTNotificationType.None));

        public static readonly DependencyProperty NotificationTitleProperty =
            DependencyProperty.Register("NotificationTitle", typeof(string), typeof(CTNotificationPanel),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderTypeProperty =
            DependencyProperty.Register("HeaderType", typeof(CTHeaderType), typeof(CTNotificationPanel),
                new PropertyMetadata(CTHeaderType.Title));

        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(CTNotificationPanel), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CTNotificationPanel), new PropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty HasIconProperty =
            DependencyProperty.Register("HasIcon", typeof(bool), typeof(CTNotificationPanel), new PropertyMetadata(false));

        /// <summary>
        /// ActionCommand and ActionText are independent: either can be set without the other, and
        /// both default to null.
        /// </summary>
        public static readonly DependencyProperty ActionCommandProperty =
            DependencyProperty.Register("ActionCommand", typeof(ICommand), typeof(CTNotificationPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty ActionTextProperty =
            DependencyProperty.Register("ActionText", typeof(string), typeof(CTNotificationPanel), new PropertyMetadata(null));

        public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        public string ActionText
        {
            get { return (string)GetValue(ActionTextProperty); }
            set { SetValue(ActionTextProperty, value); }
        }

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }


        public bool HasIcon
        {
            get { return (bool)GetValue(HasIconProperty); }
            set { SetValue(HasIconProperty, value); }
        }

        public string NotificationTitle
        {
            get { return (string)GetValue(NotificationTitleProperty); }
            set { SetValue(NotificationTitleProperty, value); }
        }

        public CTNotificationType NotificationType
        {
            get { return (CTNotificationType)GetValue(NotificationTypeProperty); }
            set { SetValue(NotificationTypeProperty, value); }
        }



        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public CTHeaderType HeaderType
        {
            get { return (CTHeaderType)GetValue(HeaderTypeProperty); }
            set { SetValue(HeaderTypeProperty, value); }
        }


        /// <summary>
        /// Makes WPF look up a theme style keyed by CTNotificationPanel rather than CTPanel's,
        /// since each type in this chain overrides the key.
        /// </summary>
        static CTNotificationPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTNotificationPanel),
                new FrameworkPropertyMetadata(typeof(CTNotificationPanel)));
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When propertyName is omitted, CallerMemberName fills it with the calling member's name.
        /// The event is raised only if a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default, which is reference equality for
        /// reference types that don't override Equals. Example: a field holding 3 set to 3 returns
        /// false and raises nothing. Set to 4, the field is assigned, PropertyChanged is raised
        /// with the caller's name, and true is returned.
        /// </summary>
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
