/*
 * Decides whether each tab page is shown, from the PLC, control and machine types held by the
 * injected axis configuration. The constructor fills four lookup tables once. The page table
 * picks, per page, a rule that combines the other three checks. The other three tables are keyed
 * by (type, page) pairs and hold a visibility flag. IsVisible first rejects any call while one of
 * the three types is unselected, then fetches the page's rule and hands it three deferred lookups
 * that read the configuration's current values. Pages missing from the page table, and type/page
 * pairs with no entry, resolve to false.
 */
using System;
using System.Collections.Generic;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.PlcCm;

namespace RENLEZA.Aoi.Services.TabVisibilityService.PlcCm
{
    /// <summary>
    /// Current tab order visibility determined by Axis Configuration.
    /// </summary>
    public sealed class TabVisibilityService : ITabVisibilityService
    {
        /// <summary>
        /// The axis configuration is only read, never written, and is queried again on every
        /// IsVisible call, so visibility always reflects the types selected at the moment of the
        /// call without rebuilding any table.
        /// </summary>
        public TabVisibilityService(IAxisConfiguration axisConfiguration)
        {
            // Stored before the tables are filled, although none of the Initialise methods read
            // it; only IsVisible uses it.
            _axisConfiguration = axisConfiguration;

            // The field initialisers have already created the four empty dictionaries, so these
            // calls only add entries. Dictionary.Add throws ArgumentException on a duplicate key,
            // so each page and each (type, page) pair may be listed only once per table.
            InitialisePageMap();
            InitialisePlcMap();
            InitialiseControlMap();
            // The four tables do not depend on one another, so the order of these calls does not
            // change any result.
            InitialiseMachineMap();
        }

        /// <summary>
        /// Is the <see cref="PageOrder"/> visible as per the derived map.
        /// </summary>
        /// <param name="tabPageOrder">The tab page order.</param>
        /// <returns>True if it is visible and false otherwise.</returns>
        public bool IsVisible(PageOrder tabPageOrder)
        {
            // Nothing is visible while PlcType, ControlType or MachineType is still NoSelection.
            if (_axisConfiguration.CurrentPlcType == PlcType.None ||
                _axisConfiguration.CurrentControlType == ControlType.NoSelection ||
                _axisConfiguration.CurrentMachineType == MachineType.NoSelection)
            {
                // Returns before any table lookup. For example, Rockwell with PositionShaftControl
                // but MachineType.NoSelection hides even Summary. MachineType.NoMachine counts as
                // a selection and passes this check.
                return false;
            }

            // The page rule takes three deferred checks, in the order PLC, control, machine, and
            // decides which of them count for this page.
            Func<Func<bool>, Func<bool>, Func<bool>, bool> function;

            // TryGetValue leaves function null when the page has no entry, which the next check
            // turns into false instead of a KeyNotFoundException.
            _pageMap.TryGetValue(tabPageOrder, out function);

            // Pages that are not mapped are never visible.
            if (function == null)
            {
                // Every page listed in InitialisePageMap has a rule, so this path is reached only
                // for a PageOrder value with no entry there.
                return false;
            }

            // The lambdas capture the configuration and page, not the current values, so each
            // check reads its type only if the rule invokes it. Trace: Siemens, RpmShaftControl,
            // CyclicDataInputs maps to PlcFuncAndControlFunc. The Siemens entry returns false, &&
            // stops there, the control lookup never runs, and the page is hidden.
            return function(() => IsPlcVisible(_axisConfiguration.CurrentPlcType, tabPageOrder),
                            () => IsControlVisible(_axisConfiguration.CurrentControlType, tabPageOrder),
                            () => IsMachineVisible(_axisConfiguration.CurrentMachineType, tabPageOrder));
        }

