/*
 * A graph element with a bindable text label, shared by the two axis controls; each axis sets its
 * own start and end points.
 */
using System.ComponentModel;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.GraphControls
{
    /// <summary>
    /// The axis class
    /// </summary>
    public abstract class GraphAxis : GraphElement
    {
        #region properties
        [Category("Custom")]
        public string AxisLabel
        {
            get { return (string)GetValue(AxisLabelProperty); }
            set { SetValue(AxisLabelProperty, value); }
        }
        #endregion

        #region DependencyPrperties
        /// <summary>
        /// The default is string.Empty, so the getter returns an empty label, not null, until a
        /// value is set.
        /// </summary>
        public static readonly DependencyProperty AxisLabelProperty =
    DependencyProperty.Register("AxisLabel", typeof(string), typeof(GraphAxis), new PropertyMetadata(string.Empty));
        #endregion
    }
}
