#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// This class is used in the Margin field of a normal control, and specifies the 4 Margin sizes
    /// (Left, Right, Top, Bottom)
    /// This is defined as a structure so there is no chance that an object could set one value without the other
    /// </summary>
    public struct Margin
    {
        #region Public Properties

        /// <summary>
        /// Margin is a value type. Changing a side on a copy, such as one read from a property,
        /// leaves the source unchanged, so assign a whole Margin back.
        /// </summary>
        public double Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public double Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public double Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public double Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a margin, setting all sides to have the same UniformedSize
        /// </summary>
        /// <param name="UniformedSize">The size of all the 4 sides</param>
        public Margin(double UniformedSize)
        {
            _left = UniformedSize;
            _right = UniformedSize;
            _top = UniformedSize;
            _bottom = UniformedSize;
        }

        /// <summary>
        /// Constructs a margin from separate sides
        /// </summary>
        /// <param name="left">Left margin width</param>
        /// <param name="top">Top margin width</param>
        /// <param name="right">Right margin width</param>
        /// <param name="bottom">Bottom margin width</param>
        public Margin(double left, double top, double right, double bottom)
        {
            // Arguments run left, top, right, bottom, unlike the field order. For example, new
            // Margin(1, 2, 3, 4) gives Left 1, Top 2, Right 3, Bottom 4.
            _left = left;
            _right = right;
            _top = top;
            _bottom = bottom;
        }

        #endregion



        /// <summary>
        /// default(Margin) leaves all four sides at zero.
        /// </summary>
        private double _left;
        private double _right;
        private double _top;
        private double _bottom;
    }
}
