/*
 * A WPF user control that shows one byte of a parameter value's integer as eight black-or-white
 * brushes, with text labels giving the bit numbers at each end. PValue picks the value and
 * ByteNumber picks the byte. Changing either one re-coerces the read-only Bit0–Bit7 properties,
 * and changing ByteNumber also re-coerces the labels. Every read-only property gets its value only
 * from its coerce callback, never from its base value, so a CoerceValue call is what refreshes it.
 * The bit callbacks share BitHelper, which reads both inputs from the control being coerced.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.SolarPump.Controls
{
    /// <summary>
    /// Interaction logic for ByteDisplay.xaml
    /// </summary>
    public partial class ByteDisplay : UserControl, INotifyPropertyChanged
    {
        public ByteDisplay()
        {
            InitializeComponent();
        }

        #region PValue

        /// <summary>
        /// Defaults to PValue.Unknown. OnValueChanged runs on every change so that the bit brushes
        /// follow the new value.
        /// </summary>
        public static readonly DependencyProperty PValueProperty =
            DependencyProperty.Register("PValue", typeof(PValue), typeof(ByteDisplay),
                new PropertyMetadata(PValue.Unknown, OnValueChanged));

        public PValue PValue
        {
            get => (PValue)GetValue(PValueProperty);
            set => SetValue(PValueProperty, value);
        }

        /// <summary>
        /// Only the bit brushes depend on the value, so the labels are not re-coerced here.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ByteDisplay control)
            {
                control.CoerceValue(Bit0Property);
                control.CoerceValue(Bit1Property);
                control.CoerceValue(Bit2Property);
                control.CoerceValue(Bit3Property);
                control.CoerceValue(Bit4Property);
                control.CoerceValue(Bit5Property);
                control.CoerceValue(Bit6Property);
                control.CoerceValue(Bit7Property);
            }
        }


        #endregion

        #region ByteNumber

        /// <summary>
        /// Defaults to -1, which is outside 0–3. The labels use it unclamped and show "-1" and
        /// "-8", while BitHelper clamps it to 0 and so shows the lowest byte.
        /// </summary>
        public static readonly DependencyProperty ByteNumberProperty =
            DependencyProperty.Register("ByteNumber", typeof(int), typeof(ByteDisplay), new PropertyMetadata(-1, OnByteNumberChanged));

        public event PropertyChangedEventHandler PropertyChanged;

        public int ByteNumber
        {
            get => (int)GetValue(ByteNumberProperty);
            set => SetValue(ByteNumberProperty, value);
        }

        private static void OnByteNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Have to cast, but casting could produce null reference so check for null just before setting
            if (d is ByteDisplay control)
            {
                // The labels are derived from ByteNumber alone. Their coerce callbacks ignore the
                // base value, so re-coercing is the only way they update.
                control.CoerceValue(LHSNumberProperty);
                control.CoerceValue(RHSNumberProperty);

                control.CoerceValue(Bit0Property);
                control.CoerceValue(Bit1Property);
                control.CoerceValue(Bit2Property);
                control.CoerceValue(Bit3Property);
                control.CoerceValue(Bit4Property);
                control.CoerceValue(Bit5Property);
                control.CoerceValue(Bit6Property);
                control.CoerceValue(Bit7Property);
            }
        }
        #endregion

        #region LHSNumber

        /// <summary>
        /// Read-only, so only the key holder can set it. Its text comes entirely from OnCoerceLHS.
        /// </summary>
        public static readonly DependencyPropertyKey LHSNumberPropertyKey =
            DependencyProperty.RegisterReadOnly("LHSNumber", typeof(string),
                typeof(ByteDisplay), new PropertyMetadata(string.Empty, null, OnCoerceLHS));

        public static readonly DependencyProperty LHSNumberProperty = LHSNumberPropertyKey.DependencyProperty;

        public string LHSNumber
        {
            get => (string)GetValue(LHSNumberProperty);
            protected set => SetValue(LHSNumberPropertyKey, value);
        }

        /// <summary>
        /// Gives the highest bit number in the selected byte: ByteNumber 1 gives 1*8+7 = "15".
        /// ByteNumber is not clamped here, so 5 gives "47".
        /// </summary>
        private static object OnCoerceLHS(DependencyObject d, object value)
        {
            if (d is ByteDisplay control)
            {
                return ((control.ByteNumber) * 8 + 7).ToString();
            }
            return null;
        }
        #endregion

        #region RHSNumber

        public static readonly DependencyPropertyKey RHSNumberPropertyKey =
            DependencyProperty.RegisterReadOnly("RHSNumber", typeof(string),
                typeof(ByteDisplay), new PropertyMetadata(string.Empty, null, OnCoerceRHS));

        public static readonly DependencyProperty RHSNumberProperty = RHSNumberPropertyKey.DependencyProperty;

        public string RHSNumber
        {
            get => (string)GetValue(RHSNumberProperty);
            protected set => SetValue(RHSNumberPropertyKey, value);
        }

        /// <summary>
        /// Gives the lowest bit number in the selected byte: ByteNumber 1 gives "8", and the
        /// default -1 gives "-8".
        /// </summary>
        private static object OnCoerceRHS(DependencyObject d, object value)
        {
            if (d is ByteDisplay control)
            {
                return (control.ByteNumber * 8).ToString();
            }
            return null;
        }
        #endregion

        #region Bitn

        /// <summary>
        /// Limits value to the range min–max: Clamp(5, 0, 3) = 3 and Clamp(-1, 0, 3) = 0.
        /// </summary>
        private int Clamp(int value, int min, int max)
        {
            return value > max ? max : value < min ? min : value;
        }

        /// <summary>
        /// The position is clamped to 0–31 so the shift stays within an int. Shift binds tighter
        /// than &amp;, so this is (value &gt;&gt; pos) &amp; 1. For example, value 256 at position
        /// 8 gives 1, which is true.
        /// </summary>
        private bool BitSniffer(int value, int bitPosition)
        {
            var bitToSniff = Clamp(bitPosition, 0, 31);
            return Convert.ToBoolean(value >> bitToSniff & 1);
        }

        /// <summary>
        /// Uses only d's ByteNumber and PValue, not the instance it is called on. A ByteNumber
        /// above 3 clamps to 3, so the highest byte is shown again rather than nothing.
        /// </summary>
        private Brush BitHelper(DependencyObject d, int bitPosition)
        {
            if (d is ByteDisplay control)
            {
                // ByteNumber 1 gives an offset of 8. Bit 0 then reads bit 8 of the integer, so for
                // PValue 256 it is black and for 255 it is white.
                int byteOffset = Clamp(control.ByteNumber, 0, 3) * 8;
                int adjustedBitPos = byteOffset + bitPosition;
                if (true == BitSniffer(control.PValue.AsInt, adjustedBitPos))
                {
                    return Brushes.Black;
                }
                return Brushes.White;
            }

            // Red is returned when the object being coerced is not a ByteDisplay.
            return Brushes.Red;
        }

        #region Bit0
        /// <summary>
        /// The default brush is null until the first coercion, which happens when PValue or
        /// ByteNumber changes.
        /// </summary>
        public static readonly DependencyPropertyKey Bit0PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit0", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit0));

        public static readonly DependencyProperty Bit0Property = Bit0PropertyKey.DependencyProperty;

        public Brush Bit0
        {
            get => (Brush)GetValue(Bit0Property);
            protected set => SetValue(Bit0PropertyKey, value);
        }

        /// <summary>
        /// BitHelper is an instance method, so a fresh ByteDisplay is created just to call it. The
        /// brush returned depends on d alone.
        /// </summary>
        private static Brush OnCoerceBit0(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();

            return dummy.BitHelper(d, 0);
        }
        #endregion

        #region Bit1
        public static readonly DependencyPropertyKey Bit1PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit1", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit1));

        public static readonly DependencyProperty Bit1Property = Bit1PropertyKey.DependencyProperty;

        public Brush Bit1
        {
            get => (Brush)GetValue(Bit1Property);
            protected set => SetValue(Bit1PropertyKey, value);
        }

        /// <summary>
        /// Same as OnCoerceBit0 but for position 1 within the selected byte.
        /// </summary>
        private static Brush OnCoerceBit1(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 1);
        }
        #endregion

        #region Bit2
        public static readonly DependencyPropertyKey Bit2PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit2", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit2));

        public static readonly DependencyProperty Bit2Property = Bit2PropertyKey.DependencyProperty;

        public Brush Bit2
        {
            get => (Brush)GetValue(Bit2Property);
            protected set => SetValue(Bit2PropertyKey, value);
        }

        private static Brush OnCoerceBit2(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 2);
        }
        #endregion

        #region Bit3
        public static readonly DependencyPropertyKey Bit3PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit3", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit3));

        public static readonly DependencyProperty Bit3Property = Bit3PropertyKey.DependencyProperty;

        public Brush Bit3
        {
            get => (Brush)GetValue(Bit3Property);
            protected set => SetValue(Bit3PropertyKey, value);
        }

        private static Brush OnCoerceBit3(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 3);
        }
        #endregion

        #region Bit4
        public static readonly DependencyPropertyKey Bit4PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit4", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit4));

        public static readonly DependencyProperty Bit4Property = Bit4PropertyKey.DependencyProperty;

        public Brush Bit4
        {
            get => (Brush)GetValue(Bit4Property);
            protected set => SetValue(Bit4PropertyKey, value);
        }

        /// <summary>
        /// Position 4 within the selected byte: with ByteNumber 0 and value 16 this returns black.
        /// </summary>
        private static Brush OnCoerceBit4(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 4);
        }
        #endregion

        #region Bit5
        public static readonly DependencyPropertyKey Bit5PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit5", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit5));

        public static readonly DependencyProperty Bit5Property = Bit5PropertyKey.DependencyProperty;

        public Brush Bit5
        {
            get => (Brush)GetValue(Bit5Property);
            protected set => SetValue(Bit5PropertyKey, value);
        }

        private static Brush OnCoerceBit5(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 5);
        }
        #endregion

        #region Bit6
        public static readonly DependencyPropertyKey Bit6PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit6", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit6));

        public static readonly DependencyProperty Bit6Property = Bit6PropertyKey.DependencyProperty;

        public Brush Bit6
        {
            get => (Brush)GetValue(Bit6Property);
            protected set => SetValue(Bit6PropertyKey, value);
        }

        private static Brush OnCoerceBit6(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 6);
        }
        #endregion

        #region Bit7
        public static readonly DependencyPropertyKey Bit7PropertyKey =
            DependencyProperty.RegisterReadOnly("Bit7", typeof(Brush),
                typeof(ByteDisplay), new PropertyMetadata(null, null, OnCoerceBit7));

        public static readonly DependencyProperty Bit7Property = Bit7PropertyKey.DependencyProperty;

        public Brush Bit7
        {
            get => (Brush)GetValue(Bit7Property);
            protected set => SetValue(Bit7PropertyKey, value);
        }

        /// <summary>
        /// The top bit of the selected byte. With ByteNumber 3 this reads bit 31, the sign bit, so
        /// any negative value gives black.
        /// </summary>
        private static Brush OnCoerceBit7(DependencyObject d, object value)
        {
            var dummy = new ByteDisplay();
            return dummy.BitHelper(d, 7);
        }
        #endregion


        #endregion
    }
}
