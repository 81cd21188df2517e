using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon toggle button. A click toggles it and runs its Command; a checkable command parameter
    /// (one is given when the caller sets none) carries the state before the click, and a command that
    /// marks it handled sets the state, also whenever the button asks whether the command can execute.
    /// </summary>
    [Export(typeof(IRibbonToggleButtonControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonToggleButtonControl : ToggleButton, IRibbonToggleButtonControl
    {
        private readonly RibbonControlCommand _command;
        private Uri _imageUri;

        public RibbonToggleButtonControl()
        {
            _command = new RibbonControlCommand(this) { Parameter = new CheckableCommandParameter() };
        }

        public event EventHandler<CheckChangedArg> CheckStateChanged;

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

        public Uri ImageUri
        {
            get { return _imageUri; }
            set
            {
                _imageUri = value;
                ImageSourceLarge = value == null ? null : new BitmapImage(value);
            }
        }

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

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsCheckedProperty)
            {
                CheckStateChanged?.Invoke(this, new CheckChangedArg(IsChecked));
            }
        }
    }
}
