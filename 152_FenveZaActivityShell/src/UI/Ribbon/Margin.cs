/*
 * A mutable value type that holds four edge sizes. The one-argument constructor sets all four to
 * the same value, and a default instance has every edge at zero.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    public struct Margin
    {
        private double _left;
        private double _right;
        private double _top;
        private double _bottom;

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

        public Margin(double UniformedSize)
        {
            _left = UniformedSize;
            _right = UniformedSize;
            _top = UniformedSize;
            _bottom = UniformedSize;
        }

        /// <summary>
        /// Parameters run left, top, right, bottom, while the fields are assigned in a different
        /// order. For example, Margin(1, 2, 3, 4) gives Left 1, Top 2, Right 3 and Bottom 4.
        /// </summary>
        public Margin(double left, double top, double right, double bottom)
        {
            _left = left;
            _right = right;
            _top = top;
            _bottom = bottom;
        }
    }
}
