/*
 * Holds one servo motor record and moves it to and from a "Motor" XML element: Read fills the
 * properties from an element, and Write builds a new element from them with invariant-culture
 * numbers. The constructor sets blank defaults and marks the record as edited. Read and Write both
 * clear IsEdited, so the flag tracks changes made since the last load or save. Compare gives a
 * sort order over motors, and Equals compares hash codes.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
  internal class ServoMotor : Motor, IServoMotor
  {   
    public int Voltage { get; set; }

    public int Poles { get; set; }

    public int FrameSize { get; set; }

    public decimal Speed { get; set; }

    public decimal Power { get; set; }

    public decimal CurrentNominal { get; set; }
    
    public decimal CurrentStall { get; set; }

    public decimal TorqueNominal { get; set; }

    public decimal Kt { get; set; }

    public int Ke { get; set; }

    public decimal ThermalTC { get; set; }

    public string Model { get; set; }

    public string Series { get; set; }

    public string Length { get; set; }

    public string IsCustom { get; set; }

    public decimal StatorResistance { get; set; }

    public decimal Ld { get; set; }

    public string PolesAsText
    {
      get 
      {
        // A pole count of zero is shown as the localized automatic text instead of "0".
        if (Poles == 0)
        {
          return Strings.SR.MotorPolesAutomatic;
        }
        else
        {
          return Poles.ToString(CultureInfo.InvariantCulture);        
        }        
      }
    }
   
    public bool IsReadOnly { get; private set; }

    public bool IsEdited { get; set; }

    /// <summary>
    /// Sorts by Series, then ascending FrameSize, Poles, Speed, CurrentNominal and Voltage,
    /// returning 0 only when all six match. For example, with the same series, frame 58 against
    /// frame 71 gives -1. Both arguments must implement IServoMotor, because the as cast yields
    /// null otherwise and reading Series then throws.
    /// </summary>
    public static int Compare(IMotor motor1, IMotor motor2)
    {
      IServoMotor m1 = motor1 as IServoMotor;
      IServoMotor m2 = motor2 as IServoMotor;

      int v = CompareStrings(m1.Series, m2.Series);
      if (v != 0)
      {
        return v;
      }
      if (m1.FrameSize > m2.FrameSize) return 1;
      if (m1.FrameSize < m2.FrameSize) return -1;
      if (m1.Poles > m2.Poles) return 1;
      if (m1.Poles < m2.Poles) return -1;
      if (m1.Speed > m2.Speed) return 1;
      if (m1.Speed < m2.Speed) return -1;
      if (m1.CurrentNominal > m2.CurrentNominal) return 1;
      if (m1.CurrentNominal < m2.CurrentNominal) return -1;
      if (m1.Voltage > m2.Voltage) return 1;
      if (m1.Voltage < m2.Voltage) return -1;
      return 0;
    }

    /// <summary>
    /// A new record starts with IsEdited set to true, so it counts as unsaved until Read or Write
    /// runs. IsCustom starts as a single space.
    /// </summary>
    public ServoMotor(bool readOnly)
    {
      IsReadOnly = readOnly;
      IsEdited = true;
      IsCustom = " ";
      Series = Length = string.Empty;
      Model = string.Empty;
      FrameSize = Ke = Poles = Voltage = 0;
      Kt = Power = Speed = 0.00M;
      CurrentStall = 0.000M;
      TorqueNominal = CurrentNominal = 0.000M;
      StatorResistance = 0.000M;
      Ld = 0.000M;            
    }

    public void Read(XElement motor, string isCustom, decimal driveKcGain)
    {
      //<Motor Voltage="400" Poles="0" Rphase="0.000" Lphase="0.000" Speed="3000.00" Power="0.00" Kt="0.00"  Ke="0" ThermalTC="0.00" FrameSize="58">
      //<Current Nominal="0.000" Stall="0.000" />
      //<Torque Nominal="0.000" />
      //</Motor>

      Voltage = GetIntegerItem("Voltage", motor, 0);
      Poles = GetIntegerItem("Poles", motor, 0);      
      Speed = GetDecimalItem("Speed", motor, 0.00M);
      FrameSize = GetIntegerItem("FrameSize", motor, 0);
      // Ke is read as a decimal and rounded to an int with Math.Round's default to-even rule, so
      // 2.5 becomes 2 and 3.5 becomes 4.
      Ke = Convert.ToInt32(Math.Round(GetDecimalItem("Ke", motor, 0.00M)));
      
      Kt = GetDecimalItem("Kt", motor, 0.00M);
      
      ThermalTC = GetDecimalItem("ThermalTC", motor, 0.00M);
      Power = GetDecimalItem("Power", motor, 0.00M);
      Model = GetStringItem("Model", motor, string.Empty);
      Series = GetStringItem("Series", motor, string.Empty);
      Length = GetStringItem("Length", motor, string.Empty);

      XElement current = motor.Element("Current");
      CurrentNominal = GetDecimalItem("Nominal", current, 0.000M);
      CurrentStall = GetDecimalItem("Stall", current, 0.000M);

      StatorResistance = GetDecimalItem("Rphase", motor, 0.000M);
      // With ph2ph="yes" on Rphase, the stored value is phase-to-phase and is halved to the
      // per-phase value, so 1.200 becomes 0.600.
      if (GetAttribute("Rphase", "ph2ph", motor) == "yes")
      {
        StatorResistance = StatorResistance / 2;
      }
      
      Ld = GetDecimalItem("Lphase", motor, 0.000M);
      // Lphase follows the same rule as Rphase.
      if (GetAttribute("Lphase", "ph2ph", motor) == "yes")
      {
        Ld = Ld / 2;
      }

      XElement torque = motor.Element("Torque");
      TorqueNominal = GetDecimalItem("Nominal", torque, 0.000M);
      // IsCustom comes from the caller, not from the element, and IsEdited is cleared only after
      // every field has been read.
      IsCustom = isCustom;
      IsEdited = false;
    }



    /// <summary>
    /// The N2 and N3 formats add group separators, so a Speed of 1234.5 is written as "1,234.50".
    /// Ke is an int but is written with two decimals, for example "5.00", which Read accepts
    /// because it parses Ke as a decimal. IsCustom is not written to the element.
    /// </summary>
    public XElement Write()
    {
      IsEdited = false;
      return new XElement("Motor",   
        SetItem("Voltage", Voltage.ToString(CultureInfo.InvariantCulture)),
        SetItem("Poles", Poles.ToString(CultureInfo.InvariantCulture)),        
        SetItem("Power", Power.ToString("N2", CultureInfo.InvariantCulture)),
        SetItem("Speed", Speed.ToString("N2", CultureInfo.InvariantCulture)),        
        SetItem("Kt", Kt.ToString("N2", CultureInfo.InvariantCulture)),
        SetItem("Ke", Ke.ToString("N2", CultureInfo.InvariantCulture)),
        SetItem("ThermalTC", ThermalTC.ToString("N2", CultureInfo.InvariantCulture)),
        SetItem("FrameSize", FrameSize.ToString(CultureInfo.InvariantCulture)),
        SetItem("Model", Model),
        SetItem("Series", Series),
        SetItem("Length", Length),
        SetItem("Rphase", StatorResistance.ToString("N3", CultureInfo.InvariantCulture)),
        SetItem("Lphase", Ld.ToString("N3", CultureInfo.InvariantCulture)),
      
        new XElement("Current",
           SetItem("Nominal", CurrentNominal.ToString("N3", CultureInfo.InvariantCulture)),
           SetItem("Stall", CurrentStall.ToString("N3", CultureInfo.InvariantCulture))),
        new XElement("Torque",
           SetItem("Nominal", TorqueNominal.ToString("N3", CultureInfo.InvariantCulture))));
    }

    public bool Equals(IMotor other)
    {
      if (other == null)
      {
        return false;
      }

      // Two motors count as equal exactly when their hash codes match. A null argument gives
      // false.
      return GetHashCode() == other.GetHashCode();
    }

    public override string ToString()
    {
      // Only the model name is returned, so a record with no model gives an empty string.
      return Model;
    }
  }
}
