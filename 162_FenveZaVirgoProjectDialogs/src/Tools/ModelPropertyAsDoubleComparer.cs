/*
 * Orders IModel objects by a string the supplied function reads from each model, parsed as a
 * double, ascending or descending. Nulls, non-IModel items and unparsable strings all count as 0,
 * so they tie with each other and with a real zero.
 */
using System;
using System.Collections;
using System.ComponentModel;
using FenveZa.Devices;

namespace FenveZa.Virgo.Project.Dialogs.Tools
{
    internal class ModelPropertyAsDoubleComparer : IComparer
    {
        private readonly ListSortDirection _sortDirection;
        private readonly Func<IModel, string> _modelFunction;

        public ModelPropertyAsDoubleComparer(ListSortDirection sortDirection, Func<IModel, string> modelFunction)
        {
            _sortDirection = sortDirection;
            _modelFunction = modelFunction;
        }

        public int Compare(object x, object y)
        {
            var xModel = x as IModel;
            var yModel = y as IModel;

            var xValue = GetModelPropertyAsDouble(xModel);
            var yValue = GetModelPropertyAsDouble(yModel);

            // Descending swaps the operands rather than negating: for x=2, y=10, 10.CompareTo(2)
            // gives 1, so 10 sorts first.
            return _sortDirection == ListSortDirection.Ascending
                       ? xValue.CompareTo(yValue)
                       : yValue.CompareTo(xValue);
        }

        private double GetModelPropertyAsDouble(IModel model)
        {
            if (model == null)
                return 0;

            var property = _modelFunction.Invoke(model);

            // Parsing uses the current culture, so which decimal separator is accepted depends on
            // the thread's settings.
            if (Double.TryParse(property, out var doubleValue))
                return doubleValue;

            return 0;
        }
    }
}
