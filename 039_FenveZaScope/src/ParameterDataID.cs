/*
 * Identifies a plotted series that comes from a single parameter, carrying its address, display
 * scaling values, units and enum captions. Units and captions come from an explicit value first,
 * then from the attached IParameter object. Identity is defined by the Parameter definition plus
 * SpecificBit, and requesting data yields a copy of this ID with SpecificBit reset to -1.
 */
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Parameters;
using System.Collections.Generic;
using System.Windows.Markup;

namespace FenveZa.Scope
{
    public class ParameterDataID : SeriesDataID
    {
        /// <summary>
        /// Wrapper that holds the address; it is created on the first Address assignment, which
        /// both constructors perform.
        /// </summary>
        CommsSeriesAddress _seriesAddress;

        public ParameterRecorderDefinition Parameter { get; set; }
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
            // The first assignment creates the wrapper even when the value is null; later
            // assignments update the same wrapper object.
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

        string _units = "";
        public override int SpecificBit { get; set; }
        public int NumberOfDPs { get; set; }
        public double Maximum { get; set; }
        public double Minimum { get; set; }
        public bool UniPolar { get; set; }
        public IParameter ParameterObject { get; set; }

        /// <summary>
        /// An explicitly set unit string wins; otherwise the parameter object's unit symbol is
        /// used; with neither, the result is an empty string.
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
                else if (ParameterObject != null && !string.IsNullOrEmpty(ParameterObject.UnitSymbol))
                {
                    units = ParameterObject.UnitSymbol;
                }
                return units;

            }
            set { _units = value; }
        }
        public override bool IsEnum
        {
            get
            {
                bool isEnum = false;
                if (ParameterObject != null && ParameterObject.Mnemonic)
                {
                    isEnum = true;
                }
                return isEnum;
            }
        }
        /// <summary>
        /// The double is cast to long, which truncates toward zero (2.9 becomes 2); the first
        /// caption with that value wins, and no match gives an empty string.
        /// </summary>
        public override string AsEnum(double value)
        {
            string enumString = "";
            if (ParameterObject != null && ParameterObject.Mnemonic)
            {
                long longvalue = (long)value;
                foreach (FenveZa.Parameters.IEnum e in ParameterObject.MnemonicCaptionList)
                {
                    if (e.Value == longvalue)
                    {
                        enumString = e.Name;
                        break;
                    }
                }
            }
            return enumString;
        }
        /// <summary>
        /// For duplicate values the first caption in the list is kept; an empty result is returned
        /// as null rather than as an empty dictionary.
        /// </summary>
        public override Dictionary<long, string> EnumCaptions
        {
            get
            {
                Dictionary<long, string> list = new Dictionary<long, string>();
                if (ParameterObject != null && ParameterObject.Mnemonic)
                {
                    foreach (FenveZa.Parameters.IEnum e in ParameterObject.MnemonicCaptionList)
                    {
                        if (!list.ContainsKey(e.Value))
                        {
                            list.Add(e.Value, e.Name);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    return list;
                }
                else 
                {
                    return null;
                }
            }
        }
        public ParameterDataID()
        {
            // Assigning through the property here means the address wrapper exists from
            // construction onward, holding null.
            Address = null;
            _units = "";
            NumberOfDPs = 0;
            Maximum = 0;
            Minimum = 0;
            Parameter = new ParameterRecorderDefinition();
            UniPolar = false;
            SpecificBit = -1;
            ParameterObject = null;
        }
        public ParameterDataID(CommsAddress address)
        {
            Address = address;
            _units = "";
            NumberOfDPs = 0;
            Maximum = 0;
            Minimum = 0;
            Parameter = new ParameterRecorderDefinition();
            UniPolar = false;
            SpecificBit = -1;
            ParameterObject = null;
        }
        /// <summary>
        /// The hash uses only Parameter, so IDs that differ only in SpecificBit share a hash while
        /// Equals still separates them.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Parameter.GetHashCode();
        }
        /// <summary>
        /// Two IDs are equal only when both have a Parameter, the Parameters are equal and
        /// SpecificBit matches; an ID with a null Parameter never compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ParameterDataID)) return false;

            ParameterDataID sid = obj as ParameterDataID;

            if (this.Parameter != null && sid.Parameter != null)
            {
                if (this.Parameter.Equals(sid.Parameter) && this.SpecificBit == sid.SpecificBit) return true;
            }
            return false;
        }
        public override bool EqualsIgnoreBit(object obj)
        {
            if (obj == null || !(obj is ParameterDataID)) return false;

            ParameterDataID sid = obj as ParameterDataID;

            if (this.Parameter != null && sid.Parameter != null)
            {
                if (this.Parameter.Equals(sid.Parameter)) return true;
            }
            return false;
        }

        /// <summary>
        /// MemberwiseClone is a shallow copy, so the clone shares the Parameter, ParameterObject
        /// and address wrapper objects with this ID; only SpecificBit is changed on the copy.
        /// </summary>
        public override List<SeriesDataID> GetSeriesValuesForData()
        {
            var list = new List<SeriesDataID>();

            ParameterDataID newId = (ParameterDataID)this.MemberwiseClone();
            newId.SpecificBit = -1;
            list.Add(newId);

            return list;
        }
    }
}
