/*
 * A RangeSlider that shows a single thumb by collapsing the template part named LowerSlider. It
 * also blocks property-value and resource inheritance from its ancestors.
 */
using System.Windows;
using ExtendedSlider = FenveZa.UICommon.WPFCustomControls.RangeSlider.ExtendedSlider;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Controls
{
    public class NoInheritanceSingleRangeSlider : RangeSlider
    {
        public NoInheritanceSingleRangeSlider()
        {
            // SkipAllNext makes inherited values and resource lookups skip every element above
            // this one.
            InheritanceBehavior = InheritanceBehavior.SkipAllNext;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no LowerSlider part, or that part is not an ExtendedSlider,
            // nothing is hidden.
            if (GetTemplateChild("LowerSlider") is ExtendedSlider lowerSlider)
            {
                lowerSlider.Visibility = Visibility.Collapsed;
            }
        }
    }

}
