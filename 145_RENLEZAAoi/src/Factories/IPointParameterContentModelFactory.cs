/*
 * Declares a factory that pairs parameter models with screen points, keyed by enum member, to
 * produce point parameter content models.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Factories
{
    public interface IPointParameterContentModelFactory {
        IEnumerable<IPointParameterContentModel> Build(IEnumerable<IParameterModel> models, IDictionary<Enum, Point> points);
    }
}
