/*
 * Factory contract that pairs parameter models with WPF screen points keyed by enum values,
 * producing a sequence of point parameter content models.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using System;
using System.Collections.Generic;
using System.Windows;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public interface IPointParameterContentModelFactory
    {
        IEnumerable<IPointParameterContentModel> Build(
            IEnumerable<FenveZa.SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel> models, 
            IDictionary<Enum, Point> points);
    }
}
