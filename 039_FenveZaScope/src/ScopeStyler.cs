/*
 * Holds the selected scope colour scheme and turns it into ScottPlot settings. A caller sets
 * CurrentScopeStyle, then calls ApplyCurrentStyle on a plot and reads CrosshairLabelColour for
 * crosshair text, and both decide from that same stored style.
 */
using ScottPlot;

namespace FenveZa.Scope
{
    internal class ScopeStyler
    {
        public ScopeStyle CurrentScopeStyle { get; set; }

        /// <summary>
        /// The label colour contrasts with the data background set below: white for the two dark
        /// styles, whose data areas are dark, and black for every other style, including the light
        /// ones.
        /// </summary>
        public Color CrosshairLabelColour
        {
            get
            {
                var colour = Colors.Black;
                switch (CurrentScopeStyle)
                {
                    case ScopeStyle.DARK_1:
                    case ScopeStyle.DARK_2:
                        colour = Colors.White;
                        break;
                }
                return colour;
            }
        }

        /// <summary>
        /// Only the major X-axis grid lines stay visible; every other grid line is hidden. The
        /// switch then sets the grid, figure and data-area colours for each style. A style outside
        /// the four cases leaves those colours as they already were on the plot.
        /// </summary>
        public void ApplyCurrentStyle(Plot plot)
        {
            plot.Grid.YAxisStyle.MajorLineStyle.IsVisible = false;
            plot.Grid.YAxisStyle.MinorLineStyle.IsVisible = false;
            plot.Grid.XAxisStyle.MajorLineStyle.IsVisible = true;
            plot.Grid.XAxisStyle.MinorLineStyle.IsVisible = false;
            switch (CurrentScopeStyle)
            {
                case ScopeStyle.LIGHT_1:
                    plot.Grid.MajorLineColor = Color.FromHex("#D3D3D3");
                    plot.FigureBackground.Color = Colors.WhiteSmoke;
                    plot.DataBackground.Color = Colors.White;
                    break;
                case ScopeStyle.LIGHT_2:
                    plot.Grid.MajorLineColor = Color.FromHex("#F5CC84");
                    plot.FigureBackground.Color = Colors.WhiteSmoke;
                    plot.DataBackground.Color = Colors.White;
                    break;
                case ScopeStyle.DARK_1:
                    plot.Grid.MajorLineColor = Color.FromHex("#1C1B22");
                    plot.FigureBackground.Color = Color.FromHex("#D2D1DD");
                    plot.DataBackground.Color = Color.FromHex("#2B2A33");
                    break;
                case ScopeStyle.DARK_2:
                    plot.Grid.MajorLineColor = Color.FromHex("#006000");
                    plot.FigureBackground.Color = Colors.WhiteSmoke;
                    plot.DataBackground.Color = Color.FromHex("#000000");
                    break;
            }
        }

        
    }
}
