/*
 * Presents a parameter as a numeric choice of power-of-two divisors. The constructor replaces its
 * mnemonics with 33 entries, each storing an exponent from 0 to 32 and showing 2 raised to that
 * exponent. It also renames the caption by replacing "Source" with "Divisor". Mnemonic and Type
 * are fixed at true and Numeric, whatever the base parameter reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class ScopeDivisorParameter : SafetyParameter
    {
        internal ScopeDivisorParameter(string parameterName, IParameters data, object context)
            : base(parameterName, data, context)
        {
            IEnumerable<IEnum> mnemonics = CreateMnemonics();
            OverrideMnemonics(mnemonics);

            // Replace is case-sensitive, and a caption without "Source" is kept unchanged.
            OverrideCaption = Caption.Replace("Source", "Divisor");
        }

        public override bool Mnemonic
        {
            get { return true; }
        }

        public override ParameterType Type
        {
            get { return ParameterType.Numeric; }
        }

        private IEnumerable<IEnum> CreateMnemonics()
        {
            var list = new List<IEnum>();
            // Example: stored 0 shows "1", 10 shows "1024" and 32 shows "4294967296". Powers of
            // two are exact in a double, so the cast to long loses nothing.
            for (long powerOfTwo = 0; powerOfTwo <= 32; powerOfTwo++)
            {
                string name = ((long)Math.Pow(2, powerOfTwo)).ToString();
                var item = new DivisorEnumItem(powerOfTwo, name);
                list.Add(item);
            }
            return list.ToArray();
        }

        private class DivisorEnumItem : IEnum
        {
            internal DivisorEnumItem(long value, string name)
            {
                Value = value;
                Name = name;
            }

            public long Value { get; private set; }
            public string Name { get; private set; }

            /// <summary>
            /// Only Value is compared, so an entry equals any IEnum with the same exponent whatever
            /// its name.
            /// </summary>
            public bool Equals(IEnum other)
            {
                if (other == null)
                    return false;

                return (other.Value.Equals(Value));
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
