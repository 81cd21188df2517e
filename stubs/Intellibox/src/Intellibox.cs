// Stand-in for Intellibox's FeserWard.Controls.Intellibox: a search box that asks its results provider for the text
// typed, lists what it finds and makes the one picked its selected item.
using System;
using System.Windows;
using System.Windows.Controls;

namespace FeserWard.Controls
{
    /// <summary>
    /// Each text change asks DataProvider for up to MaxResults matches of the typed text and lists
    /// them, and each picked entry is copied into SelectedItem, which binds two-way by default.
    /// </summary>
    public class Intellibox : UserControl
    {
        public static readonly DependencyProperty DataProviderProperty = DependencyProperty.Register(
            nameof(DataProvider), typeof(IIntelliboxResultsProvider), typeof(Intellibox), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(Intellibox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty MaxResultsProperty = DependencyProperty.Register(
            nameof(MaxResults), typeof(int), typeof(Intellibox), new PropertyMetadata(50));

        private readonly TextBox _text = new TextBox();
        private readonly ListBox _results = new ListBox { MaxHeight = 200 };

        public Intellibox()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_text, Dock.Top);
            panel.Children.Add(_text);
            panel.Children.Add(_results);
            Content = panel;

            _text.TextChanged += (sender, args) => Search();
            _results.SelectionChanged += (sender, args) =>
            {
                if (_results.SelectedItem != null) SelectedItem = _results.SelectedItem;
            };
        }

        /// <summary>Raised after each search has listed its results.</summary>
        public event Action SearchCompleted;

        public IIntelliboxResultsProvider DataProvider
        {
            get => (IIntelliboxResultsProvider)GetValue(DataProviderProperty);
            set => SetValue(DataProviderProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int MaxResults
        {
            get => (int)GetValue(MaxResultsProperty);
            set => SetValue(MaxResultsProperty, value);
        }

        private void Search()
        {
            _results.ItemsSource = DataProvider?.DoSearch(_text.Text ?? string.Empty, MaxResults, null);
            SearchCompleted?.Invoke();
        }
    }
}
