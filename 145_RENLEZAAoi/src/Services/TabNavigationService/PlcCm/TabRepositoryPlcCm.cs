/*
 * Supplies the PlcCm tab sequence: twenty-one pages that open on HardwareSelection rather than
 * PumpingMode and, unlike the F600 and H300 lists, place OptionModule before Encoder.
 */
using RENLEZA.Aoi.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENLEZA.Aoi.Services.TabNavigationService.PlcCm
{
    public sealed class TabRepositoryPlcCm : ITabRepository
    {
        /// <summary>
        /// The navigation service shows only this tab until Next is first pressed, then adds every
        /// other page the visibility service allows.
        /// </summary>
        public PageOrder StartTab => PageOrder.HardwareSelection;

        public ReadOnlyCollection<PageOrder> TabOrder
        {
            get
            {
                // Mechanical pages such as GearboxRatio or Conveyor keep a fixed slot here;
                // whether each one appears is decided per page by the visibility service.
                return new ReadOnlyCollection<PageOrder>(new List<PageOrder>
                {
                    PageOrder.HardwareSelection,
                    PageOrder.Motor,
                    PageOrder.OptionModule,
                    PageOrder.Encoder,
                    PageOrder.Frequency,
                    PageOrder.Rpm,
                    PageOrder.GearboxRatio,
                    PageOrder.BeltAndPulley,
                    PageOrder.BallScrewLinearSlide,
                    PageOrder.RackAndPinion,
                    PageOrder.WormDrive,
                    PageOrder.Conveyor,
                    PageOrder.HardLimits,
                    PageOrder.MechanicalBrake,
                    PageOrder.CyclicDataInputs,
                    PageOrder.CyclicDataOutputs,
                    PageOrder.Units,
                    PageOrder.Egb,
                    PageOrder.Rtmoe,
                    PageOrder.Homing,
                    PageOrder.Summary
                });
            }
        }
    }
}
