/*
 * Maps each motor setup quantity to the name of the device parameter that holds it, with one map
 * per motor, so callers can use either motor through the same abstract members.
 * MotorParameterMacrosBase declares the names and decides once, in its constructor, whether the
 * pole count is a number or automatic. MotorOneParameterMacros and MotorTwoParameterMacros supply
 * the strings. Most names are fixed. The Kt and Ld names are chosen from the device's current
 * Mode.Value on each read and are null outside modes 2 and 3. Several names are the same in both
 * maps.
 */
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.MotorParameterMacros
{
    /// <summary>
    /// Tells callers whether the pole count is entered as a number or left automatic. The base
    /// constructor picks Automatic only for the ClassicPMAC classifier.
    /// </summary>
    public enum NumberOfMotorPolesType
    {
      Number,
      Automatic
    }

    /// <summary>
    /// Name map for the first motor: mostly unprefixed names, with Ex00, P1 and Symm prefixes for
    /// the roping, car speed, sheave, thermistor and current limit entries.
    /// </summary>
    public class MotorOneParameterMacros : MotorParameterMacrosBase
   {
      /// <summary>
      /// Internal, so maps are built only inside this assembly. The device is passed to the base,
      /// which keeps it and sets the pole-count type.
      /// </summary>
      internal MotorOneParameterMacros(IDevice device) : base(device) {}
      public override string MapTitle
      {
         get { return Strings.SR.MotorMap1Label; }
      }

      public override string RatedFrequencyParameterName
      {
         get { return "RatedFrequency"; }
      }

      public override string RatedCurrentParameterName
      {
         get { return "RatedCurrent"; }
      }

      public override string RatedVoltageParameterName
      {
         get { return "RatedVoltage"; }
      }

      public override string RatedPowerFactorParameterName
      {
         get { return "RatedPowerFactor"; }
      }

      public override string NumberOfMotorPolesParameterName
      {
         get { return "NumberOfMotorPoles"; }
      }

      /// <summary>
      /// Chosen from Device.Mode.Value on each read, so the name follows mode changes without
      /// rebuilding the map. Any mode other than 2 or 3 gives null, and
      /// ParameterFactory.CreateParameter then returns null without a lookup.
      /// </summary>
      public override string KtParameterName
      {
         get
         {
            switch (Device.Mode.Value)
            {
               case 2:
                  return "TorquePerAmpRfca";
               case 3:
                  return "TorquePerAmpRfcs";
            }

            return null;
         }
      }

      public override string KeParameterName
      {
         get { return "Ke"; }
      }

      public override string StatorResistanceParameterName
      {
         get { return "StatorResistance"; }
      }

      /// <summary>
      /// Uses the same mode switch as KtParameterName: mode 2 gives TransientInductance, mode 3
      /// gives Ld, and any other mode gives null. Adding a mode means updating both switches.
      /// </summary>
      public override string LdParameterName
      {
         get
         {
            switch (Device.Mode.Value)
            {
               case 2:
                  return "TransientInductance";
               case 3:
                  return "Ld";
            }
            return null;
         }
      }

      public override string PositionFeedbackPhaseAngleParameterName
      {
         get { return "PosFbckPhaseAngle"; }
      }

      public override string NoLoadLqParameterName
      {
         get { return "NoLoadLq"; }
      }

      public override string LqAtIqTestCurrentParameterName
      {
         get { return "LqAtIqTestCurrent"; }
      }

      public override string LqAtIdTestCurrentParameterName
      {
         get { return "LqAtIdTestCurrent"; }
      }

      public override string CurrentControllerKpParameterName
      {
         get { return "CurrentControllerKp"; }
      }
      public override string CurrentControllerKiParameterName
      {
         get { return "CurrentControllerKi"; }
      }

      public override string MotorThermalTimeConstant1ParameterName
      {
         get { return "MotorThermalTimeConstant1"; }
      }

      /// <summary>
      /// Roping, car speed and sheave diameter use Ex00-prefixed names that MotorTwoParameterMacros
      /// also returns, so both maps give the same strings.
      /// </summary>
      public override string RopingParameterName
      {
         get { return "Ex00Roping"; }
      }
      public override string CarSpeedParameterName
      {
         get { return "Ex00NominalElevatorSpeed"; }
      }
     
       public override string SheaveDiameterParameterName
      {
         get { return "Ex00SheaveDiameter"; }
      }


      /// <summary>
      /// The advanced entries start here. The current limit and inertia names are the same in both
      /// maps, while switching frequency, trip level and headroom differ.
      /// </summary>
      public override string CurrentLimitParameterName
      {
         get { return "SymmCurrentLimit"; }
      }

      public override string MotorInertiaParameterName
      {
         get { return "MotorLoadInertia"; }
      }

      public override string MaximumSwitchingFrequencyParameterName
      {
         get { return "MaxSwitchingFrequency"; }
      }

      public override string OverCurrentTripLevelParameterName
      {
         get { return "OverCurrentTripLevel"; }
      }

      public override string VoltageHeadroomParameterName
      {
         get { return "VoltageHeadroom"; }
      }

      /// <summary>
      /// The four thermistor names carry a P1 prefix and are identical in the motor two map.
      /// </summary>
      public override string ThermistorTypeParameterName
      {
         get { return "P1ThermistorType"; }
      }

      public override string ThermistorFaultDetectionParameterName
      {
         get { return "P1ThermistorFaultDetect"; }
      }

      public override string ThermistorTripThresholdParameterName
      {
         get { return "P1ThermistorTripThreshold"; }
      }

      public override string ThermistorResetThresholdParameterName
      {
         get { return "P1ThermistorResetThreshold"; }
      }

      /// <summary>
      /// RatedSpeed is unprefixed in both maps.
      /// </summary>
      public override string RatedSpeedParameterName
      {
         get { return "RatedSpeed"; }
      }
   }

   /// <summary>
   /// Name map for the second motor. Most names add an M2 prefix to the motor one name, but the
   /// roping, car speed, sheave, current limit, inertia, thermistor and rated speed names are the
   /// same strings as motor one.
   /// </summary>
   public class MotorTwoParameterMacros : MotorParameterMacrosBase
   {
      internal MotorTwoParameterMacros(IDevice device) : base(device) { }
      public override string MapTitle
      {
         get { return Strings.SR.MotorMap2Label; }
      }

      public override string RatedFrequencyParameterName
      {
         get { return "M2RatedFrequency"; }
      }

      public override string RatedCurrentParameterName
      {
         get { return "M2RatedCurrent"; }
      }

      public override string RatedVoltageParameterName
      {
         get { return "M2RatedVoltage"; }
      }

      public override string RatedPowerFactorParameterName
      {
         get { return "M2RatedPowerFactor"; }
      }

      public override string NumberOfMotorPolesParameterName
      {
         get { return "M2NumberOfMotorPoles"; }
      }

      /// <summary>
      /// Same mode rule as motor one: modes 2 and 3 give M2-prefixed names, and other modes give
      /// null.
      /// </summary>
      public override string KtParameterName
      {
         get
         {
            switch (Device.Mode.Value)
            {
               case 2:
                  return "M2TorquePerAmpRfca";
               case 3:
                  return "M2TorquePerAmpRfcs";
            }

            return null;
         }
      }

      public override string KeParameterName
      {
         get { return "M2Ke"; }
      }

      public override string StatorResistanceParameterName
      {
         get { return "M2StatorResistance"; }
      }

      /// <summary>
      /// Mode 2 gives M2TransientInductance, mode 3 gives M2Ld, and any other mode gives null.
      /// </summary>
      public override string LdParameterName
      {
         get
         {
            switch (Device.Mode.Value)
            {
               case 2:
                  return "M2TransientInductance";
               case 3:
                  return "M2Ld";
            }
            return null;
         }
      }

      public override string PositionFeedbackPhaseAngleParameterName
      {
         get { return "M2PosFbckPhaseAngle"; }
      }

      public override string NoLoadLqParameterName
      {
         get { return "M2NoLoadLq"; }
      }

      public override string LqAtIqTestCurrentParameterName
      {
         get { return "M2LqAtIqTestCurrent"; }
      }

      public override string LqAtIdTestCurrentParameterName
      {
         get { return "M2LqAtIdTestCurrent"; }
      }

      public override string CurrentControllerKpParameterName
      {
         get { return "M2CurrentControllerKp"; }
      }
      public override string CurrentControllerKiParameterName
      {
         get { return "M2CurrentControllerKi"; }
      }

      public override string MotorThermalTimeConstant1ParameterName
      {
         get { return "M2MotorThermalTimeConstant1"; }
      }

      /// <summary>
      /// These Ex00 names are identical to MotorOneParameterMacros, so both maps resolve these
      /// quantities to the same parameter names.
      /// </summary>
      public override string RopingParameterName
      {
         get { return "Ex00Roping"; }
      }
      public override string CarSpeedParameterName
      {
         get { return "Ex00NominalElevatorSpeed"; }
      }
      public override string SheaveDiameterParameterName
      {
         get { return "Ex00SheaveDiameter"; }
      }

      /// <summary>
      /// SymmCurrentLimit and MotorLoadInertia have no M2 form, and both maps return these strings.
      /// </summary>
      public override string CurrentLimitParameterName
      {
         get { return "SymmCurrentLimit"; }
      }

      public override string MotorInertiaParameterName
      {
         get { return "MotorLoadInertia"; }
      }

      /// <summary>
      /// The M2 prefix applies again for switching frequency, trip level and headroom.
      /// </summary>
      public override string MaximumSwitchingFrequencyParameterName
      {
         get { return "M2MaxSwitchingFrequency"; }
      }

      public override string OverCurrentTripLevelParameterName
      {
         get { return "M2OverCurrentTripLevel"; }
      }

      public override string VoltageHeadroomParameterName
      {
         get { return "M2VoltageHeadroom"; }
      }

      /// <summary>
      /// Thermistor names keep the P1 prefix and match motor one exactly.
      /// </summary>
      public override string ThermistorTypeParameterName
      {
         get { return "P1ThermistorType"; }
      }

      public override string ThermistorFaultDetectionParameterName
      {
         get { return "P1ThermistorFaultDetect"; }
      }

      public override string ThermistorTripThresholdParameterName
      {
         get { return "P1ThermistorTripThreshold"; }
      }

      public override string ThermistorResetThresholdParameterName
      {
         get { return "P1ThermistorResetThreshold"; }
      }

      public override string RatedSpeedParameterName
      {
         get { return "RatedSpeed"; }
      }

   }

/// <summary>
/// The contract every motor map fulfils: one abstract name per setup quantity, plus a title and the
/// pole-count type, so setup code can handle either motor through this type.
/// </summary>
public abstract class MotorParameterMacrosBase
{
   /// <summary>
   /// Kept so subclasses can read Device.Mode.Value when a name depends on mode. It is readonly, so
   /// a map stays tied to the device it was built with.
   /// </summary>
   protected readonly IDevice Device;

   /// <summary>
   /// Stores the device, then sets the pole-count type once, so later classifier changes are not
   /// picked up. The null-conditional passes a null classifier to Products.IsOneOf when the device
   /// is null.
   /// </summary>
   protected MotorParameterMacrosBase(IDevice device)
   {
      Device = device;
      NumberOfMotorPolesType
         = Products.IsOneOf(Device?.Classifier, (int)DeviceClassifier.ClassicPMAC) ? NumberOfMotorPolesType.Automatic : NumberOfMotorPolesType.Number;
   }

   /// <summary>
   /// A get-only auto-property assigned in the constructor. Because it is virtual, a subclass
   /// override would replace the value chosen here for callers.
   /// </summary>
   public virtual NumberOfMotorPolesType NumberOfMotorPolesType { get; }

   /// <summary>
   /// Caption for the map, taken from Strings.SR; the subclasses return MotorMap1Label or
   /// MotorMap2Label.
   /// </summary>
   public abstract string MapTitle { get; }

   #region General parameters

   /// <summary>
   /// Implementations return the device parameter name, or null where the quantity has no entry in
   /// the current mode, as Kt and Ld do.
   /// </summary>
   public abstract string RatedFrequencyParameterName { get; }

   public abstract string RatedCurrentParameterName { get; }

   public abstract string RatedVoltageParameterName { get; }

   public abstract string RatedPowerFactorParameterName { get; }

   public abstract string NumberOfMotorPolesParameterName { get; }

   public abstract string PositionFeedbackPhaseAngleParameterName { get; }

   public abstract string KtParameterName { get; }

   public abstract string KeParameterName { get; }

   public abstract string StatorResistanceParameterName { get; }

   public abstract string LdParameterName { get; }

   public abstract string NoLoadLqParameterName { get; }

   public abstract string LqAtIqTestCurrentParameterName { get; }

   public abstract string LqAtIdTestCurrentParameterName { get; }

   public abstract string CurrentControllerKpParameterName { get; }
   public abstract string CurrentControllerKiParameterName { get; }

   public abstract string MotorThermalTimeConstant1ParameterName { get; }

public abstract string RopingParameterName { get; }
   public abstract string CarSpeedParameterName { get; }
   public abstract string SheaveDiameterParameterName { get; }

   #endregion

   #region Advanced parameters

   /// <summary>
   /// Advanced entries, declared the same way; each returns the name string for the subclass's
   /// motor.
   /// </summary>
   public abstract string CurrentLimitParameterName { get; }

   public abstract string MotorInertiaParameterName { get; }

   public abstract string MaximumSwitchingFrequencyParameterName { get; }

   public abstract string OverCurrentTripLevelParameterName { get; }

   public abstract string VoltageHeadroomParameterName { get; }

   public abstract string ThermistorTypeParameterName { get; }

   public abstract string ThermistorFaultDetectionParameterName { get; }

   public abstract string ThermistorTripThresholdParameterName { get; }

   public abstract string ThermistorResetThresholdParameterName { get; }

   public abstract string RatedSpeedParameterName { get; }
   #endregion
}
}
