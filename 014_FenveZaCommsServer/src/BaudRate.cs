/*
 * Maps serial baud rates between their text, integer and T_BAUD_RATE forms. Each converter matches
 * only the three faster rates exactly and sends everything else, whether unknown, malformed or out
 * of range, to 19200. So a round trip such as ToInt(Convert(57600)) gives 57600, while
 * Convert(9600) comes back as BAUD_19200.
 */
using System.ComponentModel;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Conversions between serial baud rates and their T_BAUD_RATE representation.
    /// Any unrecognised rate is treated as 19200.
    /// </summary>
    public class BaudRate
    {
        /// <summary>
        /// The numeric members are enum codes, not rates; use ToInt or ToString to get the rate
        /// itself. Each Description text matches what ToString returns for that member.
        /// </summary>
        public enum T_BAUD_RATE : int
        {
            [Description("115200")]
            BAUD_115200 = 5,
            [Description("57600")]
            BAUD_57600 = 6,
            [Description("38400")]
            BAUD_38400 = 7,
            [Description("19200")]
            BAUD_19200 = 8,
        }

        public static T_BAUD_RATE Convert(string str)
        {
            // Matching is exact, so " 115200" with a space, "115,200" or a null string all fall to
            // the default of BAUD_19200.
            switch (str)
            {
                case "115200":
                    return T_BAUD_RATE.BAUD_115200;
                case "57600":
                    return T_BAUD_RATE.BAUD_57600;
                case "38400":
                    return T_BAUD_RATE.BAUD_38400;
                default:
                    return T_BAUD_RATE.BAUD_19200;
            }
        }

        public static T_BAUD_RATE Convert(int rate)
        {
            switch (rate)
            {
                case 115200:
                    return T_BAUD_RATE.BAUD_115200;
                case 57600:
                    return T_BAUD_RATE.BAUD_57600;
                case 38400:
                    return T_BAUD_RATE.BAUD_38400;
                default:
                    return T_BAUD_RATE.BAUD_19200;
            }
        }

        public static string ToString(T_BAUD_RATE baudrate)
        {
            // A value cast from an integer outside the four members, for example (T_BAUD_RATE)3,
            // also returns "19200".
            switch (baudrate)
            {
                case T_BAUD_RATE.BAUD_115200:
                    return "115200";
                case T_BAUD_RATE.BAUD_57600:
                    return "57600";
                case T_BAUD_RATE.BAUD_38400:
                    return "38400";
                default:
                    return "19200";
            }
        }

        public static int ToInt(T_BAUD_RATE baudrate)
        {
            switch (baudrate)
            {
                case T_BAUD_RATE.BAUD_115200:
                    return 115200;
                case T_BAUD_RATE.BAUD_57600:
                    return 57600;
                case T_BAUD_RATE.BAUD_38400:
                    return 38400;
                default:
                    return 19200;
            }
        }
    }
}
