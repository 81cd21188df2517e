/*
 * Keeps a pool of extra left Y axes on a ScottPlot plot so traces can borrow and return axes.
 * NextFreeYAxis reuses a released entry or adds a new axis to the plot. FreeYAxis hides an axis
 * and releases it. Clear removes every pooled axis from the plot and empties the pool.
 */
namespace FenveZa.Scope
{
    using System.Collections.Generic;
    using ScottPlot;

    public class YAxes
    {
        private readonly Plot _plot;
        private class YAxisAttributes
        {
            public IAxis Axis { get; set; }

            public bool InUse { get; set; }
        }

        private readonly List<YAxisAttributes> _yAxes = new();


        public YAxes(Plot plot)
        {
            _plot = plot;
        }

        public void Clear()
        {
            if (_plot != null)
            {
                foreach (YAxisAttributes axes in _yAxes)
                {
                    _plot.Axes.Remove(axes.Axis);
                }
            }
            _yAxes.Clear();
        }

        public IAxis NextFreeYAxis()
        {
            IAxis freeYAxis = null;
            foreach (YAxisAttributes axes in _yAxes)
            {
                // The scan runs in list order, so the earliest released axis is handed out first.
                if (!axes.InUse)
                {
                    axes.InUse = true;
                    freeYAxis = axes.Axis;
                    break;
                }
            }

            // A new axis is created only when every pooled axis is in use; with two axes both
            // taken, a third is added.
            if (freeYAxis == null)
            {
                YAxisAttributes newYAxis = new()
                {
                    Axis = _plot.Axes.AddLeftAxis(),
                    InUse = true,
                };
                _yAxes.Add(newYAxis);
                freeYAxis = newYAxis.Axis;
            }
            return freeYAxis;
        }

        public int NumberOfVisibleAxes
        {
            get 
            {
                int count = 0;
                foreach (YAxisAttributes axes in _yAxes)
                {
                    // Freed axes are hidden and also fail the InUse test, so only assigned, shown
                    // axes are counted.
                    if (axes.InUse && axes.Axis.IsVisible)
                    {
                        ++count;
                    }
                }
                return count;
            }
        }

        public void FreeYAxis(IAxis axisToFree)
        {
            foreach (YAxisAttributes axes in _yAxes)
            {
                // An axis that is not in the pool, or is already free, is ignored.
                if (axes.InUse && axes.Axis == axisToFree)
                {
                    axes.Axis.IsVisible = false;
                    axes.InUse = false;
                    break;
                }
            }
        }
        
    }
}
