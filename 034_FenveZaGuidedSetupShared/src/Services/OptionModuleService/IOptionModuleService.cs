/*
 * Exposes option-module selector models and an event raised when a selector's chosen device
 * changes. Handlers receive OptionModuleSelectedDeviceChangedEventArgs.
 */
using System;
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;

namespace FenveZa.GuidedSetup.Shared.Services.OptionModuleService
{
    public interface IOptionModuleService
    {
        IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels { get; }

        event EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;
    }
}
