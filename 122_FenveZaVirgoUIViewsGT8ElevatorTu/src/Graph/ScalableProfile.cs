using System.Text;
using System.Windows.Media;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Graph
{
    /// <summary>
    /// The lift travel profile curve, defined in a 1x1 box and rebuilt at the graph's actual size.
    /// </summary>
    public class ScalableProfile : ScalableGraphElement<PathGeometry> 
    {
        #region Constructors

        internal ScalableProfile()
        {
            // We'll define the 'fractional' element ourselves
            FractionalElement = CreateFractionalProfileGeometry();
        }

        #endregion Constructors

        #region Overrides

        public PathGeometry PathGeometry
        {
            get
            {
                return ScaledElement;
            }
        }

        /// <summary>
        /// Profile path geometry is defined out of a unit size (1 high x 1 wide)
        /// Now scale and translate to this graph's current size and create the outline at that size
        /// </summary>
        protected override PathGeometry CreateScaledElement()
        {
            // Width and height scale independently, so the curve stretches to the graph's aspect
            // ratio.
            var transformToScale = new ScaleTransform(ActualSize.Width, ActualSize.Height);
            // The geometry is cloned so the unit geometry keeps no transform and can be rescaled
            // again from scratch.
            var geometry = FractionalElement.Clone();
            geometry.Transform = transformToScale;

            // Remember this is an outline. So an extrusion
            var pathGeom = PathGeometry.CreateFromGeometry(geometry);
            // The outline is a filled shape around the stroke, so the result is filled rather than
            // stroked.
            var outline = pathGeom.GetOutlinedPathGeometry();
            return outline;            
        }

        /// <summary>
        /// Create the profile path geometry from a <see cref="StringBuilder"/> object.
        /// </summary>
        /// <returns>The <see cref="PathGeometry"/> defined by the drawn path string</returns>
        private static PathGeometry CreateFractionalProfileGeometry() 
        {
            // Create a unit 'profile'
            var pathBuilder = new StringBuilder();
            // The path starts at the bottom left; y grows downward, so y=1 is the bottom edge.
            pathBuilder.Append("M 0,1 ");
            // Relative segments: rise with rounded corners to the top, a flat run from x 0.45 to
            // 0.55, then a mirror-image descent that ends at (1,1).
            pathBuilder.Append("q 0.05,0 0.1,-0.125 ");
            pathBuilder.Append("l 0.25,-0.75 ");
            pathBuilder.Append("q 0.05,-0.125 0.1,-0.125 ");
            pathBuilder.Append("h 0.1 ");
            pathBuilder.Append("q 0.05,0 0.1,0.125 ");
            pathBuilder.Append("l 0.25,0.75 ");
            pathBuilder.Append("q 0.05,0.125 0.1,0.125");
         
            var geometry = Geometry.Parse(pathBuilder.ToString());
            return PathGeometry.CreateFromGeometry(geometry);
        }

        #endregion Overrides
    }
}
