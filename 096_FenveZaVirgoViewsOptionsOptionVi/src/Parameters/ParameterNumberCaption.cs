/*
 * Holds a menu and parameter number pair that converts to and from one decimal value, with the
 * menu as the integer part and the parameter as the first three fractional digits, and renders it
 * as display text. Equality compares only the two numbers and ignores the caption.
 */
using System;

namespace FenveZa.Virgo.Views.Options.OptionViewCommon.Parameters
{
    public class ParameterNumberCaption : IEquatable<ParameterNumberCaption>
    {
        public string CaptionIdentifier { get; set; }

        public int Menu { get; set; }

        public int Parameter { get; set; }

        public ParameterNumberCaption()
        {
            CaptionIdentifier = "";
            Menu = 0;
            Parameter = 0;
        }

        public ParameterNumberCaption(FenveZa.Parameters.Values.PValue p)
        {
            decimal temp = p.AsDecimal;
            CaptionIdentifier = "";
            Menu = Decimal.ToInt32(temp);
            // Decimal.ToInt32 truncates, so 12.3456 gives Menu 12 and Parameter 345 (from 345.6).
            Parameter = Decimal.ToInt32((temp - Menu)*1000);
        }


        public ParameterNumberCaption(string captionIdentifier, int m, int p)
        {
            this.CaptionIdentifier = captionIdentifier;
            this.Menu = m;
            this.Parameter = p;
        }

        public ParameterNumberCaption(Contracts.ICachedToolParameter parameter)
        {
            // A null argument leaves CaptionIdentifier null and both numbers zero, which ToString
            // shows as an empty string.
            if(parameter != null)
            {
                CaptionIdentifier = String.Format("{0} ({1})", parameter.AlternativeCaption,parameter.Identifier);
                Menu = parameter.MenuNumber;
                Parameter = parameter.ParamNumber;
            }
        }
        public FenveZa.Parameters.Values.PValue Value
        {
            get
            {
                // This reverses the PValue constructor: Menu 12 and Parameter 345 give 12.345. A
                // Parameter above 999 spills into the integer part.
                return new FenveZa.Parameters.Values.PValue(Menu + Parameter / 1000M);
            }
        }

        public override string ToString()
        {
            // This check comes first, so a zero pair shows as empty even when a caption is set.
            if(Menu == 0 && Parameter == 0)
            {
                return "";
            }
            if(String.IsNullOrEmpty(CaptionIdentifier))
            {
                // For example, Menu 3 and Parameter 7 give "(03.007)".
                return String.Format("({0:D2}.{1:D3})",Menu,Parameter);
            }
            else
            {
                return CaptionIdentifier;
            }
        }


        public bool Equals(ParameterNumberCaption other)
        {
            bool result = false;
            if(other != null)
            {
                if(other.Menu == Menu && other.Parameter == Parameter)
                {
                    result = true;
                }
            }
            return result;
        }
    }

}
