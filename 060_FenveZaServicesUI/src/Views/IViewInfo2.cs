/*
 * Extends view info with a host header size and a title format. It also gives the id of the host
 * the view requires and the view's arguments. Its Device property is obsolete.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using FenveZa.Devices;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IViewInfo2 : IViewInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// DEPRECATED - This should no longer be used.
        /// </summary>
        [Obsolete("This should no longer be used.")]
        IDevice Device { get; set; }
        HostViewHeaderSize HostViewHeaderSize { get; }
        ViewTitleFormat TitleFormat { get; }
        string RequiredViewHostId { get; }
        IDictionary<string, object> Arguments { get; }
    }
}
