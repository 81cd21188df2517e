using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using System.Windows.Input;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon combo box listing ItemsSource; choosing an item runs its Command with its
    /// CommandParameter, and it is enabled while the command can execute. The plain combo box shows
    /// neither label nor image, so Label and ImageUri are only kept.
    /// </summary>
    [Export(typeof(IRibbonComboControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonComboControl : ComboBox, IRibbonComboControl
    {
        private readonly RibbonControlCommand _command;

        public RibbonComboControl()
        {
            _command = new RibbonControlCommand(this);
        }

        public string Label { get; set; }

        public ICommand Command
        {
            get { return _command.Command; }
            set { _command.Command = value; }
        }

        public object CommandParameter
        {
            get { return _command.Parameter; }
            set { _command.Parameter = value; }
        }

        public Uri ImageUri { get; set; }

        Margin IRibbonControl.Margin
        {
            get { return new Margin(base.Margin.Left, base.Margin.Top, base.Margin.Right, base.Margin.Bottom); }
            set { base.Margin = new Thickness(value.Left, value.Top, value.Right, value.Bottom); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            _command.Execute();
        }
    }
}
