/*
 * Draws a soft glow border around a WinForms window by pairing it with a second, borderless window
 * that is 10 pixels larger on every side and follows it. FormBorder is the designer-facing
 * component: setting Enabled while an Owner form is known creates and shows a nested
 * GlowBorderForm. Its color, Glow and Sizeable setters are passed on to that window when it
 * exists. GlowBorderForm listens to the parent's activation, move, size, shown and close events to
 * keep position, size and Z order in step. It redraws a ring bitmap and pushes it to the screen
 * with UpdateLayeredWindow whenever activation or size changes. Dragging or resizing the border
 * window moves or resizes the parent in turn.
 */
namespace FenveZa.Launchpad.Controls
{
    using FenveZa.Launchpad.Native;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    public class FormBorder : Component
    {
        private Color _activeColor = SystemColors.ActiveBorder;
        /// <summary>
        /// The border window. It is null until Enabled is set true with an owner outside design
        /// mode, and it is set back to null when the border is disabled.
        /// </summary>
        private GlowBorderForm _borderForm;
        /// <summary>
        /// The requested state. It can be true while _borderForm is still null, for example before
        /// Owner is assigned.
        /// </summary>
        private bool _enabled;
        private bool _glow = true;
        private Color _inactiveColor = SystemColors.InactiveBorder;
        private Form _owner;
        private bool _sizeable = true;
        private IContainer components;

        public FormBorder()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Registers with the given container, so the container's disposal also disposes this
        /// component.
        /// </summary>
        public FormBorder(IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the border window directly on the calling thread. The Enabled setter, by
        /// contrast, closes it through Invoke.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (this._borderForm != null)
                {
                    this._borderForm.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        public Color ActiveColor
        {
            get
            {
                return this._activeColor;
            }
            set
            {
                // The value is always stored. It is passed on only when the border window exists,
                // which rebuilds that window's active pens and redraws if the parent is active.
                this._activeColor = value;
                if (this._borderForm != null)
                {
                    this._borderForm.ActiveGlowColor = value;
                }
            }
        }

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
                // In design mode, or without an owner, only the flag changes. The Owner setter
                // re-applies it later, so Enabled may be set before Owner.
                if (!base.DesignMode && (this._owner != null))
                {
                    if (value)
                    {
                        if (this._borderForm == null)
                        {
                            // The initializer runs its setters in order. ActiveGlowColor must come
                            // before InactiveGlowColor, because CreateGlowBorder draws nothing
                            // until the active pens exist. The inactive setter then draws the
                            // first bitmap, since the new window is not yet active.
                            this._borderForm = new GlowBorderForm(this._owner) { ActiveGlowColor = this._activeColor, Glow = this._glow, InactiveGlowColor = this._inactiveColor, Sizeable = this._sizeable };
                            // Showing the window does not take focus from the owner, because
                            // GlowBorderForm.ShowWithoutActivation returns true.
                            this._borderForm.Show();
                        }
                    }
                    else if (this._borderForm != null)
                    {
                        GlowBorderForm form = this._borderForm;
                        // Invoke runs the close and dispose on the thread that owns the border
                        // window and blocks until they finish, so the field is cleared only
                        // afterwards.
                        form.Invoke(new MethodInvoker(delegate {
                            this._borderForm.Close();
                            this._borderForm.Dispose();
                        }));
                        this._borderForm = null;
                    }
                }
            }
        }

        public bool Glow
        {
            get
            {
                return this._glow;
            }
            set
            {
                // The border window only stores this flag. Pens already built keep their alphas
                // until a color setter runs again, and no redraw happens here.
                this._glow = value;
                if (this._borderForm != null)
                {
                    this._borderForm.Glow = value;
                }
            }
        }

        public Color InactiveColor
        {
            get
            {
                return this._inactiveColor;
            }
            set
            {
                this._inactiveColor = value;
                if (this._borderForm != null)
                {
                    this._borderForm.InactiveGlowColor = value;
                }
            }
        }

        [Browsable(false)]
        public Control Owner
        {
            get
            {
                // When no owner is set and the component is sited in a designer, the designer
                // host's root component becomes the owner and is cached. Outside a designer the
                // owner stays null.
                IDesignerHost service = null;
                if (this._owner != null)
                {
                    return this._owner;
                }
                if (base.Site != null)
                {
                    service = (IDesignerHost)base.Site.GetService(typeof(IDesignerHost));
                }
                if (service != null)
                {
                    // The cast requires the designed root component to be a Form.
                    this._owner = (Form)service.RootComponent;
                }
                return this._owner;
            }
            set
            {
                // Assigning the same reference does nothing, so null is accepted only while no
                // owner is set. Any non-Form value throws, including null when an owner already
                // exists.
                if (!ReferenceEquals(this._owner, value))
                {
                    Form form = value as Form;
                    if (form == null)
                    {
                        throw new ArgumentException("Owner must be of type System.Windows.Forms.Form");
                    }
                    this._owner = form;
                    // Re-applies the current Enabled value, so a border requested before an owner
                    // existed is created now.
                    this.Enabled = this.Enabled;
                }
            }
        }

        public bool Sizeable
        {
            get
            {
                return this._sizeable;
            }
            set
            {
                // Takes effect at the border window's next hit test or redraw, because WndProc and
                // CreateGlowBorder read it there.
                this._sizeable = value;
                if (this._borderForm != null)
                {
                    this._borderForm.Sizeable = value;
                }
            }
        }

        /// <summary>
        /// A borderless companion window whose client area is the parent's bounds grown by 10
        /// pixels on every side. Its image is a ring bitmap, and its hit testing turns that margin
        /// into resize handles for the parent.
        /// </summary>
        private sealed class GlowBorderForm : Form
        {
            /// <summary>
            /// Set from this window's own activation messages. IsActive combines it with
            /// _parentFormActive.
            /// </summary>
            private bool _active;
            private bool _glow = true;
            private Pen _activeGlowBorderPen1;
            private Pen _activeGlowBorderPen2;
            private Pen _activeGlowBorderPen3;
            private Pen _activeGlowBorderPen4;
            private Pen _activeGlowBorderPen5;
            private Pen _activeGlowBorderPen6;
            private Pen _activeGlowBorderPen7;
            /// <summary>
            /// The current ring bitmap. It is replaced on every redraw and disposed when the parent
            /// is minimized or maximized.
            /// </summary>
            private Bitmap _glowBorderBitmap;
            private Pen _inactiveGlowBorderPen1;
            private Pen _inactiveGlowBorderPen2;
            private Pen _inactiveGlowBorderPen3;
            private Pen _inactiveGlowBorderPen4;
            private Pen _inactiveGlowBorderPen5;
            private Pen _inactiveGlowBorderPen6;
            private Pen _inactiveGlowBorderPen7;
            /// <summary>
            /// The last parent WindowState seen by the size handler. It starts as Normal, the enum
            /// default, so the first change away from Normal is detected.
            /// </summary>
            private FormWindowState _lastParentFormWindowState;
            /// <summary>
            /// A negative margin. The border window sits 10 pixels up and left of the parent and is
            /// 20 pixels wider and taller. Every position and size mapping in this class adds or
            /// subtracts this value.
            /// </summary>
            private Point _offset = new Point(-10, -10);
            private readonly Form _parentForm;
            private bool _parentFormActive;
            /// <summary>
            /// This flag gates Z-order changes and the copying back to the parent in OnMove and
            /// OnSizeChanged. Until the parent's Shown event, layout of this window does not move
            /// or resize the parent.
            /// </summary>
            private bool _parentFormShown;
            private bool _sizeable = true;
            private IContainer components;

            public GlowBorderForm(Form parentForm)
            {
                this._parentForm = parentForm;
                this.InitializeComponent();
                base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                base.SetStyle(ControlStyles.UserPaint, true);
                base.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                // These handlers are removed again in Dispose. Until then, the parent's events
                // keep calling into this window.
                this._parentForm.Activated += new EventHandler(this._parentForm_Activated);
                this._parentForm.Closed += new EventHandler(this._parentForm_Closed);
                this._parentForm.Deactivate += new EventHandler(this._parentForm_Deactivate);
                this._parentForm.Move += new EventHandler(this._parentForm_Move);
                this._parentForm.SizeChanged += new EventHandler(this._parentForm_SizeChanged);
                this._parentForm.Shown += new EventHandler(this._parentForm_Shown);
                // Example: a parent at (100, 50), 800 by 600, gives a border window at (90, 40),
                // 820 by 620.
                this.Location = new Point(this._parentForm.Location.X + this._offset.X, this._parentForm.Location.Y + this._offset.Y);
                // The minimum size is the parent's minimum plus 20 in each dimension. It is
                // computed again when the parent is shown.
                this.MinimumSize = new Size(this._parentForm.MinimumSize.Width - (2 * this._offset.X), this._parentForm.MinimumSize.Height - (2 * this._offset.Y));
                this.Size = new Size(this._parentForm.Width + (-2 * this._offset.X), this._parentForm.Height + (-2 * this._offset.Y));
            }

            private void _parentForm_Activated(object sender, EventArgs e)
            {
                // Marks the parent active, which IsActive reads, so the redraw below uses the
                // active pens.
                this._parentFormActive = true;
                this.SetWindowZOrder();
                this.CreateGlowBorder();
            }

            private void _parentForm_Closed(object sender, EventArgs e)
            {
                if (base.InvokeRequired)
                {
                    // The parent's Closed event can arrive on a different thread than this
                    // window's. BeginInvoke queues the close on this window's thread without
                    // waiting.
                    base.BeginInvoke(new MethodInvoker(this.Close));
                }
                else
                {
                    this.Close();
                }
            }

            private void _parentForm_Deactivate(object sender, EventArgs e)
            {
                // The flag is cleared after reordering. The ring then switches to the inactive
                // pens, unless this window itself is active.
                this.SetWindowZOrder();
                this._parentFormActive = false;
                this.CreateGlowBorder();
            }

            private void _parentForm_Move(object sender, EventArgs e)
            {
                // Keeps the fixed offset from the parent's new location.
                this.Location = new Point(this._parentForm.Location.X + this._offset.X, this._parentForm.Location.Y + this._offset.Y);
                this.SetWindowZOrder();
            }

            private void _parentForm_SizeChanged(object sender, EventArgs e)
            {
                this.Size = new Size(this._parentForm.Width + (-2 * this._offset.X), this._parentForm.Height + (-2 * this._offset.Y));
                // Only a change of WindowState goes through the switch. A plain resize just
                // redraws and reorders.
                if (this._parentForm.WindowState != this._lastParentFormWindowState)
                {
                    this._lastParentFormWindowState = this._parentForm.WindowState;
                    switch (this._lastParentFormWindowState)
                    {
                        // Minimized or maximized: the border window is hidden and its bitmap
                        // disposed.
                        case FormWindowState.Minimized:
                        case FormWindowState.Maximized:
                            base.Hide();
                            this._glowBorderBitmap.Dispose();
                            return;
                    }
                    // Any other new state rebuilds the bitmap at the new size before showing the
                    // window. The Z order is restored afterwards, because SetWindowZOrder requires
                    // Visible to be true.
                    this.CreateGlowBorder();
                    base.Show();
                    this.SetWindowZOrder();
                }
                else
                {
                    this.CreateGlowBorder();
                    this.SetWindowZOrder();
                }
            }

            private void _parentForm_Shown(object sender, EventArgs e)
            {
                this.MinimumSize = new Size(this._parentForm.MinimumSize.Width - (2 * this._offset.X), this._parentForm.MinimumSize.Height - (2 * this._offset.Y));
                // From here on, moves and resizes of this window are copied back to the parent,
                // and Z-order updates take effect.
                this._parentFormShown = true;
            }

            public Color ActiveGlowColor
            {
                set
                {
                    // Seven pens cover ten rings. Ring 1 is opaque. Rings 2 to 6 have alphas
                    // halving from 0x80 down to 8 when Glow is set, or alpha 1 when it is not. Pen
                    // 7, at alpha 1, serves rings 7 to 10. Only the RGB of the value is used.
                    this._activeGlowBorderPen1 = new Pen(Color.FromArgb(0xff, value.R, value.G, value.B));
                    this._activeGlowBorderPen2 = new Pen(Color.FromArgb(this._glow ? 0x80 : 1, value.R, value.G, value.B));
                    this._activeGlowBorderPen3 = new Pen(Color.FromArgb(this._glow ? 0x40 : 1, value.R, value.G, value.B));
                    this._activeGlowBorderPen4 = new Pen(Color.FromArgb(this._glow ? 0x20 : 1, value.R, value.G, value.B));
                    this._activeGlowBorderPen5 = new Pen(Color.FromArgb(this._glow ? 0x10 : 1, value.R, value.G, value.B));
                    this._activeGlowBorderPen6 = new Pen(Color.FromArgb(this._glow ? 8 : 1, value.R, value.G, value.B));
                    this._activeGlowBorderPen7 = new Pen(Color.FromArgb(1, value.R, value.G, value.B));
                    // Redraws only when the active pens are the ones in use.
                    if (this.IsActive)
                    {
                        this.CreateGlowBorder();
                    }
                }
            }

            private void CreateGlowBorder()
            {
                if (this._glowBorderBitmap != null)
                {
                    this._glowBorderBitmap.Dispose();
                }
                this._glowBorderBitmap = new Bitmap(this.Size.Width, this.Size.Height, PixelFormat.Format32bppArgb);
                // Nothing is drawn or pushed to the window until ActiveGlowColor has been set,
                // even if the inactive pens exist. Refresh still runs at the end.
                if (this._activeGlowBorderPen1 != null)
                {
                    Graphics graphics = Graphics.FromImage(this._glowBorderBitmap);
                    try
                    {
                        if (this.IsActive)
                        {
                            // Ring k is drawn at (10 - k, 10 - k) with width parent.Width + 2k -
                            // 1, so a one-pixel pen puts it exactly k pixels outside the parent.
                            // Example: for a parent 800 wide, ring 1 spans x 9 to 810, while the
                            // parent covers 10 to 809.
                            graphics.DrawRectangle(this._activeGlowBorderPen1, -this._offset.X - 1, -this._offset.Y - 1, this._parentForm.Width + 1, this._parentForm.Height + 1);
                            // Rings 2 to 10 are drawn when either Glow or Sizeable is set. With
                            // Glow off, their pens all have alpha 1, which leaves a nearly
                            // invisible but non-zero margin.
                            if (this._glow || this._sizeable)
                            {
                                graphics.DrawRectangle(this._activeGlowBorderPen2, -this._offset.X - 2, -this._offset.Y - 2, this._parentForm.Width + 3, this._parentForm.Height + 3);
                                graphics.DrawRectangle(this._activeGlowBorderPen3, -this._offset.X - 3, -this._offset.Y - 3, this._parentForm.Width + 5, this._parentForm.Height + 5);
                                graphics.DrawRectangle(this._activeGlowBorderPen4, -this._offset.X - 4, -this._offset.Y - 4, this._parentForm.Width + 7, this._parentForm.Height + 7);
                                graphics.DrawRectangle(this._activeGlowBorderPen5, -this._offset.X - 5, -this._offset.Y - 5, this._parentForm.Width + 9, this._parentForm.Height + 9);
                                graphics.DrawRectangle(this._activeGlowBorderPen6, -this._offset.X - 6, -this._offset.Y - 6, this._parentForm.Width + 11, this._parentForm.Height + 11);
                                graphics.DrawRectangle(this._activeGlowBorderPen7, -this._offset.X - 7, -this._offset.Y - 7, this._parentForm.Width + 13, this._parentForm.Height + 13);
                                graphics.DrawRectangle(this._activeGlowBorderPen7, -this._offset.X - 8, -this._offset.Y - 8, this._parentForm.Width + 15, this._parentForm.Height + 15);
                                graphics.DrawRectangle(this._activeGlowBorderPen7, -this._offset.X - 9, -this._offset.Y - 9, this._parentForm.Width + 17, this._parentForm.Height + 17);
                                graphics.DrawRectangle(this._activeGlowBorderPen7, -this._offset.X - 10, -this._offset.Y - 10, this._parentForm.Width + 19, this._parentForm.Height + 19);
                            }
                        }
                        else
                        {
                            // The same ten rings, drawn with the inactive pens.
                            graphics.DrawRectangle(this._inactiveGlowBorderPen1, -this._offset.X - 1, -this._offset.Y - 1, this._parentForm.Width + 1, this._parentForm.Height + 1);
                            if (this._glow || this._sizeable)
                            {
                                graphics.DrawRectangle(this._inactiveGlowBorderPen2, -this._offset.X - 2, -this._offset.Y - 2, this._parentForm.Width + 3, this._parentForm.Height + 3);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen3, -this._offset.X - 3, -this._offset.Y - 3, this._parentForm.Width + 5, this._parentForm.Height + 5);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen4, -this._offset.X - 4, -this._offset.Y - 4, this._parentForm.Width + 7, this._parentForm.Height + 7);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen5, -this._offset.X - 5, -this._offset.Y - 5, this._parentForm.Width + 9, this._parentForm.Height + 9);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen6, -this._offset.X - 6, -this._offset.Y - 6, this._parentForm.Width + 11, this._parentForm.Height + 11);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen7, -this._offset.X - 7, -this._offset.Y - 7, this._parentForm.Width + 13, this._parentForm.Height + 13);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen7, -this._offset.X - 8, -this._offset.Y - 8, this._parentForm.Width + 15, this._parentForm.Height + 15);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen7, -this._offset.X - 9, -this._offset.Y - 9, this._parentForm.Width + 17, this._parentForm.Height + 17);
                                graphics.DrawRectangle(this._inactiveGlowBorderPen7, -this._offset.X - 10, -this._offset.Y - 10, this._parentForm.Width + 19, this._parentForm.Height + 19);
                            }
                        }
                    }
                    finally
                    {
                        if (graphics != null)
                        {
                            graphics.Dispose();
                        }
                    }
                    // The ring bitmap reaches the window as a GDI bitmap selected into a memory DC
                    // that is compatible with the screen DC.
                    IntPtr dc = Win32.GetDC(IntPtr.Zero);
                    IntPtr hdc = Win32.CreateCompatibleDC(dc);
                    IntPtr hBitmap = IntPtr.Zero;
                    IntPtr oldBitmap = IntPtr.Zero;
                    try
                    {
                        // GetHbitmap returns a new GDI handle that the caller frees with
                        // DeleteObject. An all-zero ARGB color is passed as the background.
                        hBitmap = this._glowBorderBitmap.GetHbitmap(Color.FromArgb(0));
                        oldBitmap = Win32.SelectObject(hdc, hBitmap);
                        Win32.Size size = new Win32.Size(this._glowBorderBitmap.Width, this._glowBorderBitmap.Height);
                        Win32.Point pprSrc = new Win32.Point(0, 0);
                        // The destination is this window's current screen position.
                        Win32.Point pptDst = new Win32.Point(this.Left, this.Top);
                        // SourceConstantAlpha 0xff adds no overall fade on top of the bitmap's own
                        // per-pixel alpha.
                        Win32.BLENDFUNCTION blendfunc = new Win32.BLENDFUNCTION {
                            BlendOp = 0,
                            BlendFlags = 0,
                            SourceConstantAlpha = 0xff,
                            AlphaFormat = 1
                        };
                        // Exceptions from these calls are caught and ignored. The finally block
                        // still releases every handle.
                        Win32.UpdateLayeredWindow(base.Handle, dc, ref pptDst, ref size, hdc, ref pprSrc, 0, ref blendfunc, 2);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // The old bitmap is selected back before hBitmap is deleted, because a GDI
                        // object should not be deleted while it is selected into a DC. The memory
                        // DC is deleted last.
                        Win32.ReleaseDC(IntPtr.Zero, dc);
                        if (hBitmap != IntPtr.Zero)
                        {
                            Win32.SelectObject(hdc, oldBitmap);
                            Win32.DeleteObject(hBitmap);
                        }
                        Win32.DeleteDC(hdc);
                    }
                }
                this.Refresh();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Unhooks every parent handler added in the constructor.
                    this._parentForm.Activated -= new EventHandler(this._parentForm_Activated);
                    this._parentForm.Closed -= new EventHandler(this._parentForm_Closed);
                    this._parentForm.Deactivate -= new EventHandler(this._parentForm_Deactivate);
                    this._parentForm.Move -= new EventHandler(this._parentForm_Move);
                    this._parentForm.SizeChanged -= new EventHandler(this._parentForm_SizeChanged);
                    this._parentForm.Shown -= new EventHandler(this._parentForm_Shown);
                }
                if (disposing && (this.components != null))
                {
                    this.components.Dispose();
                }
                base.Dispose(disposing);
            }

            private void InitializeComponent()
            {
                this.SuspendLayout();
                this.BackColor = Color.White;
                this.DoubleBuffered = true;
                base.FormBorderStyle = FormBorderStyle.None;
                this.Name = "GlowWindow";
                base.ShowInTaskbar = false;
                base.StartPosition = FormStartPosition.CenterParent;
                this.Text = "GlowWindow";
                this.ResumeLayout(false);
            }

            /// <summary>
            /// Mirrors ActiveGlowColor for the inactive pens. It uses the _glow value current at
            /// the time of the call.
            /// </summary>
            public Color InactiveGlowColor
            {
                set
                {
                    this._inactiveGlowBorderPen1 = new Pen(Color.FromArgb(0xff, value.R, value.G, value.B));
                    this._inactiveGlowBorderPen2 = new Pen(Color.FromArgb(this._glow ? 0x80 : 1, value.R, value.G, value.B));
                    this._inactiveGlowBorderPen3 = new Pen(Color.FromArgb(this._glow ? 0x40 : 1, value.R, value.G, value.B));
                    this._inactiveGlowBorderPen4 = new Pen(Color.FromArgb(this._glow ? 0x20 : 1, value.R, value.G, value.B));
                    this._inactiveGlowBorderPen5 = new Pen(Color.FromArgb(this._glow ? 0x10 : 1, value.R, value.G, value.B));
                    this._inactiveGlowBorderPen6 = new Pen(Color.FromArgb(this._glow ? 8 : 1, value.R, value.G, value.B));
                    this._inactiveGlowBorderPen7 = new Pen(Color.FromArgb(1, value.R, value.G, value.B));
                    // Redraws only while neither window is active, that is, while the inactive
                    // pens are in use.
                    if (!this.IsActive)
                    {
                        this.CreateGlowBorder();
                    }
                }
            }

            private void SetWindowZOrder()
            {
                // Passes the parent's handle as the insert-after window, which puts this window
                // directly behind the parent in Z order. Position and size are passed as zero.
                // Skipped until the parent has been shown, and while this window is hidden.
                if (this._parentFormShown && base.Visible)
                {
                    User32.SetWindowPos(base.Handle, this._parentForm.Handle, 0, 0, 0, 0, 0x53);
                }
            }

            protected override void OnActivated(EventArgs e)
            {
                // The base OnActivated is not called. Activation of the border window is handed
                // straight back to the parent after reordering.
                this.SetWindowZOrder();
                this._parentForm.Activate();
            }

            protected override void OnMove(EventArgs e)
            {
                if (this._parentFormShown)
                {
                    // The inverse of the parent Move mapping, so dragging the border moves the
                    // parent. The parent's Move handler then sets this window to the location it
                    // already has.
                    this._parentForm.Location = new Point(base.Location.X - this._offset.X, base.Location.Y - this._offset.Y);
                }
            }

            protected override void OnShown(EventArgs e)
            {
                // Re-syncs size and location with the parent before raising Shown, then reorders
                // once the window is visible.
                this.Size = new Size(this._parentForm.Width + (-2 * this._offset.X), this._parentForm.Height + (-2 * this._offset.Y));
                this.Location = new Point(this._parentForm.Location.X + this._offset.X, this._parentForm.Location.Y + this._offset.Y);
                base.OnShown(e);
                this.SetWindowZOrder();
            }

            protected override void OnSizeChanged(EventArgs e)
            {
                if (this._parentFormShown && (this._parentForm.WindowState != FormWindowState.Minimized))
                {
                    // A resize from the border's edges sets the parent to the border size minus 20
                    // in each dimension. Example: dragging the border to 920 by 620 makes the
                    // parent 900 by 600.
                    this._parentForm.Size = new Size(base.Width + (2 * this._offset.X), base.Height + (2 * this._offset.Y));
                }
            }

            protected override void WndProc(ref Message m)
            {
                // callBase stays true unless a case answered the message itself. Unhandled
                // messages go to the base procedure.
                bool callBase = true;
                switch (m.Msg)
                {
                    case 6:
                        // A positive WParam marks this window active and activates the parent, and
                        // zero clears the flag. The base procedure is skipped either way.
                        this._active = m.WParam.ToInt32() > 0;
                        if (m.WParam.ToInt32() > 0)
                        {
                            this._parentForm.Activate();
                        }
                        callBase = false;
                        break;

                    case 0x84:
                    {
                        // LParam carries screen coordinates in its low and high 16 bits. The low
                        // word is masked and the high word is taken by shifting.
                        Point screenPoint = new Point(m.LParam.ToInt32() & 0xffff, m.LParam.ToInt32() >> 0x10);
                        Point clientPoint = base.PointToClient(screenPoint);
                        // Edge handling applies only when Sizeable is set and this window is not
                        // maximized. Otherwise the base procedure answers.
                        if (this._sizeable && (base.WindowState != FormWindowState.Maximized))
                        {
                            int x = clientPoint.X;
                            // Client coordinates above 0xffff are brought back into range by
                            // subtracting 0xffff.
                            if (x > 0xffff)
                            {
                                x -= 0xffff;
                            }
                            int y = clientPoint.Y;
                            if (y > 0xffff)
                            {
                                y -= 0xffff;
                            }
                            // The 10-pixel margin is split into strips, with corners checked
                            // first: x ≤ 10 is left, x ≥ Width - 10 is right, y ≤ 10 is top, y ≥
                            // Height - 10 is bottom. Example: an 820 by 620 window treats (815, 5)
                            // as top-right and returns 14. Points between the strips go to the
                            // base procedure.
                            if (x <= -this._offset.X)
                            {
                                if (y <= -this._offset.Y)
                                {
                                    m.Result = new IntPtr(13L);
                                }
                                else if (y >= (base.Height + this._offset.Y))
                                {
                                    m.Result = new IntPtr(0x10L);
                                }
                                else
                                {
                                    m.Result = new IntPtr(10L);
                                }
                                callBase = false;
                            }
                            else if (x >= (base.Width + this._offset.X))
                            {
                                if (y <= -this._offset.Y)
                                {
                                    m.Result = new IntPtr(14L);
                                }
                                else if (y >= (base.Height + this._offset.Y))
                                {
                                    m.Result = new IntPtr(0x11L);
                                }
                                else
                                {
                                    m.Result = new IntPtr(11L);
                                }
                                callBase = false;
                            }
                            else if (y <= -this._offset.Y)
                            {
                                m.Result = new IntPtr(12L);
                                callBase = false;
                            }
                            else if (y >= (base.Height + this._offset.Y))
                            {
                                m.Result = new IntPtr(15L);
                                callBase = false;
                            }
                        }
                        break;
                    }
                    case 0x21:
                        // Answers with 3 without calling the base procedure, marks this window
                        // active and activates the parent.
                        m.Result = new IntPtr(3L);
                        this._active = true;
                        this._parentForm.Activate();
                        callBase = false;
                        break;
                }
                if (callBase)
                {
                    base.WndProc(ref m);
                }
            }

            public bool Glow
            {
                set
                {
                    this._glow = value;
                }
            }

            private bool IsActive
            {
                get
                {
                    // True while either window is active, so the ring keeps the active pens when
                    // focus sits on the border window itself.
                    return (this._parentFormActive || this._active);
                }
            }

            protected override bool ShowWithoutActivation
            {
                get
                {
                    // Showing this window leaves focus where it was.
                    return true;
                }
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams createParams = base.CreateParams;
                    // Replaces the base style and extended style outright instead of combining
                    // them with the base values.
                    createParams.Style = -2046820352;
                    createParams.ExStyle = 0x80080;
                    return createParams;
                }
            }

            public bool Sizeable
            {
                set
                {
                    // Only stores the flag. Setting it does not redraw.
                    this._sizeable = value;
                }
            }
        }
    }
}
