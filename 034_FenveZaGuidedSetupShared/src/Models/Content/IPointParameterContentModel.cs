/*
 * Places a parameter content block at a WPF point, in the form diagram content uses.
 */
using System.Windows;

namespace FenveZa.GuidedSetup.Shared.Models.Content
{
    public interface IPointParameterContentModel
    {
        IParameterContentModel Parameter { get; set; }

        Point Point { get; set; }
    }
}
