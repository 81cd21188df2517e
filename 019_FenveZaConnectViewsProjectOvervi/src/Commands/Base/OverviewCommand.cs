namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    using System;
    using System.Windows.Input;

    using FenveZa.Connect.Views.ProjectOverview.Addresses;
    using FenveZa.Connect.Views.ProjectOverview.Drives;

    /// <summary>
    /// Base for overview commands; by default it needs a DriveOverview with a connection.
    /// </summary>
    internal abstract class OverviewCommand : ICommand
    {
        public string Text { get; protected set; }

        public string ToolTip { get; protected set; }

        public Uri ImageUri { get; protected set; }

        public virtual bool CanExecute(object context)
        {
            var driveOverview = context as DriveOverview;
            return driveOverview != null && driveOverview.DriveConnection != null;
        }

        public abstract void Execute(object parameter);

        /// <summary>
        /// When C# creates an event, it creates a private EventHandler which is kept hidden from external classes.
        /// In this event, we are implementing only the add/remove methods and linking the CommandManager events
        /// to be exposed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested makes WPF re-query CanExecute whenever
            // it re-evaluates commands.
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