        /// <summary>
        /// Is the <see cref="PageOrder"/> available for <see cref="PlcType"/>.
        /// </summary>
        /// <param name="plcType">The plc type.</param>
        /// <param name="tabPageOrder">The <see cref="PageOrder"/>.</param>
        /// <returns>True if it is available and false otherwise.</returns>
        private bool IsPlcVisible(PlcType plcType, PageOrder tabPageOrder)
        {
            // Looks up the (PLC type, page) pair; IsControlVisible and IsMachineVisible follow the
            // same pattern against their own tables.
            Func<bool> function;

            // Tuple.Create builds a fresh key on each call; Tuple<T1,T2> compares and hashes by
            // its items, so it matches the stored key for the same pair.
            _plcMap.TryGetValue(Tuple.Create(plcType, tabPageOrder), out function);

            // A missing pair yields false, so a PLC type with no rows, or a page the PLC table
            // does not list, is never visible through this check.
            return function != null && function();
        }

        /// <summary>
        /// Is the <see cref="PageOrder"/> available for <see cref="ControlType"/>.
        /// </summary>
        /// <param name="controlType">The control type.</param>
        /// <param name="tabPageOrder">The <see cref="PageOrder"/>.</param>
        /// <returns>True if it is available and false otherwise.</returns>
        private bool IsControlVisible(ControlType controlType, PageOrder tabPageOrder)
        {
            // Mirrors IsPlcVisible against the control table; only pages using
            // PlcFuncAndControlFunc reach it, and only after the PLC check has returned true.
            Func<bool> function;

            _controlMap.TryGetValue(Tuple.Create(controlType, tabPageOrder), out function);

            // Example: FrequencyShaftControl with Rpm finds the stored false and returns false,
            // which hides the page even under Rockwell.
            return function != null && function();
        }

        /// <summary>
        /// Is the <see cref="PageOrder"/> available for <see cref="MachineType"/>.
        /// </summary>
        /// <param name="machineType">The machine type.</param>
        /// <param name="tabPageOrder">The <see cref="PageOrder"/>.</param>
        /// <returns>True if it is available and false otherwise.</returns>
        private bool IsMachineVisible(MachineType machineType, PageOrder tabPageOrder)
        {
            // Only pages mapped to MachineFunc invoke this check, so only the six machine pages
            // are ever looked up here.
            Func<bool> function;

            _machineMap.TryGetValue(Tuple.Create(machineType, tabPageOrder), out function);

            // Example: MachineType.Conveyor with page Conveyor returns true, while the same type
            // with page WormDrive finds false.
            return function != null && function();
        }

        /// <summary>
        /// Initialises the PageMap.
        /// </summary>
        private void InitialisePageMap()
        {
            // Every page except the six machine pages uses PlcFuncAndControlFunc. That rule
            // returns plcFunc() && controlFunc() and ignores the machine check entirely, so such a
            // page is visible only when both the PLC table and the control table hold true for it.
            _pageMap.Add(PageOrder.HardwareSelection, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Motor, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.OptionModule, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Encoder, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Frequency, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Rpm, PlcFuncAndControlFunc);

            // The six machine pages use MachineFunc, which returns machineFunc() alone. Their
            // visibility depends only on the machine type; the PLC and control tables have no rows
            // for these pages and are not consulted.
            _pageMap.Add(PageOrder.GearboxRatio, MachineFunc);
            _pageMap.Add(PageOrder.BeltAndPulley, MachineFunc);
            _pageMap.Add(PageOrder.BallScrewLinearSlide, MachineFunc);
            _pageMap.Add(PageOrder.RackAndPinion, MachineFunc);
            _pageMap.Add(PageOrder.WormDrive, MachineFunc);
            _pageMap.Add(PageOrder.Conveyor, MachineFunc);

            // Any new PageOrder value needs an entry in this table, or IsVisible will always hide
            // that page.
            _pageMap.Add(PageOrder.HardLimits, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.MechanicalBrake, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.CyclicDataInputs, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.CyclicDataOutputs, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Units, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Egb, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Rtmoe, PlcFuncAndControlFunc);
            _pageMap.Add(PageOrder.Homing, PlcFuncAndControlFunc);
            // Summary is true in both PLC rows and in every control type's row, so once all three
            // types are selected it is shown whatever they are.
            _pageMap.Add(PageOrder.Summary, PlcFuncAndControlFunc);
        }

