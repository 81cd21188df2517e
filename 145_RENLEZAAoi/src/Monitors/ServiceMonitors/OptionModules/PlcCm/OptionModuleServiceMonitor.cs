/*
 * Applies or removes option module settings as a module gains or loses the primary selection. The
 * module's slot device is passed to each initializer in list order.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Initializers;
using RENLEZA.Aoi.Initializers.SettingsInitializers;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;

namespace RENLEZA.Aoi.Monitors.ServiceMonitors.OptionModules.PlcCm
{
    public sealed class OptionModuleServiceMonitor : IServiceMonitor
    {
        private readonly List<IOptionModuleSettingsInitializer> _settingsInitializers;

        public OptionModuleServiceMonitor(
            IPrimaryOptionModuleSelectorService moduleSelectorService,
            List<IOptionModuleSettingsInitializer> settingsInitializers)
        {
            _settingsInitializers = settingsInitializers;
            moduleSelectorService.SelectedPrimaryOptionModuleChanged += ModuleSelectorServiceOnSelectedPrimaryOptionModuleChanged;
        }

        private void ModuleSelectorServiceOnSelectedPrimaryOptionModuleChanged(
            object sender,
            SelectedPrimaryOptionModuleChangedEventArgs e)
        {
            if (e.ChangedItem.IsSelectedAsPrimary)
            {
                // Each initializer decides through IsApplicable, which is read again on every
                // event, whether it takes part; those that report false are skipped.
                foreach (var initializer in _settingsInitializers)
                {
                    if (initializer.IsApplicable)
                    {
                        // The device passed is null when the item has no slot.
                        initializer.Apply(e.ChangedItem?.Slot?.Device);

                    }
                }
            }
            else
            {
                // Losing primary status runs Remove on the applicable initializers, so settings
                // applied earlier can be taken back.
                foreach (var initializer in _settingsInitializers)
                {
                    if (initializer.IsApplicable)
                    {
                        initializer.Remove(e.ChangedItem?.Slot?.Device);
                    }
                }
            }
        }
    }
}
