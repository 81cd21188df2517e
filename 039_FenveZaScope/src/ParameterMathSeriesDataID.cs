/*
 * Identifies a plotted series computed from two other series IDs combined by an operator. It has
 * no enum captions, and its units come only from an explicit value. Equality compares both child
 * IDs and the operator, and requesting data expands recursively into the child IDs' own data
 * requests, so nested math IDs resolve to their source series.
 */
using FenveZa.Connection;
using System.Collections.Generic;

namespace FenveZa.Scope
{
    public class ParameterMathSeriesDataID : SeriesDataID, IMathSeriesDataID
    {
        CommsSeriesAddress _seriesAddress;

        /// <summary>
        /// Either side may be any SeriesDataID, including another math ID, which nests the
        /// calculation.
        /// </summary>
        public SeriesDataID SeriesLeft { get; set; }
        public SeriesDataID SeriesRight { get; set; }
        public CommsAddress Address 
        { 
            get 
            {
                if (_seriesAddress == null)
                {
                    return null;
                }
                return _seriesAddress.Address; 
            }
            set 
            {
                if (_seriesAddress == null)
                {
                    _seriesAddress = new CommsSeriesAddress(value);
                }
                else
                {
                    _seriesAddress.Address = value;
                }
            } 
        }
        /// <summary>
        /// Both constructors set Subtract, the same default MathSeries uses.
        /// </summary>
        public SeriesOperator Operator { get; set; }
        string _units = "";
        public override int SpecificBit { get; set; }
        /// <summary>
        /// Only an explicitly set unit string is returned; otherwise the result is empty.
        /// </summary>
        public override string Units
        {
            get
            {
                string units = "";
                if (!string.IsNullOrEmpty(_units))
                {
                    units = _units;
                }
                return units;

            }
            set { _units = value; }
        }        
        public override bool IsEnum
        {
            get { return false; }
        }
        public override string AsEnum(double value)
        {
            return "";
        }
        public override Dictionary<long, string> EnumCaptions
        {
            get { return null; }
        }        
        public ParameterMathSeriesDataID()
        {
            Address = null;
            SpecificBit = -1;
            Operator = SeriesOperator.Subtract;
            _units = "";
        }
        public ParameterMathSeriesDataID(CommsAddress address)
        {
            Address = address;
            SpecificBit = -1;
            Operator = SeriesOperator.Subtract;
            _units = "";
        }
        /// <summary>
        /// Missing either child gives -1. The product ignores order and operator, so swapped
        /// children or a different operator can share a hash even though Equals tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            if (SeriesLeft == null || SeriesRight == null)
            {
                return -1;
            }
            return this.SeriesLeft.GetHashCode() * SeriesRight.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ParameterMathSeriesDataID)) return false;

            ParameterMathSeriesDataID pmsid = (ParameterMathSeriesDataID)obj;

            bool result = EqualsIgnoreBit(obj);

            if (result)
            {
                if (SpecificBit != pmsid.SpecificBit)
                {
                    result = false;
                }
            }

            return result;
        }
        /// <summary>
        /// Only this ID's own SpecificBit is ignored; the children are compared with their full
        /// Equals, which includes their bits.
        /// </summary>
        public override bool EqualsIgnoreBit(object obj)
        {
            if (obj == null || !(obj is ParameterMathSeriesDataID)) return false;

            bool result = true;

            ParameterMathSeriesDataID pmsid = (ParameterMathSeriesDataID)obj;

            // A null side matches only a null side here; a non-null side is compared below through
            // its own Equals.
            if (result && this.SeriesLeft == null && pmsid.SeriesLeft != null)
            {
                result = false;
            }
            if (result && this.SeriesRight == null && pmsid.SeriesRight != null)
            {
                result = false;
            }
            if (result && this.SeriesLeft != null && !SeriesLeft.Equals(pmsid.SeriesLeft))
            {
                result = false;
            }
            if (result && this.SeriesRight != null && !SeriesRight.Equals(pmsid.SeriesRight))
            {
                result = false;
            }
            if (result && this.Operator != pmsid.Operator)
            {
                result = false;
            }

            return result;
        }
    
        /// <summary>
        /// Collects the children's data requests in left then right order; a missing side
        /// contributes nothing, and the same source can appear twice if both sides use it.
        /// </summary>
        public override List<SeriesDataID> GetSeriesValuesForData()
        {
            List<SeriesDataID> list = new List<SeriesDataID>();

            if (this.SeriesLeft != null)
            {
                list.AddRange(this.SeriesLeft.GetSeriesValuesForData());
            }
            if (this.SeriesRight != null)
            {
                list.AddRange(this.SeriesRight.GetSeriesValuesForData());
            }

          return list;
        }
    }
}
