/*
 * Supplies a list box whose items can surface context help found inside their own content.
 * CTListBox makes each generated container a CTListBoxItem. When SeekHelpTag is true, the item
 * searches its ContentPresenter's visual tree, once the presenter has loaded, for the first
 * element with help defined through ControlContextHelp. It binds the template's HelpBlob to that
 * element's help id, source and context, moves the element's help trigger onto the blob and shows
 * the blob. The search reruns whenever the template is applied or SeekHelpTag changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.Setup.Controls.Help;

namespace FenveZa.Setup.Controls
{
    public class CTListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CTListBoxItem();
        }

        static CTListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTListBox),
                new FrameworkPropertyMetadata(typeof(CTListBox)));
        }
    }

    public class CTListBoxItem : ListBoxItem, INotifyPropertyChanged
    {
        private FrameworkElement _helpBlob;
        /// <summary>
        /// The element whose help trigger was last moved to the blob, and that trigger's original
        /// value. The cache is needed because the element's own trigger is set to None after the
        /// move, so reading it again on a rerun would give None.
        /// </summary>
        private DependencyObject _helpTagSource;
        private object _helpTrigger;

        public static readonly DependencyProperty SeekHelpTagProperty =
            DependencyProperty.Register("SeekHelpTag", typeof(bool), typeof(CTListBoxItem), new PropertyMetadata(false, OnSeekHelpChanged));

        public bool SeekHelpTag
        {
            get { return (bool)GetValue(SeekHelpTagProperty); }
            set { SetValue(SeekHelpTagProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Null when the template has no HelpBlob part, in which case TrySeekHelp does nothing.
            _helpBlob = GetTemplateChild("HelpBlob") as FrameworkElement;

            TrySeekHelp();
        }

        private void TrySeekHelp()
        {
            if (_helpBlob != null)
            {
                // Starts from a hidden blob. SetValue also replaces the id and source bindings
                // left by an earlier search.
                _helpBlob.SetValue(ControlContextHelp.HelpIdProperty, null);
                _helpBlob.SetValue(ControlContextHelp.HelpSourceProperty, null);
                _helpBlob.SetValue(ControlContextHelp.HelpTriggerProperty, HelpTriggers.None);
                _helpBlob.Visibility = Visibility.Collapsed;

                if (SeekHelpTag)
                {
                    if (GetTemplateChild("ContentPresenter") is ContentPresenter presenter)
                    {
                        // The presenter's visual children exist only after it has loaded, so for
                        // an unloaded presenter the search waits for its Loaded event.
                        if (presenter.IsLoaded)
                            FindHelpTagInContent(presenter, null);
                        else
                            presenter.Loaded += FindHelpTagInContent;
                    }
                }
            }
        }


        private void FindHelpTagInContent(object sender, RoutedEventArgs e)
        {
            if (sender is ContentPresenter presenter)
            {
                // Unsubscribes first, so a deferred search runs once per subscription and not on
                // every later load.
                presenter.Loaded -= FindHelpTagInContent;
                var ctrl = FindHelpTag(presenter);
                if (ctrl != null)
                {
                    _helpBlob.SetBinding(ControlContextHelp.HelpIdProperty, new Binding { Path = new PropertyPath("(0)", ControlContextHelp.HelpIdProperty), Source = ctrl });
                    _helpBlob.SetBinding(ControlContextHelp.HelpSourceProperty, new Binding { Path = new PropertyPath("(0)", ControlContextHelp.HelpSourceProperty), Source = ctrl });
                    _helpBlob.SetBinding(ControlContextHelp.HelpContextProperty, new Binding { Path = new PropertyPath("(0)", ControlContextHelp.HelpContextProperty), Source = ctrl });
                    // Example: on the first search that finds element A, A's trigger is read and
                    // cached. A rerun that finds A again keeps the cached value and ignores A's
                    // current trigger, which is now None.
                    if (!ReferenceEquals(ctrl, _helpTagSource))
                    {
                        _helpTagSource = ctrl;
                        _helpTrigger = ControlContextHelp.GetHelpTrigger(ctrl);
                    }
                    _helpBlob.SetValue(ControlContextHelp.HelpTriggerProperty, _helpTrigger);
                    ctrl.SetValue(ControlContextHelp.HelpTriggerProperty, HelpTriggers.None);
                    _helpBlob.Visibility = Visibility.Visible;
                }
            }
        }

        private static DependencyObject FindHelpTag(DependencyObject parent)
        {
            // Searches depth-first in pre-order: each child's subtree is searched before its next
            // sibling. The first match in that order wins, and a matching element's descendants
            // are never searched. Returns null when nothing matches or there are no children.
            for (var i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                if (ControlContextHelp.IsHelpDefined(child))
                {
                    return child;
                }

                var result = FindHelpTag(child);
                if (result != null)
                    return result;
            }

            return null;
        }

        static CTListBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTListBoxItem),
                new FrameworkPropertyMetadata(typeof(CTListBoxItem)));
        }

        private static void OnSeekHelpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CTListBoxItem item)
                item.TrySeekHelp();
        }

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
