/*
 * Decides which wizard tabs are shown for the current motor control and pump control selections.
 * The constructor fills three lookup tables once: a combining rule per page, a flag per (motor
 * type, page) pair, and a flag per (pump type, page) pair. IsVisible hides every page while either
 * selection is NoSelection. Otherwise it finds the page's rule and passes it two deferred checks
 * that consult the motor and pump tables for the current selections. A page, or a type-and-page
 * pair, missing from its table counts as hidden.
 */
namespace RENLEZA.Aoi.Services.TabVisibilityService.H300
{
    using System;
    using System.Collections.Generic;
    using RENLEZA.Aoi.Configuration.H300;
    using RENLEZA.Aoi.Enums.H300;
    using Enums;

    /// <summary>
    /// Provide tab to view.
    /// </summary>
    public class TabVisibilityService : ITabVisibilityService
    {
        /// <summary>
        /// Pump configuration.
        /// </summary>
        private readonly IPumpConfiguration _pumpConfiguration;

        /// <summary>
        /// Lookup table for the page visibility based on the relevant motor control type and pump control type.
        /// </summary>
        private readonly Dictionary<PageOrder, Func<Func<bool>, Func<bool>, bool>> _pageMap =
            new Dictionary<PageOrder, Func<Func<bool>, Func<bool>, bool>>();

        /// <summary>
        /// Lookup table for the relevant motor control type and page visibility.
        /// </summary>
        private readonly Dictionary<Tuple<MotorControlType, PageOrder>, Func<bool>> _motorMap =
            new Dictionary<Tuple<MotorControlType, PageOrder>, Func<bool>>();

        /// <summary>
        /// Lookup table for the relevant pump control type and page visibility.
        /// </summary>
        private readonly Dictionary<Tuple<PumpControlType, PageOrder>, Func<bool>> _pumpMap =
            new Dictionary<Tuple<PumpControlType, PageOrder>, Func<bool>>();

        /// <summary>
        /// Constructs <see cref="TabVisibilityService"/> with the supplied <see cref="IPumpConfiguration"/> object.
        /// </summary>
        /// <param name="pumpConfiguration">Pump configuration module</param>
        public TabVisibilityService(IPumpConfiguration pumpConfiguration)
        {
            // The maps must be filled before IsVisible runs. Dictionary.Add throws on a repeated
            // key, so each page and each (type, page) pair may be added only once.
            _pumpConfiguration = pumpConfiguration;
            InitialisePageMap();
            InitialiseMotorMap();
            InitialisePumpMap();
        }

        /// <summary>
        /// A function to check the visibility of pages.
        /// </summary>
        /// <param name="pageOrder">Page order</param>
        /// <returns>True if the page has to be visible.</returns>
        public bool IsVisible(PageOrder pageOrder)
        {
            // This check comes first, so an unselected motor or pump hides every tab, whether or
            // not the page is mapped.
            if (
                _pumpConfiguration.CurrentMotorControlType == MotorControlType.NoSelection ||
                _pumpConfiguration.CurrentPumpControlType == PumpControlType.NoSelection)
            {
                return false;
            }

            // A page absent from _pageMap leaves pageBool null, and the method returns false.
            _pageMap.TryGetValue(pageOrder, out var pageBool);

            // The lambdas read the configuration only when the rule invokes them. Example:
            // InductionOpenLoop with Hvac on the Pid page gives true && true, so the page is
            // visible.
            return pageBool != null &&
                   pageBool.Invoke(
                       () => IsMotorVisible(_pumpConfiguration.CurrentMotorControlType, pageOrder),
                       () => IsPumpVisible(_pumpConfiguration.CurrentPumpControlType, pageOrder));
        }

        /// <summary>
        /// The combining rule stored for every mapped page; it receives the deferred motor and pump
        /// checks.
        /// </summary>
        private bool MotorFuncAndPumpFunc(Func<bool> motorFunc, Func<bool> pumpFunc)
        {
            // The && short-circuits, so the pump check is not invoked when the motor check is
            // false. Example: PermanentMagnetSensorless on Encoder yields false from the motor
            // table, so the page is hidden whatever the pump type.
            return motorFunc.Invoke() && pumpFunc.Invoke();
        }

        private bool IsMotorVisible(MotorControlType motorControlType, PageOrder pageOrder)
        {
            // Tuple compares its items by value, so a freshly built key finds the entry added at
            // start-up.
            _motorMap.TryGetValue(new Tuple<MotorControlType, PageOrder>(motorControlType, pageOrder),
                                  out var pageBool);
            // A motor type with no entry for this page gives false. Only InductionOpenLoop and
            // PermanentMagnetSensorless have entries.
            return pageBool != null && pageBool.Invoke();
        }

        private bool IsPumpVisible(PumpControlType pumpControlType, PageOrder pageOrder)
        {
            _pumpMap.TryGetValue(new Tuple<PumpControlType, PageOrder>(pumpControlType, pageOrder), out var pageBool);
            // Only Hvac has entries, so any other selected pump type hides every page.
            return pageBool != null && pageBool.Invoke();
        }

        private void InitialisePageMap()
        {
            // Each of these nine pages needs both the motor and the pump check to pass. Any page
            // left out here is never visible.
            _pageMap.Add(PageOrder.PumpingMode, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Motor, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Encoder, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.OptionModule, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.HandOffAuto, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Pid, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Bacnet, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.FireMode, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Summary, MotorFuncAndPumpFunc);
        }

        private void InitialiseMotorMap()
        {
            // For both motor types, every page maps to true except Encoder.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Motor), () => true);
            // Hides the Encoder page for InductionOpenLoop whatever the pump type.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Encoder), () => false);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.HandOffAuto), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Bacnet), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.FireMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Summary), () => true);
            // Same per-page pattern as InductionOpenLoop, including the hidden Encoder page.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Motor), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Encoder), () => false);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.HandOffAuto), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Bacnet), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.FireMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Summary), () => true);
        }

        private void InitialisePumpMap()
        {
            // Every Hvac entry is true, so with Hvac the motor table alone decides each mapped
            // page's visibility.
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.PumpingMode), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.Motor), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.Encoder), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.OptionModule), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.HandOffAuto), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.Pid), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.Bacnet), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.FireMode), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Hvac, PageOrder.Summary), () => true);
        }
    }
}