        /// <summary>
        /// Initialises the PlcMap.
        /// </summary>
        private void InitialisePlcMap()
        {
            // Siemens
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.HardwareSelection), () => true);
            // Siemens has rows for all fifteen non-machine pages; every Siemens entry is true
            // except the two cyclic data pages.
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Motor), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.OptionModule), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Encoder), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Frequency), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Rpm), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.HardLimits), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.MechanicalBrake), () => true);
            // Because the page rule is an AND, this false hides CyclicDataInputs, and the next row
            // hides CyclicDataOutputs, for Siemens whatever the control type says.
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.CyclicDataInputs), () => false);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.CyclicDataOutputs), () => false);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Units), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Egb), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Rtmoe), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Homing), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Siemens, PageOrder.Summary), () => true);

            // Rockwell
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.HardwareSelection), () => true);
            // Rockwell allows every non-machine page, so with Rockwell selected the control table
            // alone decides them.
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Motor), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.OptionModule), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Encoder), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Frequency), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Rpm), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.HardLimits), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.MechanicalBrake), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.CyclicDataInputs), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.CyclicDataOutputs), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Units), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Egb), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Rtmoe), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Homing), () => true);
            _plcMap.Add(Tuple.Create(PlcType.Rockwell, PageOrder.Summary), () => true);
        }

        /// <summary>
        /// Initialises the ControlMap.
        /// </summary>
        private void InitialiseControlMap()
        {
            // Each of the five control types has one row for each of the fifteen non-machine
            // pages; these rows are the second operand of the AND in PlcFuncAndControlFunc.
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.HardwareSelection), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Motor), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.OptionModule), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Encoder), () => true);
            // Frequency is true only for FrequencyShaftControl and Rpm only for RpmShaftControl;
            // every other control type holds false for both pages.
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Frequency), () => false);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Rpm), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.HardLimits), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.MechanicalBrake), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.CyclicDataInputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.CyclicDataOutputs), () => true);
            // RpmShaftControl hides Units, Egb, Rtmoe and Homing, leaving the hardware, limit,
            // brake, cyclic data and summary pages.
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Units), () => false);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Egb), () => false);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Rtmoe), () => false);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Homing), () => false);
            _controlMap.Add(Tuple.Create(ControlType.RpmShaftControl, PageOrder.Summary), () => true);

            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.HardwareSelection), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Motor), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.OptionModule), () => true);
            // FrequencyShaftControl is the only control type that hides Encoder; it also hides
            // Units, Egb, Rtmoe and Homing.
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Encoder), () => false);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Frequency), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Rpm), () => false);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.HardLimits), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.MechanicalBrake), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.CyclicDataInputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.CyclicDataOutputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Units), () => false);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Egb), () => false);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Rtmoe), () => false);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Homing), () => false);
            _controlMap.Add(Tuple.Create(ControlType.FrequencyShaftControl, PageOrder.Summary), () => true);
            
            // Compared with the two shaft controls above, SpeedShaftControl adds Units and Rtmoe
            // but still hides Frequency, Rpm, Egb and Homing.
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.HardwareSelection), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Motor), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.OptionModule), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Encoder), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Frequency), () => false);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Rpm), () => false);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.HardLimits), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.MechanicalBrake), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.CyclicDataInputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.CyclicDataOutputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Units), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Egb), () => false);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Rtmoe), () => true);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Homing), () => false);
            _controlMap.Add(Tuple.Create(ControlType.SpeedShaftControl, PageOrder.Summary), () => true);
            
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.HardwareSelection), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Motor), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.OptionModule), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Encoder), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Frequency), () => false);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Rpm), () => false);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.HardLimits), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.MechanicalBrake), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.CyclicDataInputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.CyclicDataOutputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Units), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Egb), () => false);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Rtmoe), () => true);
            // Homing is true only for PositionShaftControl and ElectronicGearBox.
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Homing), () => true);
            _controlMap.Add(Tuple.Create(ControlType.PositionShaftControl, PageOrder.Summary), () => true);
            
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.HardwareSelection), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Motor), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.OptionModule), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Encoder), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Frequency), () => false);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Rpm), () => false);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.HardLimits), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.MechanicalBrake), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.CyclicDataInputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.CyclicDataOutputs), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Units), () => true);
            // Egb is true for ElectronicGearBox alone. That control type shows every page except
            // Frequency and Rpm, subject to the PLC row: for example, Siemens with
            // ElectronicGearBox still hides both cyclic data pages.
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Egb), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Rtmoe), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Homing), () => true);
            _controlMap.Add(Tuple.Create(ControlType.ElectronicGearBox, PageOrder.Summary), () => true);
        }

        /// <summary>
        /// Initialises the MachineMap.
        /// </summary>
        private void InitialiseMachineMap()
        {
            // GearboxRatio
            _machineMap.Add(Tuple.Create(MachineType.StandardGearboxRatio, PageOrder.GearboxRatio), () => true);
            // Each machine type other than NoMachine has one row for each of the six machine
            // pages, and exactly one row is true: the page that shares its name, with
            // StandardGearboxRatio matching GearboxRatio.
            _machineMap.Add(Tuple.Create(MachineType.StandardGearboxRatio, PageOrder.BeltAndPulley), () => false);
            _machineMap.Add(Tuple.Create(MachineType.StandardGearboxRatio, PageOrder.BallScrewLinearSlide), () => false);
            _machineMap.Add(Tuple.Create(MachineType.StandardGearboxRatio, PageOrder.RackAndPinion), () => false);
            _machineMap.Add(Tuple.Create(MachineType.StandardGearboxRatio, PageOrder.WormDrive), () => false);
            _machineMap.Add(Tuple.Create(MachineType.StandardGearboxRatio, PageOrder.Conveyor), () => false);
            // Belt and Pulley
            _machineMap.Add(Tuple.Create(MachineType.BeltAndPulley, PageOrder.GearboxRatio), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BeltAndPulley, PageOrder.BeltAndPulley), () => true);
            _machineMap.Add(Tuple.Create(MachineType.BeltAndPulley, PageOrder.BallScrewLinearSlide), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BeltAndPulley, PageOrder.RackAndPinion), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BeltAndPulley, PageOrder.WormDrive), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BeltAndPulley, PageOrder.Conveyor), () => false);
            // Ball Screw Linear Slide
            _machineMap.Add(Tuple.Create(MachineType.BallScrewLinearSlide, PageOrder.GearboxRatio), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BallScrewLinearSlide, PageOrder.BeltAndPulley), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BallScrewLinearSlide, PageOrder.BallScrewLinearSlide), () => true);
            _machineMap.Add(Tuple.Create(MachineType.BallScrewLinearSlide, PageOrder.RackAndPinion), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BallScrewLinearSlide, PageOrder.WormDrive), () => false);
            _machineMap.Add(Tuple.Create(MachineType.BallScrewLinearSlide, PageOrder.Conveyor), () => false);
            // Rack and Pinion
            _machineMap.Add(Tuple.Create(MachineType.RackAndPinion, PageOrder.GearboxRatio), () => false);
            _machineMap.Add(Tuple.Create(MachineType.RackAndPinion, PageOrder.BeltAndPulley), () => false);
            _machineMap.Add(Tuple.Create(MachineType.RackAndPinion, PageOrder.BallScrewLinearSlide), () => false);
            _machineMap.Add(Tuple.Create(MachineType.RackAndPinion, PageOrder.RackAndPinion), () => true);
            _machineMap.Add(Tuple.Create(MachineType.RackAndPinion, PageOrder.WormDrive), () => false);
            _machineMap.Add(Tuple.Create(MachineType.RackAndPinion, PageOrder.Conveyor), () => false);
            // Conveyor
            _machineMap.Add(Tuple.Create(MachineType.Conveyor, PageOrder.GearboxRatio), () => false);
            _machineMap.Add(Tuple.Create(MachineType.Conveyor, PageOrder.BeltAndPulley), () => false);
            _machineMap.Add(Tuple.Create(MachineType.Conveyor, PageOrder.BallScrewLinearSlide), () => false);
            _machineMap.Add(Tuple.Create(MachineType.Conveyor, PageOrder.RackAndPinion), () => false);
            _machineMap.Add(Tuple.Create(MachineType.Conveyor, PageOrder.WormDrive), () => false);
            _machineMap.Add(Tuple.Create(MachineType.Conveyor, PageOrder.Conveyor), () => true);
            // WormDrive
            _machineMap.Add(Tuple.Create(MachineType.WormDrive, PageOrder.GearboxRatio), () => false);
            _machineMap.Add(Tuple.Create(MachineType.WormDrive, PageOrder.BeltAndPulley), () => false);
            _machineMap.Add(Tuple.Create(MachineType.WormDrive, PageOrder.BallScrewLinearSlide), () => false);
            _machineMap.Add(Tuple.Create(MachineType.WormDrive, PageOrder.RackAndPinion), () => false);
            _machineMap.Add(Tuple.Create(MachineType.WormDrive, PageOrder.WormDrive), () => true);
            _machineMap.Add(Tuple.Create(MachineType.WormDrive, PageOrder.Conveyor), () => false);
            // No machine
            _machineMap.Add(Tuple.Create(MachineType.NoMachine, PageOrder.GearboxRatio), () => false);
            // NoMachine holds false for all six machine pages. It therefore hides every machine
            // page, while the other pages are still decided by the PLC and control tables.
            _machineMap.Add(Tuple.Create(MachineType.NoMachine, PageOrder.BeltAndPulley), () => false);
            _machineMap.Add(Tuple.Create(MachineType.NoMachine, PageOrder.BallScrewLinearSlide), () => false);
            _machineMap.Add(Tuple.Create(MachineType.NoMachine, PageOrder.RackAndPinion), () => false);
            _machineMap.Add(Tuple.Create(MachineType.NoMachine, PageOrder.WormDrive), () => false);
            _machineMap.Add(Tuple.Create(MachineType.NoMachine, PageOrder.Conveyor), () => false);
        }

        /// <summary>
        /// PLC/Control function
        /// </summary>
        /// <param name="plcFunc">Tells what are the Plc Visible.</param>
        /// <param name="controlFunc">Tells what are the Control Visible.</param>
        /// <param name="machineFunc">Tells what are the Machine Visible.</param>
        /// <returns>True if the <see cref="PageOrder"/> is available</returns>
        private bool PlcFuncAndControlFunc(Func<bool> plcFunc, Func<bool> controlFunc, Func<bool> machineFunc) => 
            plcFunc() && controlFunc();

        /// <summary>
        /// Machine function
        /// </summary>
        /// <param name="plcFunc">Tells what are the Plc Visible.</param>
        /// <param name="controlFunc">Tells what are the Control Visible.</param>
        /// <param name="machineFunc">Tells what are the Machine Visible.</param>
        /// <returns>True if the <see cref="PageOrder"/> is available</returns>
        private bool MachineFunc(Func<bool> plcFunc, Func<bool> controlFunc, Func<bool> machineFunc) => 
            machineFunc();

        #region Fields

        /// <summary>
        /// Read on every IsVisible call for the three current types; assigned once in the
        /// constructor.
        /// </summary>
        private readonly IAxisConfiguration _axisConfiguration;

        /// <summary>
        /// Maps each page to the rule that combines the three deferred checks; InitialisePageMap
        /// adds twenty-one entries, six using MachineFunc and fifteen using PlcFuncAndControlFunc.
        /// </summary>
        private readonly Dictionary<PageOrder, Func<Func<bool>, Func<bool>, Func<bool>, bool>> _pageMap =
            new Dictionary<PageOrder, Func<Func<bool>, Func<bool>, Func<bool>, bool>>();

        /// <summary>
        /// Keyed by (PLC type, page); filled once during construction and only read afterwards.
        /// </summary>
        private readonly Dictionary<Tuple<PlcType, PageOrder>, Func<bool>> _plcMap =
            new Dictionary<Tuple<PlcType, PageOrder>, Func<bool>>();

        /// <summary>
        /// Keyed by (control type, page); holds seventy-five rows, fifteen for each of the five
        /// control types.
        /// </summary>
        private readonly Dictionary<Tuple<ControlType, PageOrder>, Func<bool>> _controlMap =
            new Dictionary<Tuple<ControlType, PageOrder>, Func<bool>>();

        /// <summary>
        /// Keyed by (machine type, page); holds forty-two rows, six for each of the seven machine
        /// types including NoMachine.
        /// </summary>
        private readonly Dictionary<Tuple<MachineType, PageOrder>, Func<bool>> _machineMap =
            new Dictionary<Tuple<MachineType, PageOrder>, Func<bool>>();

        #endregion
    }
}
