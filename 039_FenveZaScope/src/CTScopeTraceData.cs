/*
 * Sampled X and Y points for one channel; a new instance has no points and a buffer size of 1000.
 */
namespace FenveZa.Scope
{
    public class CTScopeTraceData
    {
        public int BufferSize { get; set; }
        public double[] Xs { get; set; }
        public double[] Ys { get; set; }
        public CTScopeTraceData()
        {
            Xs = new double[0];
            Ys = new double[0];
            BufferSize = 1000;
        }
    }
}
