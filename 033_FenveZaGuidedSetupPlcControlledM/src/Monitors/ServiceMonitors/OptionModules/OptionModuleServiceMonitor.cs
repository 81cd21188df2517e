/*
 * Subscribes in its constructor to the primary option module selector and, on every change, walks
 * the injected settings initializers, skipping those not applicable. The subscription is never
 * removed in this code, so the selector keeps the monitor referenced for as long as the selector
 * lives.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Monitors.ServiceMonitors.OptionModules
{
    /// <summary>
    /// When a module becomes the primary option module, the applicable option module settings
    /// are applied to it; when it stops being primary, they are removed from it.
    /// </summary>
    public sealed class OptionModuleServiceMonitor : IServiceMonitor
    {
        private readonly List<IOptionModuleSettingsInitializer> _settingsInitializers;

        public OptionModuleServiceMonitor(IPrimaryOptionModuleSelectorService moduleSelectorService, List<IOptionModuleSettingsInitializer> settingsInitializers)
        {
            _settingsInitializers = settingsInitializers;
            moduleSelectorService.SelectedPrimaryOptionModuleChanged += ModuleSelectorServiceOnSelectedPrimaryOptionModuleChanged;
        }

        private void ModuleSelectorServiceOnSelectedPrimaryOptionModuleChanged(object sender, SelectedPrimaryOptionModuleChangedEventArgs e)
        {
            // Null-conditional access means a missing slot or device gives null, which is then
            // passed on as it is to Apply or Remove.
            var device = e.ChangedItem?.Slot?.Device;
            foreach (var initializer in _settingsInitializers)
            {
                // IsApplicable is asked on every event, so an initializer can take part in one
                // change and be skipped in the next.
                if (!initializer.IsApplicable)
                {
                    continue;
                }

                // The same selection flag decides for every initializer, so all applicable ones
                // either apply or remove together for one event.
                if (e.ChangedItem.IsSelectedAsPrimary)
                {
                    initializer.Apply(device);
                }
                else
                {
                    initializer.Remove(device);
                }
            }
        }
    }
}
