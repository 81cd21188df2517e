/*
 * Shared mechanism for graph elements held in 0-to-1 coordinates. Whenever the fractional element
 * or the actual size changes, the subclass's CreateScaledElement rebuilds the pixel version, and
 * all properties are reported changed so bound views refresh. Subclasses only supply
 * CreateScaledElement, and they can use ScalePoint and ScaleSize to multiply by the current size.
 */
using System;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Graph
{
    /// <summary>
    /// Base for a graph element defined in fractional (unit) coordinates
    /// and scaled to the actual size of the graph.
    /// </summary>
    public abstract class ScalableGraphElement<T> : ViewModelBase, IScalableGraphElement where T : new()
    {
        #region Fields

        private Size _actualSize;
        private T _fractionalElement;

        #endregion Fields

        #region Constructors

        protected ScalableGraphElement()
        {
            // For a reference type T the field starts as null, so an instance is created here so
            // that the Equals call in the FractionalElement setter has an object to run on. A
            // value type already holds its default.
            if ((!((_fractionalElement is ValueType))))
            {
                _fractionalElement = new T();
            }
        }

        #endregion Constructors

        #region Properties

        public Size ActualSize
        {
            get
            {
                return _actualSize;
            }
            set
            {
                if (_actualSize != value)
                {
                    _actualSize = value;
                    ScaleElement();
                }
            }
        }

        internal T FractionalElement
        {
            get
            {
                return _fractionalElement;
            }
            set
            {
                if (!_fractionalElement.Equals(value))
                {
                    _fractionalElement = value;
                    ScaleElement();
                }
            }
        }

        protected T ScaledElement { get; set; }

        #endregion Properties

        #region Methods

        protected abstract T CreateScaledElement();


        /// <summary>
        /// Multiplies each coordinate by the matching dimension, so (0.5, 0.25) at 400x200 becomes
        /// (200, 50).
        /// </summary>
        protected Point ScalePoint(Point fractionalPoint)
        {
            return new Point(fractionalPoint.X * ActualSize.Width, fractionalPoint.Y * ActualSize.Height);
        }

        protected Size ScaleSize(Size fractionalSize) {
            return new Size(fractionalSize.Width * ActualSize.Width, fractionalSize.Height * ActualSize.Height);
        }

        #endregion Methods

        #region Private Methods

        private void ScaleElement()
        {
            // While either dimension is zero, scaling is skipped and ScaledElement keeps its
            // previous value, which is the default at first.
            if (ActualSize.Width.Equals(0) || ActualSize.Height.Equals(0))
            {
                return;
            }

            ScaledElement = CreateScaledElement();
            RaiseAllPropertiesChanged();
        }

        #endregion Private Methods
    }
}
