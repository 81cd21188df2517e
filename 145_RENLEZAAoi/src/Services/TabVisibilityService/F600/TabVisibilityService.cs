/*
 * Decides whether each page of a paged configuration flow should be shown. The decision uses the
 * current motor control type and pump control type from the pump configuration, and for one page
 * also the connected device's reported version. The constructor fills three lookup tables once: a
 * combining rule per page, predicates per motor type and page, and predicates per pump type and
 * page. IsVisible refuses every page while either type is NoSelection, then finds the page's rule
 * and hands it two deferred checks that look up the motor and pump predicates for the current
 * types. Any missing entry counts as hidden.
 */
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.F600;
using FenveZa.Connect.Extensions;
using System;
using System.Collections.Generic;


namespace RENLEZA.Aoi.Services.TabVisibilityService.F600
{
    /// <summary>
    /// No state changes after construction. Each answer is recomputed from the configuration and
    /// the device when asked, so a change of control type or device version shows up on the next
    /// IsVisible call without any refresh.
    /// </summary>
    public sealed class TabVisibilityService : ITabVisibilityService
    {
        #region Fields

        /// <summary>
        /// Source of CurrentMotorControlType and CurrentPumpControlType. Both are read on every
        /// IsVisible call rather than copied, so the answer follows whatever the configuration
        /// reports at that moment.
        /// </summary>
        private readonly IPumpConfiguration _pumpConfiguration;
        /// <summary>
        /// Used only by FlowCompensationCheck, whose version comparison gates the FlowCompensation
        /// page in both the motor and pump tables.
        /// </summary>
        private readonly IConnectDevice _connectDevice;

        /// <summary>
        /// Holds the combining rule for each page. The rule receives the motor check and the pump
        /// check as unevaluated functions and decides how to merge them. Pages absent from this
        /// table are always hidden by IsVisible.
        /// </summary>
        private readonly Dictionary<PageOrder, Func<Func<bool>, Func<bool>, bool>> _pageMap =
            new Dictionary<PageOrder, Func<Func<bool>, Func<bool>, bool>>();

        /// <summary>
        /// Holds a predicate for each (motor control type, page) pair. Tuple compares by its items,
        /// so the fresh Tuple built in IsMotorVisible finds the entry added at construction. The
        /// values are functions rather than booleans so that entries such as FlowCompensation are
        /// decided at query time.
        /// </summary>
        private readonly Dictionary<Tuple<MotorControlType, PageOrder>, Func<bool>> _motorMap =
            new Dictionary<Tuple<MotorControlType, PageOrder>, Func<bool>>();

        /// <summary>
        /// Same layout as _motorMap but keyed by pump control type. A pair with no entry is treated
        /// as hidden by IsPumpVisible.
        /// </summary>
        private readonly Dictionary<Tuple<PumpControlType, PageOrder>, Func<bool>> _pumpMap =
            new Dictionary<Tuple<PumpControlType, PageOrder>, Func<bool>>();

        #endregion

        #region Interface

        /// <summary>
        /// The three tables are filled once here and never written afterwards.
        /// FlowCompensationCheck is stored as a delegate bound to this instance, so it reads
        /// _connectDevice when a query runs, not during construction.
        /// </summary>
        public TabVisibilityService(IPumpConfiguration pumpConfiguration, IConnectDevice connectDevice)
        {
            _pumpConfiguration = pumpConfiguration;
            _connectDevice = connectDevice;

            // None of the three fill methods reads another table, so their order is free.
            // Dictionary.Add throws on a repeated key, so adding the same pair twice in any of
            // them makes construction fail.
            InitialisePageMap();
            InitialiseMotorMap();
            InitialisePumpMap();
        }

