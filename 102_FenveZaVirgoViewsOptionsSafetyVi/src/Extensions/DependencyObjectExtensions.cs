/*
 * Walks up the visual tree from d, starting with d itself, and returns the first element of type
 * T, or null.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Extensions
{
  internal static class DependencyObjectExtensions
  {
    [DebuggerStepThrough]
    public static T FindAncestor<T>(this DependencyObject d) where T : DependencyObject
    {
      var parent = d;
      while (parent != null && !(parent is T))
      {
        parent = VisualTreeHelper.GetParent(parent);
      }

      return parent as T;
    }
  }
}
