/*
 * Code-behind for the combined motor and feedback setup page. It creates the view model from the
 * page's device, settings, parameters and arguments, then hides tabs. Two rules decide which tabs
 * are hidden: the device product, and any arguments that ask for a tab to be hidden. Tabs are only
 * ever collapsed here, never made visible again.
 */
using FenveZa.UICommon;
using System.Linq;
using MotorAndFeedbackSetupView.ViewModels;
using FenveZa.Connect.Extensions;
using FenveZa.DeviceSelectionControls;
using FenveZa.FeedbackSetup.Views;
using FenveZa.MotorSetup.Views;
using System.Windows.Controls;
using FenveZa.Devices;
using System.Windows;

namespace FenveZa.MotorAndFeedbackSetup.Views
{
    /// <summary>
    /// Interaction logic for MotorAndFeedbackSetupView.xaml
    /// </summary>
    public partial class MotorAndFeedbackSetupView : ToolViewsView
    {
        public MotorAndFeedbackSetupView()
        {
            InitializeComponent();

            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        protected override void SetViewModel()
        {
            ViewModel = new MotorAndFeedbackSetupViewModel(Device, Settings, Parameters, ViewArguments);

            // On this product the thermistor and feedback tabs are collapsed whatever the view
            // arguments say.
            if (Device.Classifier.IsOneOf(Products.UNIDRIVE_M70X))
            {
                ThermistorTab.Visibility = Visibility.Collapsed;
                FeedbackTab.Visibility = Visibility.Collapsed;
            }
            
            if (ViewArguments != null)
            {
                foreach (var arg in ViewArguments)
                {
                    // Keys containing ".Hide." act only when their value is the boolean true;
                    // false or non-bool values are ignored.
                    if (arg.Key.Contains(".Hide."))
                    {
                        var value = arg.Value;
                        if (value is bool hideTab && hideTab)
                        {
                            // For example, a key "X.Hide.FeedbackTab" set to true gives the
                            // segment "FeedbackTab". That segment passes the "tab" check and
                            // collapses the TabItem named FeedbackTab.
                            var split = arg.Key.Split('.');
                            var propertyName = split.LastOrDefault();
                            if (string.IsNullOrEmpty(propertyName) == false)
                            {
                                // The "tab" check ignores case, but the match against the TabItem
                                // Name below is case-sensitive.
                                if (propertyName.ToLower().Contains("tab"))
                                {
                                    var tab = MainTabControl.Items
                                   .OfType<TabItem>()
                                   .FirstOrDefault(t => t.Name == propertyName);
                                    // A name that matches no tab is ignored without error.
                                    if (tab != null)
                                    {
                                        tab.Visibility = Visibility.Collapsed;
                                    }
                                }                                
                            }
                        }
                    }
                }
            }
        }
    }
}
