/*
 * Event data carrying the child object just removed from a data object; only this assembly can
 * construct it.
 */
namespace FenveZa.Common.DataObjects
{
    using System;

    public class ChildRemovedEventArgs : EventArgs
    {
        public IDataObject DataObject { get; }

        internal ChildRemovedEventArgs(IDataObject dataObject)
        {
            this.DataObject = dataObject;
        }
    }
}
