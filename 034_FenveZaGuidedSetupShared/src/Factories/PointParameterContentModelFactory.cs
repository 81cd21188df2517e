/*
 * Pairs parameter models with points keyed by enum values. It builds a content model for each
 * parameter whose name equals a key's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Models.Content;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public class PointParameterContentModelFactory : IPointParameterContentModelFactory
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public PointParameterContentModelFactory(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        public IEnumerable<IPointParameterContentModel> Build(IEnumerable<IParameterModel> models,
            IDictionary<Enum, Point> points)
        {
            // The method is lazy: it runs only as the caller enumerates the result, it reruns on
            // each enumeration, and it follows the order of the models.
            foreach (var model in models)
            {
                // SingleOrDefault throws if two keys have the same text. With no match, it returns
                // the default pair, whose null Key skips the model.
                var point = points.SingleOrDefault(p => p.Key.ToString() == model.Name);
                if (point.Key == null) continue;

                // Each parameter's content model is built from that model alone, with empty
                // strings and null for the other arguments.
                var parameter = _parameterContentModelFactory.Build(new[] { model }, string.Empty, string.Empty, null);

                yield return new PointParameterContentModel { Parameter = parameter, Point = point.Value, };
            }
        }
    }
}
