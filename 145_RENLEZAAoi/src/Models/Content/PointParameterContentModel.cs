namespace RENLEZA.Aoi.Models.Content
{
    #region Usings

    using System.Windows;

    #endregion

    /// <summary>
    /// See <see cref="IPointParameterContentModel"/>
    /// </summary>
    public class PointParameterContentModel : IPointParameterContentModel
    {
        /// <summary>
        /// See <see cref="IPointParameterContentModel.Parameter"/> 
        /// </summary>
        public IParameterContentModel Parameter { get; set; }

        /// <summary>
        /// See <see cref="IPointParameterContentModel.Point"/> 
        /// </summary>
        public Point Point { get; set; }
    }
}
