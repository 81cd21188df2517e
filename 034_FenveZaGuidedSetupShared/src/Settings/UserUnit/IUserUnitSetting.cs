/*
 * User unit choice with change notification: the available units as nullable long/string pairs,
 * the selected pair, and its symbol text.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Settings.UserUnit
{
    public interface IUserUnitSetting : INotifyPropertyChanged
    {
        IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }

        NullableKeyValuePair<long, string> UserUnitSelected { get; set; }

        string UserUnitSelectedSymbol { get; }
    }
}
