/*
 * Places a parameter content model at a WPF Point for a diagram.
 */
using System.Windows;

namespace RENLEZA.Aoi.Models.Content
{
    public interface IPointParameterContentModel
    {
        IParameterContentModel Parameter { get; set; }
        Point Point { get; set; }
    }
}
