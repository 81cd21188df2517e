/*
 * A view with a title and a title-change event, a unique id, a shown object, view info, arguments
 * and initialisation state. IsOpenFor tests whether it already shows a given object with given
 * arguments.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IView
    {
        string Title { get; }
        event EventHandler TitleChanged;
        Guid UniqueId { get; set; }
        object AssociatedObject { get; set; }
        bool IsInitialised { get; }
        void Initialise();
        IViewInfo ViewInfo { get; set; }
        IDictionary<string, object> Arguments { get; set; }

        bool IsOpenFor(object associatedObject,
                       IDictionary<string, object> arguments);
    }
}
