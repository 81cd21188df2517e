/*
 * Holds the validated settings of a spinner ring: a value range (Minimum, Maximum, Value),
 * direction, spinning, speed, width and start angle. Setters that change what is shown set
 * NeedsRefresh, which this class only raises and never clears; Speed and Width leave it alone.
 */
using System;
using System.ComponentModel;

namespace FenveZa.Launchpad.Controls
{
    public class MetroProgressSpinnerRing
    {
        private float _startAngle;
        private float _angle = 270;
        /// <summary>
        /// Current angle. It starts at 270 while StartAngle starts at 0, and setting StartAngle
        /// moves it too.
        /// </summary>
        internal float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        private bool _backwards = false;
        internal bool NeedsRefresh { get; set; }
        private int _maximum = 100;
        private int _minimum = 0;
        private float _speed = 1;
        private bool _spinning = true;
        private int _value = 0;
        private int _width = 3;

        [Category("Behaviour"), DefaultValue(false)]
        public bool Backwards
        {
            get { return _backwards; }
            set
            {
                _backwards = value;
                NeedsRefresh = true;
            }
        }

        [Category("Appearance"), DefaultValue(0)]
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                // Maximum must exceed Minimum. A Value above the new Maximum is pulled down to it,
                // while -1 is never affected because Maximum is at least 1 here.
                if (value <= _minimum)
                {
                    throw new ArgumentOutOfRangeException("Maximum value must be > Minimum.", (Exception)null);
                }
                if (_value > value)
                {
                    _value = value;
                }
                _maximum = value;
                NeedsRefresh = true;
            }
        }

        [Category("Appearance"), DefaultValue(0)]
        public int Minimum
        {
            get { return _minimum; }
            set
            {
                // Minimum must be at least 0 and below Maximum.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Minimum value must be >= 0.", (Exception)null);
                }
                if (value >= _maximum)
                {
                    throw new ArgumentOutOfRangeException("Minimum value must be < Maximum.", (Exception)null);
                }
                // A Value of -1 is left as is, and any other Value below the new Minimum is raised
                // to it.
                if ((_value != -1) && (_value < value))
                {
                    _value = value;
                }
                _minimum = value;
                NeedsRefresh = true;
            }
        }

        [Category("Behaviour"), DefaultValue(1.0f)]
        public float Speed
        {
            get { return _speed; }
            set
            {
                // Speed must lie in (0, 10], so for example 0 and 10.5 throw.
                if (value <= 0 || value > 10)
                {
                    throw new ArgumentOutOfRangeException("Speed value must be > 0 and <= 10.", (Exception)null);
                }
                _speed = value;
            }
        }

        [Category("Behaviour"), DefaultValue(true)]
        public bool Spinning
        {
            get { return _spinning; }
            set
            {
                _spinning = value;
                NeedsRefresh = true;
            }
        }

        [Category("Apperance"), DefaultValue(true)]
        public float StartAngle
        {
            get { return _startAngle; }
            set
            {
                // Also resets the current Angle to the new start.
                _startAngle = value;
                _angle = value;
                NeedsRefresh = true;
            }
        }

        [Category("Appearance"), DefaultValue(0)]
        public int Value
        {
            get { return _value; }
            set
            {
                // -1 is accepted regardless of the range. For example, with Minimum 0 and Maximum
                // 100, both -1 and 50 pass but 101 throws.
                if (value != -1 && (value < _minimum || value > _maximum))
                {
                    throw new ArgumentOutOfRangeException("Progress value must be -1 or between Minimum and Maximum.", (Exception)null);
                }
                _value = value;
                NeedsRefresh = true;
            }
        }

        [Category("Appearance"), DefaultValue(3)]
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
    }
}
