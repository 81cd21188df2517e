/*
 * Carries activity ids for switch events. The switching args derive from CancelEventArgs, so a
 * handler can set Cancel to stop the change.
 */
using System;
using System.Xml.Serialization;

namespace FenveZa.ActivityShell.Application.Activities
{
    public class ActivitySwitchingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public ActivitySwitchingEventArgs(string oldActivityId, string newActivityId)
        {
            OldActivityId = oldActivityId;
            NewActivityId = newActivityId;
        }

        /// <summary>
        /// Protected setters keep both ids fixed after construction, except in subclasses.
        /// </summary>
        public string OldActivityId { get; protected set; }
        public string NewActivityId { get; protected set; }
    }

    public class ActivitySwitchedEventArgs : System.EventArgs
    {
        public ActivitySwitchedEventArgs(string ActivityId)
        {
            NewActivityId = ActivityId;
        }

        public string NewActivityId { get; protected set; }
    }
}
