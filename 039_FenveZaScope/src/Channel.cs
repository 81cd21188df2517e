/*
 * Holds one channel's left and right-hand source (slot, menu, parameter, bit), its display styling
 * and its trace data, with -1 marking unset menu, parameter and bit values. Defined and
 * RightDefined read as set when either menu or parameter is not -1; assigning false clears that
 * side.
 */
using FenveZa.CommsServer;
using System.Windows.Media;

namespace FenveZa.Scope
{
	// Represents a channel within the OLD scope
	public class Channel
	{
		public bool Enabled { get; set; }
		public int Slot { get; set; }
		public int SlotR { get; set; }
		public int Menu { get; set; } = -1;
		public int Parameter { get; set; } = -1;
		public int Bit { get; set; } = -1;
		public int MenuR { get; set; } = -1;
		public int ParameterR { get; set; } = -1;
		public int BitR { get; set; } = -1;
		public int ViewIndex { get; set; }
		public int Offset { get; set; }

        public decimal ScalingFactor { get; set; }
        
		public Color Color { get; set; }
		
        public SeriesOperator Operator { get; set; } = SeriesOperator.Subtract;

		public bool Autoscale { get; set; }
		
        public float LineThickness { get; set; } = 1f;
		
        public bool Fill { get; set; }


		public double YAxisMax { get; set; }
		public double YAxisMin { get; set; }

		private ScopeTraceData _scopeTraceData = new ScopeTraceData();
		public ScopeTraceData TraceData
		{
			get
			{
				return _scopeTraceData;
			}
			set
			{
				// A null assignment is replaced with an empty trace, so TraceData never returns
				// null.
				if (value == null)
				{
					_scopeTraceData = new ScopeTraceData();
				}
				else
				{
					_scopeTraceData = value;
				}
			}
		}

		public bool Defined
		{
			get { return (Parameter != -1) || (Menu != -1); }
			// Assigning true has no effect; only false resets. Unlike RightDefined, it also
			// disables the channel and discards its trace data.
			set
			{
				if (value == false)
				{
					Slot = 0;
					Menu = -1;
					Parameter = -1;
					Bit = -1;
					Enabled = false;
					_scopeTraceData = new ScopeTraceData();
				}
			}
		}
		public bool RightDefined
		{
			get { return (ParameterR != -1) || (MenuR != -1); }
			set
			{
				if (value == false)
				{
					SlotR = 0;
					MenuR = -1;
					BitR = -1;
					ParameterR = -1;
				}
			}
		}
	}
}
