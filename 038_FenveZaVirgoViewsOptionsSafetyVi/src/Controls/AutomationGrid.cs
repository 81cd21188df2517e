/*
 * A Grid whose UI Automation peer reports it as a Group with a fixed class name and can extend its
 * automation id with an item index. When the grid is the templated content of a ContentPresenter
 * under an ItemsControl, the peer finds the presenter's content in that control's Items and
 * appends an underscore and the position. Repeated item templates therefore expose distinct ids.
 * If that lookup throws, a warning is logged and the base id is kept.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class AutomationGrid : Grid
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomGridAutomationPeer(this);
        }

        private class CustomGridAutomationPeer : FrameworkElementAutomationPeer
        {
            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            /// <summary>
            /// The owner is typed as Grid, so the pattern check in GetAutomationIdCore matches
            /// whenever this peer comes from AutomationGrid.
            /// </summary>
            public CustomGridAutomationPeer(Grid grid) : base(grid)
            {

            }

            protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
            {
                return System.Windows.Automation.Peers.AutomationControlType.Group;
            }

            protected override string GetClassNameCore()
            {
                return "AutomationGrid";
            }

            protected override string GetAutomationIdCore()
            {
                string result = base.GetAutomationIdCore();
                if (Owner is Grid grid)
                {
                    try
                    {
                        ItemsControl ancestorItemControl = grid.FindAncestor<ItemsControl>();
                        if (ancestorItemControl != null)
                        {
                            if (grid.TemplatedParent is ContentPresenter presenter)
                            {
                                object gridParameter = presenter.Content;
                                // IndexOf uses the presenter's content, which is the data item,
                                // not the grid itself; a content object that is not in Items gives
                                // -1.
                                int indexOfParameter = ancestorItemControl.Items.IndexOf(gridParameter);
                                if (indexOfParameter >= 0)
                                {

                                    // For example, a base id "ParamGrid" for the item at position
                                    // 2 becomes "ParamGrid_2"; a negative index adds no suffix.
                                    result += $"_{indexOfParameter}";
                                }
                            }
                        }
                    }
                    catch(Exception exception)
                    {
                        // Only the message is logged and the exception is not rethrown, so
                        // automation clients still receive an id.
                        Logger.Warn("Failed to adjust automation id: " + exception.Message);
                    }
                }

                return result;
            }
        }
    }
}