        /// <summary>
        /// Returns true only when both control types are chosen, the page has a combining rule, and
        /// that rule approves. Example: PermanentMagnetWithFeedback with SinglePump on Encoder
        /// gives true &amp;&amp; true, so the page is shown. InductionSensorless with the same pump
        /// gets false from the motor table, so the page is hidden.
        /// </summary>
        public bool IsVisible(PageOrder pageOrder)
        {
            // This guard runs before any lookup, so an unchosen type hides every page outright.
            // NoSelection has no entries in either table, so the lookups alone would also return
            // false, but only after the page's rule had run.
            if (_pumpConfiguration.CurrentMotorControlType == MotorControlType.NoSelection ||
                _pumpConfiguration.CurrentPumpControlType == PumpControlType.NoSelection)
            {
                return false;
            }

            // TryGetValue leaves func null when the page is missing. The next line turns that into
            // false instead of letting an indexer throw.
            _pageMap.TryGetValue(pageOrder, out var func);

            if (func == null) return false;

            // The two lambdas are passed unevaluated, so the rule controls whether and in what
            // order each table is consulted. Each lambda reads the current control type from the
            // configuration when invoked, not when created.
            return func(() => IsMotorVisible(_pumpConfiguration.CurrentMotorControlType, pageOrder),
                () => IsPumpVisible(_pumpConfiguration.CurrentPumpControlType, pageOrder));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The combining rule registered for every page: the page is visible only if both the motor
        /// predicate and the pump predicate allow it.
        /// </summary>
        private bool MotorFuncAndPumpFunc(Func<bool> motorFunc, Func<bool> pumpFunc)
        {
            // && short-circuits, so when the motor check is false the pump table is never
            // consulted. For FlowCompensation a failing version check therefore reads the device
            // value once; a passing one reads it twice, once per table.
            return motorFunc() && pumpFunc();
        }

        /// <summary>
        /// Looks up the predicate for this motor type on this page and runs it. Any motor type or
        /// page without an entry, NoSelection included, yields false.
        /// </summary>
        private bool IsMotorVisible(MotorControlType motorControlType, PageOrder pageOrder)
        {
            // A new Tuple is built on each call. Lookups still succeed because Tuple equality and
            // hashing use the two items, not the instance.
            _motorMap.TryGetValue(new Tuple<MotorControlType, PageOrder>(motorControlType, pageOrder), out var func);

            if (func == null) return false;

            return func();
        }

        /// <summary>
        /// Mirrors IsMotorVisible for the pump table. An unmapped pair returns false, so a page
        /// added to _pageMap without pump entries is hidden for every pump type left out.
        /// </summary>
        private bool IsPumpVisible(PumpControlType pumpControlType, PageOrder pageOrder)
        {
            // Same key construction as the motor lookup; equality comes from the items.
            _pumpMap.TryGetValue(new Tuple<PumpControlType, PageOrder>(pumpControlType, pageOrder), out var func);

            if (func == null) return false;

            return func();
        }

        /// <summary>
        /// Registers sixteen pages, all with the same AND rule. A page listed here also needs
        /// entries in both _motorMap and _pumpMap for the current types; otherwise one lookup
        /// returns false and the page stays hidden.
        /// </summary>
        private void InitialisePageMap()
        {
            // To give a page a different rule, for example one that ignores the pump check,
            // replace only its entry here. IsVisible passes both checks to whatever rule is stored
            // and needs no change.
            _pageMap.Add(PageOrder.PumpingMode, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Motor, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Encoder, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.OptionModule, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.HandOffAuto, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Pid, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.PidThresholds, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.StartStop, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.VolumeAndFlow, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.NoFlow, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.DryWell, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.FlowCompensation, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.PumpClean, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Cascade, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.MultiLeader, MotorFuncAndPumpFunc);
            _pageMap.Add(PageOrder.Summary, MotorFuncAndPumpFunc);
        }

        /// <summary>
        /// Used by both tables for FlowCompensation. The page needs the device's Version.Value to
        /// be at least 37000101. Example: 37000100 hides the page for every mapped type pair, while
        /// 37000101 or higher lets both checks pass.
        /// </summary>
        private bool FlowCompensationCheck()
        {
            // Evaluated on each query and never cached, so the result follows the device value at
            // the moment IsVisible runs.
            return _connectDevice.Version.Value >= 37000101;

        }
        /// <summary>
        /// Fills sixteen page entries for each of five motor control types. The types differ only
        /// on Encoder and otherwise allow every page, with FlowCompensation deferred to the version
        /// check.
        /// </summary>
        private void InitialiseMotorMap()
        {                                   
            // Induction open loop: Encoder is the only page refused.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Motor), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Encoder), () => false);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.HandOffAuto), () => true);            
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.PidThresholds), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.StartStop), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.VolumeAndFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.NoFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.DryWell), () => true);
            // A method group rather than a lambda, bound to this instance. It is invoked afresh on
            // each lookup.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.FlowCompensation), FlowCompensationCheck);                       
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.PumpClean), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Cascade), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.MultiLeader), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionOpenLoop, PageOrder.Summary), () => true);


            // Induction sensorless: same pattern as open loop, with Encoder refused.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.Motor), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.Encoder), () => false);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.HandOffAuto), () => true);            
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.PidThresholds), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.StartStop), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.VolumeAndFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.NoFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.DryWell), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.FlowCompensation), FlowCompensationCheck);                       
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.PumpClean), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.Cascade), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.MultiLeader), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionSensorless, PageOrder.Summary), () => true);


            // Permanent magnet sensorless: Encoder refused, the rest as above.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Motor), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Encoder), () => false);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.HandOffAuto), () => true);            
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.PidThresholds), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.StartStop), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.VolumeAndFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.NoFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.DryWell), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.FlowCompensation), FlowCompensationCheck);         
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.PumpClean), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Cascade), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.MultiLeader), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetSensorless, PageOrder.Summary), () => true);


            // Induction with feedback: unlike the sensorless and open loop types, Encoder is
            // allowed here.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.Motor), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.Encoder), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.HandOffAuto), () => true);            
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.PidThresholds), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.StartStop), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.VolumeAndFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.NoFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.DryWell), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.FlowCompensation), FlowCompensationCheck);           
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.PumpClean), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.Cascade), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.MultiLeader), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.InductionWithFeedback, PageOrder.Summary), () => true);


            // Permanent magnet with feedback: every page allowed, Encoder included, with
            // FlowCompensation still gated by the version check.
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.PumpingMode), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.Motor), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.Encoder), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.OptionModule), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.HandOffAuto), () => true);            
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.Pid), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.PidThresholds), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.StartStop), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.VolumeAndFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.NoFlow), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.DryWell), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.FlowCompensation), FlowCompensationCheck);             
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.PumpClean), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.Cascade), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.MultiLeader), () => true);
            _motorMap.Add(new Tuple<MotorControlType, PageOrder>(MotorControlType.PermanentMagnetWithFeedback, PageOrder.Summary), () => true);
        }

        /// <summary>
        /// Fills sixteen page entries for each of three pump control types. The types differ only
        /// on the Cascade and MultiLeader pages, and each of those pages is allowed solely for the
        /// pump type of the same name.
        /// </summary>
        private void InitialisePumpMap()
        {
            // Single pump: refuses both the Cascade and MultiLeader pages and allows the rest.
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.PumpingMode), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.Motor), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.Encoder), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.OptionModule), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.HandOffAuto), () => true);            
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.Pid), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.PidThresholds), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.StartStop), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.VolumeAndFlow), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.NoFlow), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.DryWell), () => true);
            // Identical to the motor entry, so FlowCompensation passes only when both calls of
            // FlowCompensationCheck return true.
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.FlowCompensation), FlowCompensationCheck);          
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.PumpClean), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.Cascade), () => false);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.MultiLeader), () => false);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.SinglePump, PageOrder.Summary), () => true);


            // Cascade pump type: allows the Cascade page and refuses MultiLeader. Example:
            // InductionOpenLoop with Cascade on the Cascade page gives true && true, so it is
            // visible. With SinglePump the pump entry for that page returns false and hides it.
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.PumpingMode), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.Motor), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.Encoder), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.OptionModule), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.HandOffAuto), () => true);         
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.Pid), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.PidThresholds), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.StartStop), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.VolumeAndFlow), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.NoFlow), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.DryWell), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.FlowCompensation), FlowCompensationCheck);            
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.PumpClean), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.Cascade), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.MultiLeader), () => false);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.Cascade, PageOrder.Summary), () => true);


            // Multi-leader pump type: allows the MultiLeader page and refuses Cascade, the reverse
            // of the Cascade block above.
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.PumpingMode), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.Motor), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.Encoder), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.OptionModule), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.HandOffAuto), () => true);           
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.Pid), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.PidThresholds), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.StartStop), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.VolumeAndFlow), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.NoFlow), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.DryWell), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.FlowCompensation), FlowCompensationCheck);             
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.PumpClean), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.Cascade), () => false);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.MultiLeader), () => true);
            _pumpMap.Add(new Tuple<PumpControlType, PageOrder>(PumpControlType.MultiLeader, PageOrder.Summary), () => true);
        }

        #endregion
    }
}
