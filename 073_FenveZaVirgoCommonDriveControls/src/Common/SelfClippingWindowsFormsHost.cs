/*
 * Stops a hosted WinForms control from drawing outside the visible part of a scrolled area. After
 * every layout pass it intersects the host's own bounds with those of the nearest
 * ScrollContentPresenter above it. It then converts the result to device pixels and sets it as the
 * child control's window region.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace FenveZa.Virgo.Common.DriveControls.Common
{
    /// <summary>
    /// A WinForms host that clips its hosted control to the part of it that its scrolling parent
    /// shows: a WinForms window is drawn over WPF content, so without the clip it would cover
    /// whatever lies around a scrolled view.
    /// </summary>
    public class SelfClippingWindowsFormsHost : WindowsFormsHost
    {
        public SelfClippingWindowsFormsHost()
        {
            LayoutUpdated += (sender, args) => UpdateClip();
        }

        private void UpdateClip()
        {
            var child = Child;
            // Nothing is clipped without a child, or while the host is hidden or zero-sized; the
            // previous region then stays.
            if (child == null || !IsVisible || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }

            var viewport = FindViewport();
            Rect visible = new Rect(0, 0, ActualWidth, ActualHeight);
            if (viewport != null)
            {
                // The viewport's bounds are mapped into this host's coordinates so that both
                // rectangles share one origin.
                Rect viewportBounds = viewport.TransformToDescendant(this)
                                              .TransformBounds(new Rect(0, 0, viewport.ActualWidth, viewport.ActualHeight));
                visible.Intersect(viewportBounds);
            }

            var source = PresentationSource.FromVisual(this);
            // Region works in device pixels. At 150% scaling M11 and M22 are 1.5, so a visible
            // 100×40 rectangle becomes 150×60. Without a composition target the scale stays 1.
            Matrix toDevice = source?.CompositionTarget != null ? source.CompositionTarget.TransformToDevice : Matrix.Identity;
            // When the control is fully scrolled out, the empty region hides all of it.
            var region = visible.IsEmpty
                             ? new System.Drawing.Region(System.Drawing.Rectangle.Empty)
                             : new System.Drawing.Region(new System.Drawing.Rectangle(
                                   (int)(visible.X * toDevice.M11), (int)(visible.Y * toDevice.M22),
                                   (int)System.Math.Ceiling(visible.Width * toDevice.M11), (int)System.Math.Ceiling(visible.Height * toDevice.M22)));
            child.Region = region;
        }

        private FrameworkElement FindViewport()
        {
            DependencyObject current = VisualTreeHelper.GetParent(this);
            while (current != null)
            {
                if (current is ScrollContentPresenter presenter)
                {
                    return presenter;
                }

                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }
    }
}
