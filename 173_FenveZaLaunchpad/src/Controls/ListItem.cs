/*
 * A clickable Label row that paints its own background and text color for the selected, hovering
 * and normal states. In Item mode it can show a favourite icon while hovered. The mouse enter,
 * leave and move handlers keep the hover flags current and refresh the control. OnPaintBackground
 * and OnPaint read those flags, with Selected taking priority over hovering. Mouse clicks inside a
 * fixed region near the left raise FavouriteIconClicked instead of Click.
 */
namespace FenveZa.Launchpad.Controls
{
    using FenveZa.Launchpad.Properties;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ListItem : Label
    {
        /// <summary>
        /// Only MouseEnter reads this. MouseLeave resets the cursor to Default either way.
        /// </summary>
        private bool _changeCursor = true;
        private Rectangle _favouriteClickRegion;
        /// <summary>
        /// The top-left corner of the icon image. Its X also sets where the click region starts.
        /// </summary>
        private Point _favouriteIconLocation = new Point(0x1c, 8);
        /// <summary>
        /// The normal text color. On each paint, base.ForeColor is overwritten by one of the three
        /// state colors.
        /// </summary>
        private Color _foreColor;
        private SolidBrush _highlightBackColorBrush = new SolidBrush(Color.Black);
        private Color _highlightForeColor = Color.Black;
        private SolidBrush _hoverBackColorBrush = new SolidBrush(Color.Black);
        private Color _hoverForeColor = Color.Black;
        private bool _isFavourite;
        private bool _isHovering;
        /// <summary>
        /// True only while the pointer is inside _favouriteClickRegion.
        /// </summary>
        private bool _isHoveringOverFavouriteIcon;
        private ListItemMode _itemMode;
        private bool _selected;
        private bool _showFavouriteIcon;

        /// <summary>
        /// Raised instead of Click for mouse clicks in the favourite region. IsFavourite is not
        /// changed here; subscribers have to set it.
        /// </summary>
        public event EventHandler FavouriteIconClicked;

        public ListItem()
        {
            this.InitializeComponent();
            // The click region runs from x = 14 to x = 52, over the whole control height (kept on
            // resize).
            this._favouriteClickRegion = new Rectangle(this._favouriteIconLocation.X / 2, 0, this._favouriteIconLocation.X / 2 + 0x18, base.Height);
        }

        /// <summary>
        /// Rectangle is a value type, so the caller's rectangle is left unchanged and the shrunk
        /// copy is returned. Example: (0, 0, 100, 40) with padding 5 on every side gives (5, 5, 90,
        /// 30).
        /// </summary>
        public static Rectangle DeflateRect(Rectangle rect, Padding padding)
        {
            rect.X += padding.Left;
            rect.Y += padding.Top;
            rect.Width -= padding.Horizontal;
            rect.Height -= padding.Vertical;
            return rect;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.MouseEnter += new EventHandler(this.ListItem_MouseEnter);
            this.MouseLeave += new EventHandler(this.ListItem_MouseLeave);
            this.MouseMove += new MouseEventHandler(this.ListItem_MouseMove);
            this.ResumeLayout(false);
        }

        private void ListItem_MouseEnter(object sender, EventArgs e)
        {
            // Hover tracking happens only in Item mode. In any other mode the item never looks
            // hovered and the icon never appears.
            if (this._itemMode == ListItemMode.Item)
            {
                this._isHovering = true;
                if (this._changeCursor)
                {
                    this.Cursor = Cursors.Hand;
                }
                this.Refresh();
            }
        }

        private void ListItem_MouseLeave(object sender, EventArgs e)
        {
            if (this._itemMode == ListItemMode.Item)
            {
                this._isHovering = false;
                this._isHoveringOverFavouriteIcon = false;
                this.Cursor = Cursors.Default;
                this.Refresh();
            }
        }

        private void ListItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._itemMode == ListItemMode.Item)
            {
                bool isHovering = this._favouriteClickRegion.Contains(e.Location);
                // Refreshes only when the pointer crosses the region's edge, not on every move.
                if (isHovering != this._isHoveringOverFavouriteIcon)
                {
                    this._isHoveringOverFavouriteIcon = isHovering;
                    this.Refresh();
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the click region covering the full height after resizes. Its X and width stay
            // fixed.
            this._favouriteClickRegion.Height = base.Height;
        }

        protected override void OnClick(EventArgs e)
        {
            // Keyboard or programmatic clicks carry no MouseEventArgs, so they always go to the
            // base Click.
            if (e is MouseEventArgs)
            {
                MouseEventArgs args = e as MouseEventArgs;
                if (this._favouriteClickRegion.Contains(args.Location))
                {
                    EventHandler favouriteIconClickedEvent = this.FavouriteIconClicked;
                    if (favouriteIconClickedEvent != null)
                    {
                        favouriteIconClickedEvent(this, e);
                    }
                    this.Refresh();
                }
                else
                {
                    base.OnClick(e);
                }
            }
            else
            {
                base.OnClick(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Chooses the text color by priority: selected first, then hovering, then the stored
            // normal color.
            if (this._selected)
            {
                base.ForeColor = this._highlightForeColor;
            }
            else if (this._isHovering)
            {
                base.ForeColor = this._hoverForeColor;
            }
            else
            {
                base.ForeColor = this._foreColor;
            }
            base.OnPaint(e);
            // The icon is drawn only while the whole item is hovered, and hovering over the icon
            // region flips the image. A favourite shows FavouriteHover over the region and
            // UnfavouriteHover elsewhere; a non-favourite shows the reverse.
            if (this._showFavouriteIcon && this._isHovering)
            {
                if (this._isFavourite)
                {
                    if (this._isHoveringOverFavouriteIcon)
                    {
                        e.Graphics.DrawImageUnscaled(Resources.FavouriteHover, this._favouriteIconLocation);
                    }
                    else
                    {
                        e.Graphics.DrawImageUnscaled(Resources.UnfavouriteHover, this._favouriteIconLocation);
                    }
                }
                else if (this._isHoveringOverFavouriteIcon)
                {
                    e.Graphics.DrawImageUnscaled(Resources.UnfavouriteHover, this._favouriteIconLocation);
                }
                else
                {
                    e.Graphics.DrawImageUnscaled(Resources.FavouriteHover, this._favouriteIconLocation);
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // In the default mode the normal background is painted, then a 4-pixel strip in the
            // highlight color is filled along the left edge. Selection and hover fills apply only
            // in other modes.
            if (this._itemMode == default(ListItemMode))
            {
                base.OnPaintBackground(pevent);
                pevent.Graphics.FillRectangle(this._highlightBackColorBrush, 0, 0, 4, base.Height - 1);
            }
            else if (this._selected)
            {
                pevent.Graphics.FillRectangle(this._highlightBackColorBrush, base.ClientRectangle);
            }
            else if (this._isHovering)
            {
                pevent.Graphics.FillRectangle(this._hoverBackColorBrush, base.ClientRectangle);
            }
            else
            {
                base.OnPaintBackground(pevent);
            }
        }

        public bool ChangeCursor
        {
            get
            {
                return this._changeCursor;
            }
            set
            {
                this._changeCursor = value;
            }
        }

        /// <summary>
        /// Hides the Label's ForeColor. The getter returns the normal color even while a highlight
        /// or hover color is on screen.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                this._foreColor = value;
                base.ForeColor = value;
            }
        }

        public Color HighlightBackColor
        {
            get
            {
                return this._highlightBackColorBrush.Color;
            }
            set
            {
                // A new brush is made on each set, and no repaint is triggered; the next paint
                // uses it. HoverBackColor works the same way.
                this._highlightBackColorBrush = new SolidBrush(value);
            }
        }

        public Color HighlightForeColor
        {
            get
            {
                return this._highlightForeColor;
            }
            set
            {
                this._highlightForeColor = value;
            }
        }

        public Color HoverBackColor
        {
            get
            {
                return this._hoverBackColorBrush.Color;
            }
            set
            {
                this._hoverBackColorBrush = new SolidBrush(value);
            }
        }

        public Color HoverForeColor
        {
            get
            {
                return this._hoverForeColor;
            }
            set
            {
                this._hoverForeColor = value;
            }
        }

        public bool IsFavourite
        {
            get
            {
                return this._isFavourite;
            }
            set
            {
                this._isFavourite = value;
            }
        }

        public ListItemMode ItemMode
        {
            get
            {
                return this._itemMode;
            }
            set
            {
                this._itemMode = value;
            }
        }

        public bool Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                this._selected = value;
                // Unlike the other setters, this one repaints at once.
                this.Refresh();
            }
        }

        public bool ShowFavouriteIcon
        {
            get
            {
                return this._showFavouriteIcon;
            }
            set
            {
                this._showFavouriteIcon = value;
            }
        }
    }
}
