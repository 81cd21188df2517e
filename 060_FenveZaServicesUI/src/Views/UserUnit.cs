using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// A user-defined unit for parameters of one unit id: a value in user units is the value times
    /// Numerator / Denominator. The white list (when not empty) and black list name the parameters
    /// it applies to. The values are kept in Data, keyed by property name, which is what is stored.
    /// </summary>
    [DataContract]
    public class UserUnit
    {
        [DataMember]
        protected Dictionary<string, object> Data { get; private set; }

        public UserUnit(Guid id, string name, string symbol, decimal numerator, decimal denominator, int unitId,
                        List<string> parameterWhitelist, List<string> parameterBlacklist)
        {
            this.Data = new Dictionary<string, object>
            {
                { nameof(Id), id },
                { nameof(Name), name },
                { nameof(Symbol), symbol },
                { nameof(Numerator), numerator },
                { nameof(Denominator), denominator },
                { nameof(UnitId), unitId },
                { nameof(ParameterWhitelist), parameterWhitelist ?? new List<string>() },
                { nameof(ParameterBlacklist), parameterBlacklist ?? new List<string>() }
            };
        }

        public Guid Id => Get<Guid>(nameof(Id));
        public string Name => Get<string>(nameof(Name));
        public string Symbol => Get<string>(nameof(Symbol));
        public decimal Numerator => Get<decimal>(nameof(Numerator));
        public decimal Denominator => Get<decimal>(nameof(Denominator));
        public int UnitId => Get<int>(nameof(UnitId));
        public List<string> ParameterWhitelist => Get<List<string>>(nameof(ParameterWhitelist)) ?? new List<string>();
        public List<string> ParameterBlacklist => Get<List<string>>(nameof(ParameterBlacklist)) ?? new List<string>();

        /// <summary>
        /// Factor from the parameter's own unit to this unit; 0 when the denominator is 0.
        /// </summary>
        public decimal Ratio => this.Denominator == decimal.Zero ? decimal.Zero : this.Numerator / this.Denominator;

        private T Get<T>(string key)
        {
            object value;
            return this.Data != null && this.Data.TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }
    }
}
