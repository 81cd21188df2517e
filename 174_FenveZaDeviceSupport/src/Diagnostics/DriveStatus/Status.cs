using FenveZa.Diagnostics;
using FenveZa.Diagnostics.DriveStatus;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Diagnostics.DriveStatus
{
    /// <summary>
    /// A status within the device, such as an alarm or a trip
    /// </summary>
    [DebuggerDisplay("{Display}: {Caption}")]
    public class Status : IStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Status"/> class.
        /// </summary>
        private Status()
        {
            // int.MinValue marks a status with no real identifier; only CreateUnknownStatus sets
            // one.
            Id = int.MinValue;
            Severity = StatusSeverity.None;
            // An empty array rather than null, so callers can enumerate suggestions without a null
            // check.
            Suggestions = new string[] { };
        }

        /// <summary>
        /// An active alarm status
        /// </summary>
        /// <value>Active Alarm</value>
        internal static Status ActiveAlarm
        {
            get
            {
                // Each access builds a new instance, so callers may change it without affecting
                // other users.
                return new Status
                {
                    Severity = StatusSeverity.Warning,
                    Caption = "Active Alarm"
                };
            }
        }

        /// <summary>
        /// An active trip status
        /// </summary>
        /// <value>Active Trip</value>
        internal static Status ActiveTrip
        {
            get
            {
                return new Status
                {
                    Severity = StatusSeverity.Error,
                    Caption = "Active Trip"
                };
            }
        }
        /// <summary>
        /// A status for use when the slot within the device is empty
        /// </summary>
        /// <value>Empty Slot</value>
        internal static Status EmptySlot
        {
            get
            {
                return new Status
                {
                    Caption = "Empty Slot"
                };
            }
        }

        /// <summary>
        /// Severity keeps the constructor default of None.
        /// </summary>
        internal static Status NoTripOrAlarm
        {
            get
            {
                return new Status
                {
                    Caption = "No Active Trip or Alarm"
                };
            }
        }

        /// <summary>
        /// A status for use when the an unknown devcie has been plugged into the product
        /// </summary>
        /// <value>Unknown Slot Device</value>
        internal static Status UnknownSlotDevice
        {
            get
            {
                return new Status
                {
                    Severity = StatusSeverity.Error,
                    Caption = "Unknown Slot Device"
                };
            }
        }

        /// <summary>
        /// The caption to appear on the user interface.  This varies according to the language.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; internal set; }

        /// <summary>
        /// The Id of the status that is displayed or shown in the user interface
        /// </summary>
        /// <value>The display.</value>
        public string Display { get; internal set; }

        /// <summary>
        /// Internal identifier of the status
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; internal set; }

        /// <summary>
        /// Severity of the status
        /// </summary>
        /// <value>The severity.</value>
        public StatusSeverity Severity { get; internal set; }

        /// <summary>
        /// The suggestions that may help the user that has been presented with this status.
        /// </summary>
        /// <value>The suggestions.</value>
        public string[] Suggestions { get; internal set; }

        /// <summary>
        /// A more detailed description of the meaning of the trip.  Controlled by a database control key.
        /// </summary>
        /// <value>The summary.</value>
        public string Summary { get; internal set; }

        /// <summary>
        /// Creates an unknown status.  For use in future-proofing as new alarms or trips may be introduced at a later date
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Status.</returns>
        internal static Status CreateUnknownStatus(int id)
        {
            // The identifier is kept so the unrecognised status can still be reported by number.
            return new Status
            {
                Id = id,
                Severity = StatusSeverity.Error,
                Caption = $"Unknown"
            };
        }
    }
}
