using System.Windows;

namespace FenveZa.Setup.Controls.Help
{
    /// <summary>
    /// Attached properties that give an element context help: the help topic id, the help source
    /// it is found in, an optional context object and the trigger that shows it. An element has
    /// help when its HelpId is set.
    /// </summary>
    public static class ControlContextHelp
    {
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(string), typeof(ControlContextHelp), new PropertyMetadata(null));

        public static readonly DependencyProperty HelpSourceProperty =
            DependencyProperty.RegisterAttached("HelpSource", typeof(string), typeof(ControlContextHelp), new PropertyMetadata(null));

        public static readonly DependencyProperty HelpContextProperty =
            DependencyProperty.RegisterAttached("HelpContext", typeof(object), typeof(ControlContextHelp), new PropertyMetadata(null));

        public static readonly DependencyProperty HelpTriggerProperty =
            DependencyProperty.RegisterAttached("HelpTrigger", typeof(HelpTriggers), typeof(ControlContextHelp), new PropertyMetadata(HelpTriggers.None));

        public static string GetHelpId(DependencyObject d) => (string)d.GetValue(HelpIdProperty);
        public static void SetHelpId(DependencyObject d, string value) => d.SetValue(HelpIdProperty, value);

        public static string GetHelpSource(DependencyObject d) => (string)d.GetValue(HelpSourceProperty);
        public static void SetHelpSource(DependencyObject d, string value) => d.SetValue(HelpSourceProperty, value);

        public static object GetHelpContext(DependencyObject d) => d.GetValue(HelpContextProperty);
        public static void SetHelpContext(DependencyObject d, object value) => d.SetValue(HelpContextProperty, value);

        public static HelpTriggers GetHelpTrigger(DependencyObject d) => (HelpTriggers)d.GetValue(HelpTriggerProperty);
        public static void SetHelpTrigger(DependencyObject d, HelpTriggers value) => d.SetValue(HelpTriggerProperty, value);

        public static bool IsHelpDefined(DependencyObject d)
        {
            return d != null && !string.IsNullOrEmpty(GetHelpId(d));
        }
    }
}
