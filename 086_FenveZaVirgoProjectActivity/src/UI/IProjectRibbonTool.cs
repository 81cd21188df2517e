/*
 * A ribbon tool's image, text, tool tip, group name and WPF command.
 */
using System;
using System.Windows.Input;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    public interface IProjectRibbonTool
    {
        Uri ImageUri { get; }

        string Text { get; }

        string ToolTip { get; }

        string Group { get; }

        ICommand Command { get; }
    }
}
