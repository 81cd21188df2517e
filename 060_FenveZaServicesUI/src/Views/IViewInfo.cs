/*
 * Describes an openable view: its id, startup option, whether several copies may be open,
 * provider, text, tooltip, settable disabled text, description, image and category. The
 * DefaultValue attributes are metadata only and set no values.
 */
#region Using Directives

using System;
using System.ComponentModel;

#endregion

namespace FenveZa.Services.UI.Views
{
    public interface IViewInfo: INotifyPropertyChanged
    {
        [DefaultValue("")]
        string ViewId { get; }

        [DefaultValue(ViewStartup.Never)]
        ViewStartup StartupOption { get; }

        [DefaultValue(false)]
        bool AllowMultipleOpen { get; }

        string ProviderName { get; }

        string Text { get; }

        [DefaultValue("")]
        object ToolTip { get; }

        string DisabledText { get; set; }

        [DefaultValue("")]
        string Description { get; }

        Uri ImageUri { get; }

        string Category { get; }

        int CategoryIndex { get; }
    }
}
