/*
 * Mutable settings and trace holder for one scope channel, filled by CTScopeData from settings
 * sections and trace data. Autoscale starts true until chart data overrides it.
 */
namespace FenveZa.Scope
{
    public class CTScopeChannel
    {
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public int Number { get; set; }
        public int Menu { get; set; }
        public int Parameter { get; set; }
        public int BitNumber { get; set; }
        public string NodeAddr { get; set; }
        public int Offset { get; set; }
        public bool IsDigital { get; set; }
        public bool Autoscale { get; set; } = true;
        public int Colour { get; set; }
        public int YAxisMax { get; set; }
        public int YAxisMin { get; set; }
        public CTScopeTraceData TraceData { get; set; }
    }
}
