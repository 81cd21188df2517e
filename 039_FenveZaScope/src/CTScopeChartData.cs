/*
 * Y-axis scaling read from a Chart Data section; the default constructor gives autoscale on and a
 * range of -10 to 10.
 */
namespace FenveZa.Scope
{
    public class CTScopeChartData
    {
        public bool Autoscale { get; set; }
        public int YAxisMax { get; set; }
        public int YAxisMin { get; set; }

        public CTScopeChartData()
        {
            Autoscale = true;
            YAxisMax = 10;
            YAxisMin = -10;
        }

        public CTScopeChartData(int autoscale, int yAxisMax, int yAxisMin)
        {
            // Any non-zero value turns autoscaling on, so 2 counts as true.
            Autoscale = autoscale != 0;
            YAxisMax = yAxisMax;
            YAxisMin = yAxisMin;
        }
    }
}
