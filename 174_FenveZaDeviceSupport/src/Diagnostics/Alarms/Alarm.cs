using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Alarms;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Diagnostics.Alarms
{
    /// <summary>
    /// An alarm raised by the device
    /// </summary>
    [DebuggerDisplay("{Id}: {Caption}")]
    public class Alarm : IAlarm
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Alarm"/> class.
        /// </summary>
        private Alarm()
        {
            // int.MinValue marks an alarm with no identifier, as with SlotAlarm.
            Id = int.MinValue;
            Suggestions = new string[] { };
        }

        /// <summary>
        /// The caption to appear on the user interface.  This varies according to the language.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; internal set; }

        /// <summary>
        /// The Id of the alarm that is displayed or shown in the user interface.
        /// </summary>
        /// <value>The display.</value>
        public string Display { get; internal set; }

        /// <summary>
        /// Internal identifier of the alarm.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; internal set; }

        /// <summary>
        /// The slot in which the option module resides
        /// </summary>
        /// <value>The slot number.</value>
        public int SlotNumber { get; internal set; }

        /// <summary>
        /// The suggestions that may help the user that has been presented with this alarm.
        /// </summary>
        /// <value>The suggestions.</value>
        public string[] Suggestions { get; internal set; }

        /// <summary>
        /// A more detailed description of the meaning of the alarm.  Controlled by a database control key.
        /// </summary>
        /// <value>The summary.</value>
        public string Summary { get; internal set; }

        /// <summary>
        /// Returns an instance of an <see cref="Alarm">alarm</see>
        /// </summary>
        /// <returns>A slot alarm</returns>
        internal static Alarm SlotAlarm()
        {
            return new Alarm
            {
                Caption = "Slot Alarm",
                Summary = "Slot Alarm"
            };
        }

        /// <summary>
        /// Described an instance of an alarm that is as yet unknown.  For use in future-proofing as new alarms or trips may be introduced at a later date
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Alarm.</returns>
        internal static Alarm UnknownAlarm(int id)
        {
            // For id 42 the caption is "42: Unknown" and the summary "Unknown Alarm 42".
            return new Alarm
            {
                Caption = $"{id}: Unknown",
                Summary = $"Unknown Alarm {id}",
                Id = id
            };
        }
    }
}
