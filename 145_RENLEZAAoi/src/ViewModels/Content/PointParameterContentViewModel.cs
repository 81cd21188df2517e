/*
 * Pairs a parameter content view-model with a WPF Point, both copied once from a Builder when it
 * is constructed, so the pair stays fixed after Build.
 */
using System.Windows;

namespace RENLEZA.Aoi.ViewModels.Content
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

        #region Builder

        public class Builder
        {
            public IParameterContentViewModel Parameter { get; set; }

            /// <summary>
            /// Point is a struct, so a builder whose Point is never set yields (0,0).
            /// </summary>
            public Point Point { get; set; }

            public IPointParameterContentViewModel Build()
            {
                return new PointParameterContentViewModel(this);
            }
        }

        #endregion
    }
}
