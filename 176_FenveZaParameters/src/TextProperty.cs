/*
 * Deprecated, sealed alias of StringProperty adding no members; each constructor defers to its
 * base counterpart.
 */
using System;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    [Obsolete("Please use StringProperty instead.")]
    public sealed class TextProperty : StringProperty
    {
        /// <summary>
        /// The parameterless form relies on StringProperty's default constructor.
        /// </summary>
        public TextProperty()
        {
        }

        public TextProperty(PropertyType type, string name, string value, bool overridable)
            : base(type, name, value, overridable)
        {
        }

        public TextProperty(IStringProperty prop)
            : base(prop)
        {
        }
    }
}
