/*
 * Draws the vertical axis along the right edge of the control, from bottom to top.
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.GraphControls
{
    /// <summary>
    /// Accel Jerk axis
    /// </summary>
    public class GraphYaxis : GraphAxis
    {
        static GraphYaxis()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphYaxis), new FrameworkPropertyMetadata(typeof(GraphYaxis)));
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            double width = ActualWidth;
            double height = ActualHeight;

            
            // WPF's y axis grows downward, so (width, height) is the bottom-right corner; a 50 by
            // 200 control draws from (50,200) to (50,0).
            StartPoint = new Point(width, height);
            EndPoint = new Point(width, 0);
        }
    }
}
