using System;
using FenveZa.Setup.Controls.MotorAndFeedback.PositionInterfaces;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Maps drive connection identifiers to FeedbackSource values.
    /// </summary>
    public static class FeedbackSourceConverter
    {
        /// <summary>
        /// The location is the of the connection provided by the Dynamic Model of the feedback module.
        /// </summary>
        public static FeedbackSource Convert(PositionInterfaceLocation location)
        {
            try
            {
                // Two interfaces per slot, so slot 1 interface 1 gives (1*2)+1-1 = 2 and slot 1
                // interface 2 gives 3.
                return (FeedbackSource)((location.SlotNumber * 2) + location.InterfaceNumber - 1);
            }
            catch (Exception)
            {
                return FeedbackSource.None;
            }
        }

        public static bool TryConvert(string key, out FeedbackSource source)
        {
            try
            {
                // Enum.Parse throws on null, empty or unknown names, which gives a false result
                // with source set to None.
                source = Convert(key);
            }
            catch (Exception)
            {
                source = FeedbackSource.None;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The key is the original string value of the connection provided by the Drive.
        /// </summary>
        private static FeedbackSource Convert(string key)
        {
            // Accepts enum member names and numeric strings.
            return (FeedbackSource)Enum.Parse(typeof(FeedbackSource), key);
        }
    }
}
