/*
 * Mirrors an element's rendered size into the attached ActualSize property so that it can be
 * bound. Setting the attached IsEnabled to true hooks one shared static SizeChanged handler onto
 * the element, and setting it to false unhooks it. The handler keeps no per-element state, so any
 * number of elements can use it at the same time.
 */
using System.Windows;
using NLog;
using static NLog.LogManager;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.BindingUtilities
{
    public class ActualSizeBinder
    {
        private static readonly Logger Logger = GetCurrentClassLogger();

        public static bool GetIsEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(FrameworkElement element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
        }

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(ActualSizeBinder),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsEnabledChanged)));

        public static Size GetActualSize(FrameworkElement element)
        {
            return (Size)element.GetValue(ActualSizeProperty);
        }

        public static void SetActualSize(FrameworkElement element, Size value)
        {
            element.SetValue(ActualSizeProperty, value);
        }

        /// <summary>
        /// Has no change callback. Until the first SizeChanged after enabling, it holds its
        /// previous or default value.
        /// </summary>
        public static readonly DependencyProperty ActualSizeProperty =
            DependencyProperty.RegisterAttached(
                "ActualSize",
                typeof(Size),
                typeof(ActualSizeBinder));

        /// <summary>
        /// WPF calls this only when IsEnabled actually changes, so the handler is added or removed
        /// once per transition. Targets that are not FrameworkElement are ignored, because
        /// SizeChanged is declared on FrameworkElement.
        /// </summary>
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                if ((bool)e.NewValue)
                {
                    Logger.Debug("Enabling binding for {0}", element.GetType().Name);
                    element.SizeChanged += OnElement_SizeChanged;
                }
                else
                {
                    Logger.Debug("Disabling binding for {0}", element.GetType().Name);
                    element.SizeChanged -= OnElement_SizeChanged;
                }
            }
        }

        private static void OnElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            Logger.Debug("Actual size of {0} changed to {1}", element.GetType().Name, e.NewSize);
            // SetCurrentValue changes the effective value without replacing a binding or local
            // value set on ActualSize, so a binding placed on it in markup keeps working after
            // every resize.
            element.SetCurrentValue(ActualSizeProperty, e.NewSize);
        }
    }
}
