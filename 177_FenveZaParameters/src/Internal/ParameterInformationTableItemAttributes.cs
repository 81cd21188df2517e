/*
 * Mutable holder for one table item's attributes: default, minimum and maximum values, the packed
 * format flags, array size, handler, string index and an optional list of mnemonics.
 */
using System.Collections.Generic;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Internal
{
    internal class ParameterInformationTableItemAttributes
    {
        public ushort ArraySize { get; set; }

        public PValue Default { get; set; }

        internal ParameterInformationTableItemFormat Format { get; set; }

        public ushort Handler { get; set; }

        public PValue Maximum { get; set; }

        public PValue Minimum { get; set; }

        public List<IEnum> Mnemonics { get; set; }

        public ushort StringIndex { get; set; }
    }
}
