using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon check box: a click toggles IsChecked and runs its Command with its CommandParameter;
    /// it is enabled while the command can execute. The ribbon check box has no image, so ImageUri is
    /// only kept.
    /// </summary>
    [Export(typeof(IRibbonCheckBoxControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonCheckBoxControl : CheckBox, IRibbonCheckBoxControl
    {
        private readonly RibbonControlCommand _command;

        public RibbonCheckBoxControl()
        {
            _command = new RibbonControlCommand(this);
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public bool? IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value == true); }
        }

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

        /// <summary>
        /// The click has already toggled IsChecked, so the state before it is the opposite.
        /// </summary>
        protected override void OnClick()
        {
            _command.Execute(IsChecked != true);
        }
    }
}
