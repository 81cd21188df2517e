/*
 * Defines a ribbon button that MEF exports as IRibbonButtonControl, with a new instance for each
 * import. A RibbonControlCommand built around the button holds the command and its parameter, and
 * a click hands execution to it. The image URI is loaded into the large image, and the ribbon's
 * own Margin type is copied to and from the WPF Thickness.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon button: a click runs its Command with its CommandParameter, and it is enabled while
    /// the command can execute.
    /// </summary>
    [Export(typeof(IRibbonButtonControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonButtonControl : Button, IRibbonButtonControl
    {
        /// <summary>
        /// Created in the constructor with this button as its owner; Command and CommandParameter
        /// only read and write through it.
        /// </summary>
        private readonly RibbonControlCommand _command;
        private Uri _imageUri;

        public RibbonButtonControl()
        {
            _command = new RibbonControlCommand(this);
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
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
                // Setting a URI builds a BitmapImage from it at once; null clears the large image
                // instead of passing null to BitmapImage.
                ImageSourceLarge = value == null ? null : new BitmapImage(value);
            }
        }

        Margin IRibbonControl.Margin
        {
            // The ribbon Margin returned is a new copy of the four sides each time, so changing it
            // does not move the button until it is set back.
            get { return new Margin(base.Margin.Left, base.Margin.Top, base.Margin.Right, base.Margin.Bottom); }
            set { base.Margin = new Thickness(value.Left, value.Top, value.Right, value.Bottom); }
        }

        protected override void OnClick()
        {
            _command.Execute();
        }
    }
}
