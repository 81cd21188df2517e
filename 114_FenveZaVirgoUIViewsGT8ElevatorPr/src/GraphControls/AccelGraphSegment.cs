/*
 * A concrete graph segment: all of its start and end point sizing comes from GraphSegment, and
 * only its default style is its own.
 */
using System.Windows;
using FenveZa.Common;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Movements;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.GraphControls
{
    /// <summary>
    /// A specific segment of the accel setting
    /// </summary>
    public class AccelGraphSegment : GraphSegment
    {
        static AccelGraphSegment()
        {
            // WPF looks up a theme style keyed by this type, so this segment can get a template of
            // its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AccelGraphSegment), new FrameworkPropertyMetadata(typeof(AccelGraphSegment)));
        }
    }
}
