/*
 * Field attribute that carries one caption string, fixed by its constructor.
 */
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class BitFlagCaptionAttribute : Attribute
    {
        public BitFlagCaptionAttribute(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }
    }
}
