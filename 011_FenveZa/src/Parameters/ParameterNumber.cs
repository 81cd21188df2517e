using System;
using System.Globalization;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// The address of a parameter: slot (0 for the drive), menu and parameter number.
    /// A pointer parameter holds such an address as a value menu.parameter, e.g. 4.013 with
    /// precision 3.
    /// </summary>
    public class ParameterNumber : IEquatable<ParameterNumber>
    {
        public ParameterNumber(int menu, int parameter) : this(0, menu, parameter)
        {
        }

        /// <summary>
        /// The address of a parameter of a drive or option: its menu and parameter number.
        /// </summary>
        public ParameterNumber(IParameter parameter) : this(parameter.MenuNumber, parameter.Number)
        {
        }

        /// <summary>
        /// From text such as "12.345" (menu.parameter) or "1.12.345" (slot.menu.parameter); the
        /// format names the layout the text was written in.
        /// </summary>
        public ParameterNumber(string parameterNumber, ParameterNumberFormat format)
        {
            string[] parts = parameterNumber.Split('.');
            int count = parts.Length;
            Slot = count > 2 ? int.Parse(parts[count - 3], CultureInfo.InvariantCulture) : 0;
            Menu = int.Parse(parts[count - 2], CultureInfo.InvariantCulture);
            Parameter = int.Parse(parts[count - 1], CultureInfo.InvariantCulture);
        }

        public ParameterNumber(int slot, int menu, int parameter)
        {
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
        }

        public int Slot { get; }

        public int Menu { get; }

        public int Parameter { get; }

        /// <summary>
        /// Reads text such as "12.345" or "1.12.345"; on failure the number is left as it was.
        /// </summary>
        public static bool TryParse(string text, ref ParameterNumber parameterNumber)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Split('.').Length < 2)
            {
                return false;
            }

            try
            {
                parameterNumber = new ParameterNumber(text.Trim(), ParameterNumberFormat.MMMMNN);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// The pointer value for menu and parameter: the parameter takes the last precision
        /// digits.
        /// </summary>
        public static PValue CreatePValue(int menu, int parameter, int precision = 3)
        {
            return new PValue(menu * Pow10(precision) + parameter, precision);
        }

        /// <summary>
        /// Reads a pointer value back into menu and parameter, using the value's precision.
        /// </summary>
        public static ParameterNumber FromPValue(PValue value)
        {
            int scale = Pow10(value.Precision);
            long raw = (long)decimal.Round(value.AsDecimal * scale);
            return new ParameterNumber((int)(raw / scale), (int)(raw % scale));
        }

        public static string Format(int menu, int parameter, ParameterNumberFormat format)
        {
            switch (format)
            {
                case ParameterNumberFormat.ThreeThree:
                    return string.Format(CultureInfo.InvariantCulture, "{0:D3}.{1:D3}", menu, parameter);
                case ParameterNumberFormat.TwoThree:
                    return string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D3}", menu, parameter);
                case ParameterNumberFormat.ThreeTwo:
                    return string.Format(CultureInfo.InvariantCulture, "{0:D3}.{1:D2}", menu, parameter);
                default:
                    return string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}", menu, parameter);
            }
        }

        private static int Pow10(int digits)
        {
            int result = 1;
            for (int i = 0; i < digits; i++)
            {
                result *= 10;
            }
            return result;
        }

        public bool Equals(ParameterNumber other)
        {
            return other != null && other.Slot == Slot && other.Menu == Menu && other.Parameter == Parameter;
        }

        public override bool Equals(object obj) => Equals(obj as ParameterNumber);

        public override int GetHashCode() => (Slot << 24) ^ (Menu << 12) ^ Parameter;

        /// <summary>
        /// "menu.parameter", with the slot in front ("slot.menu.parameter") for an option.
        /// </summary>
        public override string ToString()
        {
            return Slot == 0
                ? string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Menu, Parameter)
                : string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Slot, Menu, Parameter);
        }

        /// <summary>The number as a value "menu.parameter" with three decimal places (the inverse of FromPValue).</summary>
        public PValue ToPValue() => CreatePValue(Menu, Parameter);
    }
}
