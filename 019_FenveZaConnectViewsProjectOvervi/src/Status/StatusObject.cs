using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connect.Views.ProjectOverview.Enums;

namespace FenveZa.Connect.Views.ProjectOverview.Status
{
    /// <summary>
    /// Class to represent the action status or device status of a table item
    /// </summary>
    public class StatusObject : IEquatable<StatusObject>
    {
        #region Accessors

        /// <summary>
        /// Gets/sets the display text for this status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets/sets the display image for this status
        /// </summary>
        public Image StatusImage { get; set; }

        /// <summary>
        /// Gets/sets the display brush for this status
        /// </summary>
        public Brush StatusBrush { get; set; }

        /// <summary>
        /// Gets/sets whether the device status this status object is representing also represents the online status of the device.
        /// </summary>
        public bool IsOnline { get; private set; }

        #region Device Status Properties

        /// <summary>
        /// Gets or sets the additional status detail if any.
        /// </summary>
        public string AdditionalStatusDetail { get; set; }

        /// <summary>
        /// Gets whether the additional detail has been set.
        /// </summary>
        public bool HasAdditionalStatusDetail
        {
            get
            {
                // Only null counts as unset; an empty string still reports detail as present.
                if (AdditionalStatusDetail == null)
                    return false;

                return true;
            }
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of the <see cref="StatusObject"/> class including an <paramref name="isOnline"/> flag.
        /// </summary>
        /// <param name="status">The status to be displayed</param>
        /// <param name="statusImage">The image to be displayed for this status</param>
        /// <param name="statusBrush">The brush to be displayed for this status</param>
        /// <param name="isOnline">Whether this status object represents an online state, if it respresents a device status</param>
        public StatusObject(string status, Image statusImage, Brush statusBrush, bool isOnline)
        {
            Status = status;
            StatusImage = statusImage;
            StatusBrush = statusBrush;
            IsOnline = isOnline;
        }

        #region Enum Type Overloaded Constructors

        /// <summary>
        /// Each of these presets builds a new instance on every call, so compare them with ==
        /// rather than by reference.
        /// </summary>
        public static StatusObject DeviceStatusOnline
        {
            get
            {
                return new StatusObject(SR.StatusObjectOnline, null, Brushes.Green, true);
            }
        }

        public static StatusObject DeviceStatusOffline(bool comms)
        {
            // Passing true gives the Offline text and false gives the NoComms text. Both are grey
            // and not online, and they differ only by text.
            return new StatusObject(comms ? SR.StatusObjectOffline : SR.StatusObjectNoComms, null, Brushes.DarkGray, false);
        }

        public static StatusObject DeviceStatusTripped
        {
            get
            {
                // A tripped device is still reported as online.
                return new StatusObject(SR.StatusObjectTripped, null, Brushes.Orange, true);
            }
        }

        public static StatusObject ActionStatusNone
        {
            get
            {
                // The text is the enum member's name, "None", not a localized string.
                return new StatusObject(Enum.GetName(typeof(ActionStatus), ActionStatus.None), null, Brushes.Black, false);
            }
        }

        #endregion
        #endregion

        #region IEquatable
        public override bool Equals(object obj)
        {
            return Equals(obj as StatusObject);
        }

        /// <summary>
        /// Determines whether this <see cref="StatusObject" /> and the supplied <paramref name="other" /> are equal or not.
        /// </summary>
        /// <param name="other">The other StatusObject for comparison.</param>
        /// <returns><c>true</c> if the StatusObjects are equal, <c>false</c> otherwise.</returns>
        public bool Equals(StatusObject other)
        {
            // Equality looks only at Status and StatusBrush, so statuses that differ only in
            // image, IsOnline or detail count as equal. The brushes are compared with their own
            // Equals, not by colour.
            return other != null && this.Status == other.Status && EqualityComparer<Brush>.Default.Equals(this.StatusBrush, other.StatusBrush);
        }

        public override int GetHashCode()
        {
            var hashCode = -858255084;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Status);
            // Must hash the same fields that Equals compares. Status and StatusBrush are settable,
            // so changing them while the object is a hash key breaks lookups.
            hashCode = hashCode * -1521134295 + EqualityComparer<Brush>.Default.GetHashCode(StatusBrush);
            return hashCode;
        }

        public static bool operator==(StatusObject left, StatusObject right)
        {
            return EqualityComparer<StatusObject>.Default.Equals(left, right);
        }

        public static bool operator!=(StatusObject left, StatusObject right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            // Can return null when Status was never given a value.
            return Status;
        }

        #endregion
    }
}
