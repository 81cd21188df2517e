/*
 * A base control that holds the start and end points, in pixels, of a line drawn by its template.
 * Subclasses set the points when their size changes, while other code can only read or bind them.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.GraphControls
{
    /// <summary>
    /// The graph class
    /// </summary>
    public abstract class GraphElement : Control
    {
        #region Dependency Properties
        /// <summary>
        /// This is registered read-only, so only code holding the key, meaning this class and its
        /// subclasses, can write the point. Both points stay at the origin until a subclass
        /// computes them.
        /// </summary>
        public static readonly DependencyPropertyKey StartPointPropertyKey =
            DependencyProperty.RegisterReadOnly("StartPoint", typeof(Point), typeof(GraphElement), new PropertyMetadata(new Point(0, 0)));
        /// <summary>
        /// Bindings and GetValue use this public identifier; it allows reading only.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty = StartPointPropertyKey.DependencyProperty;

        public static readonly DependencyPropertyKey EndPointPropertyKey =
            DependencyProperty.RegisterReadOnly("EndPoint", typeof(Point), typeof(GraphElement), new PropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty EndPointProperty = EndPointPropertyKey.DependencyProperty;
        #endregion

        #region properties
        /// <summary>
        /// point from which a line is drawn
        /// </summary>
        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            // The setter writes through the key; calling SetValue with StartPointProperty would
            // throw, because the property is read-only.
            protected set { SetValue(StartPointPropertyKey, value); }
        }

        /// <summary>
        /// point to which a line is drawn
        /// </summary>
        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            protected set { SetValue(EndPointPropertyKey, value); }
        }
        #endregion
    }
}
