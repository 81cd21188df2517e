/*
 * Ties one parameter view model to a WPF Point. It is the element type of
 * DiagramContentViewModel's Parameters and is assembled through the nested Builder.
 */
using System.Windows;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public class PointParameterContentViewModel : IPointParameterContentViewModel
    {
        public PointParameterContentViewModel(Builder builder)
        {
            Parameter = builder.Parameter;
            Point = builder.Point;
        }

        public IParameterContentViewModel Parameter { get; }

        public Point Point { get; }

        public class Builder
        {
            public IParameterContentViewModel Parameter { get; set; }

            /// <summary>
            /// Point is a struct, so it stays at (0,0) when the builder leaves it unset.
            /// </summary>
            public Point Point { get; set; }

            public IPointParameterContentViewModel Build()
            {
                return new PointParameterContentViewModel(this);
            }
        }
    }
}
