/*
 * Draws the time axis as a horizontal line along the top edge, across the control's full width.
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.GraphControls
{
    /// <summary>
    /// time axis
    /// </summary>
    public class GraphXaxis : GraphAxis
    {
        static GraphXaxis()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphXaxis), new FrameworkPropertyMetadata(typeof(GraphXaxis)));
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            double width = ActualWidth;

            // This is recomputed on each size change; a width of 400 gives the points (0,0) and
            // (400,0).
            StartPoint = new Point(0, 0);
            EndPoint = new Point(width, 0);
        }
    }
}
