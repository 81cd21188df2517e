/*
 * Defines a popup ribbon button that MEF exports as IRibbonPopButtonControl, with one instance for
 * each import. MEF also injects its item factory. PopupItems is simply the popup content. Add and
 * AddSeparator build items through the factory into the Menu that PopupMenu supplies, so content
 * set through PopupItems and menu items replace each other. Command handling, the image and the
 * margin work as on the plain ribbon button. The factory is only set once composition has run, so
 * Add and AddSeparator need a composed instance.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Command = FenveZa.ActivityShell.Commands.Command;

namespace FenveZa.ActivityShell.UI.Ribbon.Controls
{
    /// <summary>
    /// A ribbon button that drops down PopupItems; commands added with Add appear there as ribbon
    /// buttons, in a Menu the first Add or AddSeparator creates. A click runs its own Command, if
    /// any, and opens the popup.
    /// </summary>
    [Export(typeof(IRibbonPopButtonControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RibbonPopButtonControl : PopupButton, IRibbonPopButtonControl
    {
        /// <summary>
        /// Filled by MEF composition, not by the constructor, so it is null on an instance that was
        /// created but never composed.
        /// </summary>
        [Import]
        private IRibbonItemFactory _itemFactory;

        private readonly RibbonControlCommand _command;
        private Uri _imageUri;

        public RibbonPopButtonControl()
        {
            _command = new RibbonControlCommand(this);
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public object PopupItems
        {
            get { return PopupContent; }
            set { PopupContent = value; }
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

        public void Add(Command cmd)
        {
            // Each command becomes its own ribbon button from the factory and is appended after
            // any earlier items.
            PopupMenu.Items.Add(_itemFactory.Create<IRibbonButtonControl>(cmd));
        }

        public void AddSeparator()
        {
            PopupMenu.Items.Add(_itemFactory.Create<IRibbonSeparator>());
        }

        /// <summary>
        /// Reuses the content when it is already a Menu. Otherwise, including when other content
        /// was set through PopupItems, it replaces the content with a new empty Menu and drops that
        /// content.
        /// </summary>
        private Menu PopupMenu => PopupContent as Menu ?? (Menu)(PopupContent = new Menu());

        protected override void OnClick()
        {
            // The command runs first, then the base PopupButton click handling.
            _command.Execute();
            base.OnClick();
        }
    }
}
