/*
 * Event data carrying the child object just added to a data object; only this assembly can
 * construct it.
 */
namespace FenveZa.Common.DataObjects
{
    using System;

    public class ChildAddedEventArgs : EventArgs
    {
        public IDataObject DataObject { get; }

        internal ChildAddedEventArgs(IDataObject dataObject)
        {
            this.DataObject = dataObject;
        }
    }
}
