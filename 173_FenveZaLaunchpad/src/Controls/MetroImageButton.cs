/*
 * Draws a greyscale image recoloured through a 256-entry GDI+ remap table, so white pixels take a
 * background colour and black pixels a foreground colour, with separate tables for the normal,
 * hover and pressed states. The colour setters rebuild the tables through SetColorMaps. The mouse
 * overrides pick one table as _colorMapCurrent and load it into _imageAttributes, and OnPaint
 * draws with whichever table is current. When Pulse is on, a 25 ms timer rebuilds a fourth table
 * on each tick, so the background swings between ClickBackColor and BackColor. For the Close,
 * Minimize and Maximize styles the image comes from embedded resources, and the Maximize image
 * follows the parent form's window state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;

using FenveZa.Launchpad.Properties;

namespace FenveZa.Launchpad.Controls
{
    public class MetroImageButton : UserControl
    {
        /// <summary>
        /// One table per state. Entry k maps the grey (255-k, 255-k, 255-k), so entry 0 holds the
        /// colour for white pixels, and painting also uses that colour as the state's background.
        /// </summary>
        private readonly ColorMap[] _colorMapNormal = new ColorMap[256];
        private readonly ColorMap[] _colorMapHover = new ColorMap[256];
        private readonly ColorMap[] _colorMapDown = new ColorMap[256];
        /// <summary>
        /// Rebuilt on each pulse timer tick, not by SetColorMaps.
        /// </summary>
        private ColorMap[] _colorMapPulse = new ColorMap[256];
        /// <summary>
        /// First set when the constructor assigns BackColor, before any paint reads its entry 0.
        /// </summary>
        private ColorMap[] _colorMapCurrent;

        private readonly ImageAttributes _imageAttributes = new ImageAttributes();
        private MetroImageButtonStyle _style = MetroImageButtonStyle.Custom;
        private FormWindowState _lastWindowState;
        private Form _parent;
        private bool _handlerAdded;

        private readonly Timer _pulseTimer;
        private bool _pulse;
        /// <summary>
        /// _currentIncrement is the blend position between ClickBackColor (0) and BackColor (1),
        /// and _incrementAmount is its signed step per tick.
        /// </summary>
        private float _incrementAmount = 0.05f;
        private float _currentIncrement;

        private Color _clickBackColor;
        private Color _clickForeColor;
        private Color _hoverBackColor;
        private Color _hoverForeColor;
        private Color _disabledBackColor;
        private Color _disabledForeColor;

        Image _image;
        Rectangle _imageRectangle;
        /// <summary>
        /// Also records the image's full pixel bounds. OnPaintForeground uses these as both the
        /// destination and the source size, so the image is drawn unscaled at the top-left corner.
        /// </summary>
        private Image ImageInternal
        {
            set
            {
                _image = value;

                if (_image != null)
                {
                    _imageRectangle = new Rectangle(0, 0, _image.Width, _image.Height);
                }
                else
                {
                    _imageRectangle = Rectangle.Empty;
                }
            }
        }


        /// <summary>
        /// Only the Custom style exposes the image. For other styles, reads return null and writes
        /// are ignored, because the Style setter supplies a resource image.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_style == MetroImageButtonStyle.Custom)
                {
                    return _image;
                }
                return null;
            }
            set
            {
                if (_style == MetroImageButtonStyle.Custom)
                {
                    ImageInternal = value;
                }
            }
        }

        protected ImageAttributes ImageAttributes
        {
            get { return _imageAttributes; }
        }

        #region Properties

        /// <summary>
        /// Changing a base colour rebuilds every table and returns to the normal state, which drops
        /// any hover or pressed look.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                SetColorMaps();
                SetDefaultState();
            }
        }

        /// <summary>
        /// The click and hover setters rebuild the tables but leave the current state as it is.
        /// </summary>
        public Color ClickBackColor
        {
            get { return _clickBackColor; }
            set
            {
                _clickBackColor = value;
                SetColorMaps();
            }
        }

        public Color ClickForeColor
        {
            get { return _clickForeColor; }
            set
            {
                _clickForeColor = value;
                SetColorMaps();
            }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                SetColorMaps();
                SetDefaultState();
            }
        }

        public Color HoverBackColor
        {
            get { return _hoverBackColor; }
            set
            {
                _hoverBackColor = value;
                SetColorMaps();
            }
        }

        public Color HoverForeColor
        {
            get { return _hoverForeColor; }
            set
            {
                _hoverForeColor = value;
                SetColorMaps();
            }
        }

        /// <summary>
        /// Switching to Custom keeps whatever image is loaded, while the other three styles load a
        /// resource image. Maximize picks Restore or Maximise from _lastWindowState, which stays
        /// Normal until the control has found its form.
        /// </summary>
        public MetroImageButtonStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                switch (_style)
                {
                    case MetroImageButtonStyle.Maximize:
                        SetMaximizeImage();
                        break;
                    case MetroImageButtonStyle.Close:
                        SetCloseImage();
                        break;
                    case MetroImageButtonStyle.Minimize:
                        SetMinimizeImage();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Setting this restarts the blend at ClickBackColor, stepping upward. SetDefaultState then
        /// starts or stops the timer, which never runs in design mode.
        /// </summary>
        public bool Pulse
        {
            get { return _pulse; }
            set
            {
                _pulse = value;
                _incrementAmount = 0.05f;
                _currentIncrement = 0f;
                SetDefaultState();
            }
        }

        public Color DisabledBackColor
        {
            get
            {
                return _disabledBackColor;
            }
            set
            {
                _disabledBackColor = value;
            }
        }

        public Color DisabledForeColor
        {
            get
            {
                return _disabledForeColor;
            }
            set
            {
                _disabledForeColor = value;

            }
        }

        #endregion

        public MetroImageButton()
        {
            SuspendLayout();
            ResumeLayout();

            // Enables user painting with double buffering. SupportsTransparentBackColor allows
            // BackColor to be Color.Transparent.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Fills the source greys in descending order: i = 0 (black) lands in entry 255 and i =
            // 255 (white) in entry 0. This must run before BackColor is set below, because that
            // setter writes NewColor into these objects.
            for (int i = 0; i < 256; i++)
            {
                int inverseI = 255 - i;

                _colorMapNormal[inverseI] = new ColorMap();
                _colorMapNormal[inverseI].OldColor =
                    Color.FromArgb(255, i, i, i);

                _colorMapHover[inverseI] = new ColorMap();
                _colorMapHover[inverseI].OldColor =
                    Color.FromArgb(255, i, i, i);

                _colorMapDown[inverseI] = new ColorMap();
                _colorMapDown[inverseI].OldColor =
                    Color.FromArgb(255, i, i, i);

                _colorMapPulse[inverseI] = new ColorMap();
                _colorMapPulse[inverseI].OldColor =
                    Color.FromArgb(255, i, i, i);
            }

            // Transparent has alpha 0, so in the normal state OnPaintBackground paints the parent
            // behind the control.
            BackColor = Color.Transparent;
            // Direct field writes skip SetColorMaps. The ForeColor assignment below rebuilds all
            // tables with the click colours already in place, while the hover fields written after
            // it reach the tables only at the next SetColorMaps call.
            _clickBackColor = Color.FromArgb(255, 241, 143, 49);
            _clickForeColor = Color.White;
            ForeColor = Color.Black;
            _hoverBackColor = Color.White;
            _hoverForeColor = Color.FromArgb(255, 241, 143, 49);

            // The owning form is usually unknown at construction, so hooking its SizeChanged waits
            // for a visibility change.
            VisibleChanged += MetroActionButton_VisibleChanged;

            // Created after the colour setters above, which is why SetDefaultState checks it for
            // null.
            _pulseTimer = new Timer();
            _pulseTimer.Tick += _pulseTimer_Tick;
            _pulseTimer.Interval = 25;
            _pulseTimer.Enabled = false;
        }

        #region Event Handlers

        /// <summary>
        /// Pressing, entering and releasing each halt the pulse, so the next tick does not
        /// overwrite the table chosen here.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (Pulse)
            {
                _pulseTimer.Stop();
            }

            base.OnMouseDown(mevent);
            SetDownState();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Pulse)
            {
                _pulseTimer.Stop();
            }

            base.OnMouseEnter(e);
            SetHoverState();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Resumes pulsing when the pointer leaves. While Pulse is on, the base handler and the
            // switch to the normal table are skipped, and the timer's next tick repaints instead.
            _pulseTimer.Enabled = Pulse & !DesignMode;

            if (!Pulse)
            {
                base.OnMouseLeave(e);
                SetDefaultState();
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (Pulse)
            {
                _pulseTimer.Stop();
            }

            base.OnMouseUp(mevent);
            SetHoverState();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // A click ends pulsing, and the Pulse setter also switches back to the normal table.
            Pulse = false;
        }

        /// <summary>
        /// Moves the blend position one step and reverses at either end. With the 0.05 step it
        /// climbs to about 1 and falls back to about 0, roughly twenty ticks each way.
        /// </summary>
        private void _pulseTimer_Tick(object sender, EventArgs e)
        {
            _currentIncrement += _incrementAmount;
            if (_currentIncrement >= 1f || _currentIncrement <= 0f)
            {
                _incrementAmount *= -1;
            }

            // Linear blend per channel: t = 0 gives ClickBackColor and t = 1 gives BackColor. For
            // example, with ClickBackColor (255, 241, 143, 49), a Transparent BackColor (0, 255,
            // 255, 255) and t = 0.5, alpha is 255 + (int)(-127.5) = 128, red is 241 + 7 = 248 and
            // green is 143 + 56 = 199.
            int newA = ClickBackColor.A + (int)((BackColor.A - ClickBackColor.A) * _currentIncrement);
            if (newA > 255)
            {
                newA = 255;
            }
            if (newA < 0)
            {
                newA = 0;
            }
            int newR = ClickBackColor.R + (int)((BackColor.R - ClickBackColor.R) * _currentIncrement);
            if (newR > 255)
            {
                newR = 255;
            }
            if (newR < 0)
            {
                newR = 0;
            }
            int newG = ClickBackColor.G + (int)((BackColor.G - ClickBackColor.G) * _currentIncrement);
            if (newG > 255)
            {
                newG = 255;
            }
            if (newG < 0)
            {
                newG = 0;
            }
            int newB = ClickBackColor.B + (int)((BackColor.B - ClickBackColor.B) * _currentIncrement);
            if (newB > 255)
            {
                newB = 255;
            }
            if (newB < 0)
            {
                newB = 0;
            }
            Color newColor = Color.FromArgb(newA, newR, newG, newB);

            // The pulse table runs from ForeColor for black pixels to the blended colour for white
            // ones, and becomes current so painting uses it.
            for (int i = 0; i < 256; i++)
            {
                int a = ColorStep(ForeColor.A, newColor.A, 256, i);
                int r = ColorStep(ForeColor.R, newColor.R, 256, i);
                int g = ColorStep(ForeColor.G, newColor.G, 256, i);
                int b = ColorStep(ForeColor.B, newColor.B, 256, i);
                _colorMapPulse[i].NewColor = Color.FromArgb(a, r, g, b);
            }
            _colorMapCurrent = _colorMapPulse;
            ImageAttributes.SetRemapTable(_colorMapCurrent);
            Refresh();
        }

        /// <summary>
        /// Hooks the form's SizeChanged once, at the first visibility change where FindForm returns
        /// a form. Later visibility changes do nothing.
        /// </summary>
        private void MetroActionButton_VisibleChanged(object sender, EventArgs e)
        {
            if (!_handlerAdded)
            {
                _parent = FindForm();

                if (_parent != null)
                {
                    _lastWindowState = _parent.WindowState;
                    _parent.SizeChanged += _parent_SizeChanged;
                    _handlerAdded = true;
                }
            }
        }

        /// <summary>
        /// Plain resizes also raise SizeChanged, so the Maximize image is swapped only when the
        /// window state actually changes. The repaint happens on every size change.
        /// </summary>
        private void _parent_SizeChanged(object sender, EventArgs e)
        {
            if (_parent.WindowState != _lastWindowState)
            {
                _lastWindowState = _parent.WindowState;
                SetMaximizeImage();
            }

            Refresh();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing for other styles, so _parent_SizeChanged can call it whatever the style.
        /// </summary>
        private void SetMaximizeImage()
        {
            if (_style == MetroImageButtonStyle.Maximize)
            {
                if (_lastWindowState == FormWindowState.Maximized)
                {
                    ImageInternal = Resources.Restore;
                }
                else
                {
                    ImageInternal = Resources.Maximise;
                }
            }
        }

        private void SetMinimizeImage()
        {
            ImageInternal = Resources.Minimise;
        }

        private void SetCloseImage()
        {
            ImageInternal = Resources.Close;
        }

        /// <summary>
        /// Any exception during painting is swallowed and another paint is requested.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (GetStyle(ControlStyles.AllPaintingInWmPaint))
                {
                    OnPaintBackground(e);
                }
                OnPaintForeground(e);
            }
            catch
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Entry 0 of the current table is the state's background colour. Unless it is fully
        /// opaque, the parent's background and content are painted into this control's area to
        /// imitate transparency. Otherwise, or when there is no parent, the area is cleared to that
        /// colour.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Parent != null)
            {
                if (_colorMapCurrent[0].NewColor.A < 255)
                {
                    GraphicsContainer c = e.Graphics.BeginContainer();

                    // Shifts drawing, and the clip rectangle with it, into the parent's
                    // coordinates so the parent's pixels under this control land at its origin.
                    // EndContainer restores the transform afterwards.
                    e.Graphics.TranslateTransform(-Left, -Top);

                    Rectangle clipRect = e.ClipRectangle;
                    clipRect.Offset(Left, Top);

                    PaintEventArgs pe =
                        new PaintEventArgs(e.Graphics, clipRect);

                    InvokePaintBackground(Parent, pe);
                    InvokePaint(Parent, pe);

                    e.Graphics.EndContainer(c);

                    return;
                }
            }

            e.Graphics.Clear(_colorMapCurrent[0].NewColor);
        }

        /// <summary>
        /// A partly transparent background is laid over the parent painting done in
        /// OnPaintBackground. Fully transparent or opaque colours need no fill here.
        /// </summary>
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            if (Parent != null)
            {
                Color color = _colorMapCurrent[0].NewColor;
                if (color.A > 0)
                {
                    if (_colorMapCurrent[0].NewColor.A < 255)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(_colorMapCurrent[0].NewColor), 0, 0, Width, Height);
                    }
                }
            }

            // The remap table held in _imageAttributes recolours the image as it is drawn.
            if (_image != null)
            {
                e.Graphics.DrawImage(
                    _image,
                    _imageRectangle,
                    0,
                    0,
                    _imageRectangle.Width,
                    _imageRectangle.Height,
                    GraphicsUnit.Pixel,
                    _imageAttributes);
            }
        }


        /// <summary>
        /// Returns point step of a linear ramp that starts at backColorValue (step 0) and moves
        /// towards foreColorValue, reaching it only at step = steps. For fore 0, back 255, steps
        /// 256 and step 128: diff is 255, the sign is -1, and (int)(-127.5 + 255) gives 127.
        /// </summary>
        private int ColorStep
            (
                int foreColorValue,
                int backColorValue,
                int steps,
                int step
            )
        {
            int diff = foreColorValue > backColorValue
                           ? foreColorValue - backColorValue
                           : backColorValue - foreColorValue;
            int col = (int)((diff / (float)steps) * step *
                            (foreColorValue > backColorValue ? 1 : -1) +
                            backColorValue);
            return col.Clamp(0, 255);
        }

        /// <summary>
        /// Rebuilds the target colours of the normal, hover and pressed tables. The source greys
        /// stay as the constructor set them.
        /// </summary>
        private void SetColorMaps()
        {
            for (int i = 0; i < 256; i++)
            {
                int a = ColorStep(ForeColor.A, BackColor.A, 256, i);
                int r = ColorStep(ForeColor.R, BackColor.R, 256, i);
                int g = ColorStep(ForeColor.G, BackColor.G, 256, i);
                int b = ColorStep(ForeColor.B, BackColor.B, 256, i);
                _colorMapNormal[i].NewColor = Color.FromArgb(a, r, g, b);
            }

            for (int i = 0; i < 256; i++)
            {
                int a = ColorStep(_hoverForeColor.A, _hoverBackColor.A, 256, i);
                int r = ColorStep(_hoverForeColor.R, _hoverBackColor.R, 256, i);
                int g = ColorStep(_hoverForeColor.G, _hoverBackColor.G, 256, i);
                int b = ColorStep(_hoverForeColor.B, _hoverBackColor.B, 256, i);
                _colorMapHover[i].NewColor = Color.FromArgb(a, r, g, b);
            }

            for (int i = 0; i < 256; i++)
            {
                int a = ColorStep(_clickForeColor.A, _clickBackColor.A, 256, i);
                int r = ColorStep(_clickForeColor.R, _clickBackColor.R, 256, i);
                int g = ColorStep(_clickForeColor.G, _clickBackColor.G, 256, i);
                int b = ColorStep(_clickForeColor.B, _clickBackColor.B, 256, i);
                _colorMapDown[i].NewColor = Color.FromArgb(a, r, g, b);
            }
        }

        /// <summary>
        /// Also starts or stops the pulse timer. While pulsing, the timer's tick does the
        /// repainting, so no Refresh is done here.
        /// </summary>
        protected virtual void SetDefaultState()
        {
            _colorMapCurrent = _colorMapNormal;
            _imageAttributes.SetRemapTable(_colorMapCurrent);
            if (_pulseTimer != null)
            {
                _pulseTimer.Enabled = Pulse && !DesignMode;
            }
            if (!Pulse)
                Refresh();
        }

        protected virtual void SetDownState()
        {
            _colorMapCurrent = _colorMapDown;
            _imageAttributes.SetRemapTable(_colorMapCurrent);
            Refresh();
        }

        protected virtual void SetHoverState()
        {
            _colorMapCurrent = _colorMapHover;
            _imageAttributes.SetRemapTable(_colorMapCurrent);
            Refresh();
        }

        #endregion
    }
}
