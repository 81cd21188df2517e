namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// Order of the pages in the main application.
    /// Page shell names for ease of maintenance.
    /// </summary>
    public enum PageOrder {
        /// <summary>
        /// The Hardware Selection page.
        /// </summary>
        HardwareSelection = 0,

        /// <summary>
        /// The Motor page.
        /// </summary>
        Motor = 2,

        /// <summary>
        /// The Option Module page.
        /// </summary>
        OptionModule = 3,

        /// <summary>
        /// The Encoder page.
        /// </summary>
        Encoder = 4,

        /// <summary>
        /// The Frequency page.
        /// </summary>
        Frequency = 5,

        /// <summary>
        /// The RPM page.
        /// </summary>
        Rpm = 6,

        /// <summary>
        /// The Gearbox Ratio page.
        /// </summary>
        GearboxRatio = 7,

        /// <summary>
        /// The Belt and Pulley page.
        /// </summary>
        BeltAndPulley = 8,

        /// <summary>
        /// The Ball Screw/LinearSlide page.
        /// </summary>
        BallScrewLinearSlide = 9,

        /// <summary>
        /// The Rack and Pinion page.
        /// </summary>
        RackAndPinion = 10,
        
        /// <summary>
        /// The Worm Drive page.
        /// </summary>
        WormDrive = 11,

        /// <summary>
        /// The Conveyor page.
        /// </summary>
        Conveyor = 12,

        /// <summary>
        /// The Hard Limits page.
        /// </summary>
        HardLimits = 14,
        
        /// <summary>
        /// The Mechanical Brake page.
        /// </summary>
        MechanicalBrake = 15,
        
        /// <summary>
        /// The Cyclic Data Inputs page.
        /// </summary>
        CyclicDataInputs = 16,
        
        /// <summary>
        /// The Cyclic Data Outputs page.
        /// </summary>
        CyclicDataOutputs = 17,

        /// <summary>
        /// The Units page.
        /// </summary>
        Units = 18,

        /// <summary>
        /// The Electronic Gear Box page.
        /// </summary>
        Egb = 20,

        /// <summary>
        /// The Rotary Table page.
        /// </summary>
        Rtmoe = 21,

        /// <summary>
        /// The Homing page.
        /// </summary>
        Homing = 22,

        /// <summary>
        /// The Summary page.
        /// </summary>
        Summary = 23,

        /// <summary>
        /// The Pumping Mode page.
        /// </summary>
        PumpingMode = 24, 

        /// <summary>
        /// The Volume And Flow page.
        /// </summary>
        VolumeAndFlow = 25,
       
        /// <summary>
        /// The Hand Off Auto page.
        /// </summary>
        HandOffAuto = 26,

        /// <summary>
        /// The Pid page.
        /// </summary>
        Pid = 27,

        /// <summary>
        /// The Pid Thresholds page.
        /// </summary>
        PidThresholds = 28,

        /// <summary>
        /// The Start and Stop page.
        /// </summary>
        StartStop = 29,

        /// <summary>
        /// The No Flow page.
        /// </summary>
        NoFlow = 30,

        /// <summary>
        /// The Dry Well page.
        /// </summary>
        DryWell = 31,

        /// <summary>
        /// The Flow Compensation page.
        /// </summary>        
        FlowCompensation = 32,

        /// <summary>
        /// The Pump Clean page.
        /// </summary>        
        PumpClean = 33,

        /// <summary>
        /// The Cascade page.
        /// </summary>        
        Cascade = 34,

        /// <summary>
        /// The Multi Leader page.
        /// </summary>        
        MultiLeader = 35,

        /// <summary>
        /// The Bacnet page.
        /// </summary>        
        Bacnet = 36,

        /// <summary>
        /// The Fire Mode page.
        /// </summary>        
        FireMode = 37,

        /// <summary>
        /// The welcome page.
        /// </summary>
        Welcome = 38,

        /// <summary>
        /// The Control page, applies to S100.
        /// </summary>
        Control = 39,
        /// <summary>
        /// The Speed page, applies to S100.
        /// </summary>
        Speed = 40
    }
}
