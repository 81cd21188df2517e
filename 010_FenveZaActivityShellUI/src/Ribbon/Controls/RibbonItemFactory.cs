/*
 * Creates ribbon items by resolving the requested type from Core.IoC. The overloads then fill in a
 * label, or a Command's text, tooltip and image, when the instance implements the matching ribbon
 * interface. The factory is exported through MEF as IRibbonItemFactory.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.ComponentModel.Composition;
using Command = FenveZa.ActivityShell.Commands.Command;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    [Export(typeof(IRibbonItemFactory))]
    public class RibbonItemFactory : IRibbonItemFactory
    {
        public T Create<T>()
        {
            return Core.IoC.TryGetInstance<T>();
        }

        public T Create<T>(String Label)
        {
            T control = Create<T>();
            // Types that are not IRibbonItem come back without the label.
            if (control is IRibbonItem)
            {
                (control as IRibbonItem).Label = Label;
            }
            return control;
        }

        public T Create<T>(Command command)
        {
            T control = Create<T>();

            // Only IRibbonControl instances are bound to the command; others are returned as
            // resolved.
            IRibbonControl ribbonControl = control as IRibbonControl;

            if (ribbonControl != null)
            {
                ribbonControl.Command = command;
                ribbonControl.Label = command.Text;
                ribbonControl.ToolTip = command.ToolTip;
                ribbonControl.ImageUri = Commands.Utils.CommandImageService.GetCommandImageUri(command);

                return (T)ribbonControl;
            }

            return control;
        }
        public IRibbonItem CreatePopulatedControl(String ControlID, Object Parameter)
        {
            return null;
        }
    }
}
