/*
 * Keeps one numeric device property as a cached PValue, optionally tied to a ParameterBase that
 * links it to a comms menu and parameter on the parameter's device. Device reads, pull requests
 * and writes go through Parameter.Menu.Device, and a write's result is passed to SetValue.
 * SetValue merges status, decides whether to notify, stamps the parameter time for the "Value"
 * property and recomputes Overridden against BaseValue. The cache is seeded from the parameter
 * default on the first GetValue or SetValue. Mnemonic helpers turn integers inside
 * Minimum..Maximum that are not masked into texts from the device's mnemonic tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.Parameters.Values;
using DatabaseProperty = FenveZa.DeviceSupport.Devices.Internal.Database.DatabaseProperty;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices
{
  internal class ValueProperty: PropertyBase, IValueProperty
  {
    /// <summary>
    /// Cached value. With no Parameter it is also what BaseValue returns, so Reset leaves it
    /// unchanged and Overridden is then always false.
    /// </summary>
    private PValue _value;
    private bool _mustInitialise;

    internal ValueProperty(DatabaseProperty property, Device device, ParameterBase parameter):
      base(property)
    {
      UpdateBusy = false;
      Device = device;
      Parameter = parameter;
      // _value stays unset until GetValue or SetValue first runs. Either then seeds it from the
      // parameter default.
      _mustInitialise = true;  //Lazily initlaise property
    }

    /// <summary>
    /// Standalone property built from name, type and text, with no Parameter: reads report
    /// COMMS_ERROR, requests report DATABASE_ERROR and writes only change the local value.
    /// </summary>
    internal ValueProperty(string name, PropertyType type, string value, Device device):
      base(DatabaseProperty.GetProperty(name, type, value, true))
    {
      UpdateBusy = false;
      Device = device;
      Parameter = null;
      // Parsed with the invariant culture, so "1.5" gives 1.5m under any locale; text that is not
      // a number makes Convert.ToDecimal throw.
      _value = new PValue(Convert.ToDecimal(DatabaseProperty.Value, CultureInfo.InvariantCulture), ValueStatus.VALUE_OK);
    }

    private Device Device { get; }

    private ParameterBase Parameter { get; }

    /// <summary>
    /// Set when a pull is requested and while change handlers run; SetValue clears it at its end.
    /// </summary>
    internal bool UpdateBusy { get; private set; }

    /// <summary>
    /// Returns 0 when there is no binding. The comms calls below use Parameter.MenuNumber and
    /// ParamNumber, not these binding numbers.
    /// </summary>
    internal int CommsMenuNo
    {
      get
      {
        int menu = 0;
        if (DatabaseProperty.Binding != null)
        {
          menu = DatabaseProperty.Binding.Menu;
        }
        return menu;
      }
    }

    internal int CommsParamNo
    {
      get
      {
        int parameter = 0;
        if (DatabaseProperty.Binding != null)
        {
          parameter = DatabaseProperty.Binding.Parameter;
        }
        return parameter;
      }
    }

    /// <summary>
    /// Starts from the cached value and passes it to the device's GetValue, returning that result;
    /// without a Parameter or binding it returns the cached value marked COMMS_ERROR. The cache
    /// itself is not updated through SetValue here.
    /// </summary>
    internal PValue ReadValueFromValueProvider()
    {
      
      var value = GetValue();
      if (Parameter != null)
      {
        if (DatabaseProperty.Binding == null)
        {
          value.Status = ValueStatus.COMMS_ERROR;
        }
        else
        {
          int paramNo = Parameter.ParamNumber;
          int menuNo = Parameter.MenuNumber;
          value = Parameter.Menu.Device.GetValue(menuNo, paramNo, value, Parameter.Readable);
        }
      }
      else
      {
        value.Status = ValueStatus.COMMS_ERROR;
      }
      return value;
    }
    
    /// <summary>
    /// Result by case: no Parameter gives DATABASE_ERROR, no binding gives COMMS_ERROR, otherwise
    /// the device's RequestValue status.
    /// </summary>
    internal ValueStatus ReadValueFromValueProviderRequest()
    {
      ValueStatus valueStatus = ValueStatus.DATABASE_ERROR;
      if (Parameter != null)
      {
        if (DatabaseProperty.Binding == null)
        {
          valueStatus = ValueStatus.COMMS_ERROR;
        }
        else
        {
          //There is now a request from at least this property to perform a pull this is cleared when the update has been performed.
          UpdateBusy = true;
          int paramNo = Parameter.ParamNumber;
          int menuNo = Parameter.MenuNumber;
          valueStatus = Parameter.Menu.Device.RequestValue(menuNo, paramNo, Parameter.Readable);
        }
      }
      return valueStatus;
    }

    /// <summary>
    /// Status by case: no binding gives COMMS_NOT_ALLOWED, no Parameter gives VALUE_OK (a purely
    /// local write), otherwise the status the device's SetValue returns. In every case the value
    /// then goes through SetValue with an event.
    /// </summary>
    internal PValue WriteValueToValueProvider(PValue value)
    {
      
      if (Parameter != null)
      {
        if (DatabaseProperty.Binding == null)
        {
          value.Status = ValueStatus.COMMS_NOT_ALLOWED;
        }
        else
        {
          int paramNo = Parameter.ParamNumber;
          int menuNo = Parameter.MenuNumber;
          value.Status = Parameter.Menu.Device.SetValue(menuNo, paramNo, value, Parameter.Writeable);
          if (value.StatusOk)
          {
            // Compared before SetValue below replaces the cache; ModifiedByUser is set only when
            // the device accepted a value different from the cached one.
            if(value != _value)
            {
              Parameter.ModifiedByUser = true;
            }
          }
        }
      }
      else
      {
        value.Status = ValueStatus.VALUE_OK;
      }
      SetValue(value, true);
      return value;
    }

    internal void SetValue(PValue value, bool raiseEvent, bool inhibitTimeUpdate = false, bool fromLoop = false)
    {
      if (_mustInitialise)
      {
        _value = BaseValue;
      }
      // Notifies when an OK value differs, when the status differs, or on first use. Example:
      // cache 5 OK and incoming 7 COMMS_ERROR keeps 5 but takes the error status, and notifies
      // because the statuses differ.
      bool changedToSend = (value != _value && value.StatusOk) ||
                          (value.Status != _value.Status) || _mustInitialise;

      if (value.StatusOk)
      {
        if (value != _value || _mustInitialise)
        {
          _value = value;
        }
      }
      // Copied even when the incoming value was rejected, so an error status is attached to the
      // last good number.
      _value.Status = value.Status;
      _mustInitialise = false;
      if (changedToSend)
      {
        if (Parameter != null)
        {
          Parameter.LastUpdateFromLoop = fromLoop;
        }
        if (raiseEvent)
        {
          // Exceptions thrown by change handlers are swallowed so the update still completes.
          try
          {
            RaisePropertyChanged(Name);
          }
          catch
          {
          }
        }
        // Only the property named "Value" stamps the parameter's time, and only when the caller
        // did not inhibit it.
        if (Name == "Value")
        {
          if (!inhibitTimeUpdate && Parameter != null)
          {
            Parameter.Time = DateTime.UtcNow;
          }
        }
      }
      UpdateBusy = false;
      // Overridden means the decimal value differs from the default, e.g. default 10 and value 12
      // gives true.
      Overridden = _value.AsDecimal != BaseValue.AsDecimal;
    }

    /// <summary>
    /// Seeds the cache from BaseValue on first use, so a read alone also ends initialisation.
    /// </summary>
    internal PValue GetValue()
    {
      if (_mustInitialise)
      {
        _value = BaseValue;
        _mustInitialise = false;
      }
      return _value;
    }

    /// <summary>
    /// Empty unless the property has a binding and a reference of type "Mnemonic".
    /// </summary>
    internal string MnemonicName
    {
      get
      {
        
        string result = string.Empty;
        if (DatabaseProperty.Binding != null)
        {
          if( DatabaseProperty.Reference?.Type == "Mnemonic")
          {
            result = DatabaseProperty.Reference.Name;
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Int properties named "Status" or "Type" print as enum names; double and decimal use the
    /// current culture.
    /// </summary>
    public override string ToString()
    {
      string valueString;
      switch (Type)
      {
        case PropertyType.Int:
          switch (Name)
          {
            case "Status":
              ValueStatus status = (ValueStatus) GetValue().AsInt;
              valueString = status.ToString();
              break;
            
            case "Type":
              ParameterType parType = (ParameterType) GetValue().AsInt;
              valueString = parType.ToString();
              break;
            
            default:
              valueString = GetValue().AsInt.ToString();
              break;
          }
          break;

        case PropertyType.Bool:
          valueString = GetValue().AsBool.ToString();
          break;

        case PropertyType.Double:
          valueString = GetValue().AsDouble.ToString();
          break;

        case PropertyType.Decimal:
          valueString = GetValue().AsDecimal.ToString();
          break;
        
        default:
          valueString = GetValue().ToString();
          break;
      }
      return valueString;

    }

    /// <summary>
    /// Holds UpdateBusy true while handlers run and leaves it false afterwards, whatever it was
    /// before.
    /// </summary>
    protected override void RaisePropertyChanged(string propertyName)
    {
      UpdateBusy = true;
      base.RaisePropertyChanged(propertyName);
      UpdateBusy = false;
    }

    /// <summary>
    /// Event-handler signature so another event can forward its changes here.
    /// </summary>
    internal void RaisePropertyChanged(object sender, System.EventArgs e)
    {
      RaisePropertyChanged(Name);
    }

    public override void Reset()
    {
      SetValue(BaseValue, true);
    }

    public PValue Value
    {
      get => GetValue();
      set => SetValue(value, true);
    }

    /// <summary>
    /// The parameter default when a Parameter exists, otherwise the cached value itself.
    /// </summary>
    public PValue BaseValue
    {
      get
      {
        if (Parameter != null)
        {
          return Parameter.Default;
        }
        else
        {
          return _value;
        }
      }
    }
    /// <summary>
    /// Bit test against Parameter.Mask: value 3 gives mask 8, masked when bit 3 is set. Values
    /// outside 0..31 or no Parameter count as unmasked.
    /// </summary>
    private bool Masked(int value)
    {
      bool status = false;
      if (Parameter != null)
      {
        if (value >= 0)
        {
          if(value < 32)
          {
            int mask = 1 << value;
            if ((Parameter.Mask & mask) == mask)
            {
              status = true;
            }
          }
        }
      }
      return status;
    }

    /// <summary>
    /// Falls back to the reference's Minimum text, converted with Convert.ToInt32, when there is no
    /// Parameter.
    /// </summary>
    private int Minimum
    {
      get
      {
        if (Parameter != null)
        {
          return Parameter.Minimum.AsInt;
        }
        return Convert.ToInt32(DatabaseProperty.Reference.Minimum);
      }
    }
    
    private int Maximum
    {
      get
      {
        if (Parameter != null)
        {
          return Parameter.Maximum.AsInt;
        }
        return Convert.ToInt32(DatabaseProperty.Reference.Maximum);
      }
    }

    /// <summary>
    /// Returns an empty list unless bound to a "Mnemonic" reference. A table-level property called
    /// name, if string or file, supplies one text for every entry; otherwise each entry's own
    /// property is used.
    /// </summary>
    public IEnumerable<IEnum> MnemonicList(string name)
    {
      var enums = new List<IEnum>();
      string fieldName = string.Empty;

      if ((DatabaseProperty.Binding != null) && (DatabaseProperty.Reference != null ) && DatabaseProperty.Reference.Type == "Mnemonic")
      {
        IMnemonics mnemonics = Device.Mnemonics(DatabaseProperty.Reference.Name);
        foreach (IProperty prop in mnemonics.Properties)
        {
          // The search stops at the first property with this name even when its type gives no
          // text.
          if (prop.Name == name)
          {
            if (prop.Type == PropertyType.String)
            {
              fieldName = ((IStringProperty) prop).Value;
              break;
            }
            

            if (prop.Type == PropertyType.File)
            {
              fieldName = ((IFileProperty) prop).Value;
              break;
            }
            
            break;
          }
        }
        int minimum = Minimum;
        int maximum = Maximum;
        foreach (int i in mnemonics.MnemonicList)
        {
          // Only values within the parameter or reference range and not masked are listed; e.g.
          // range 0..3 with bit 1 masked lists 0, 2 and 3.
          if (i >= minimum && i <= maximum && !Masked(i))
          {
            IMnemonic mnemonic = mnemonics.Mnemonic(i);
            string value = fieldName;
            if (value ==  string.Empty)
            {
              IProperty prop = mnemonic.Property(name);
              if (prop != null)
              {
                if (prop.Type == PropertyType.String || prop.Type == PropertyType.TranslatableString)
                {
                  value = ((IStringProperty)prop).Value;
                }
                else if (prop.Type == PropertyType.File)
                {
                  value = ((IFileProperty)prop).Value;
                }
              }
            }

            
            enums.Add(DatabaseEnum.GetEnum(i, value));
          }
        }
      }
      return enums;
    }

    /// <summary>
    /// Same lookup as MnemonicList but for the current value only, and it needs a "Mnemonic"
    /// reference but no binding.
    /// </summary>
    public string MnemonicValue(string name)
    {
      string value = string.Empty;

      if (DatabaseProperty?.Reference?.Type == "Mnemonic")
      {
        IMnemonics mnemonics = Device.Mnemonics(DatabaseProperty.Reference.Name);
        foreach (IProperty prop in mnemonics.Properties)
        {
          if (prop.Name == name)
          {
            if (prop.Type == PropertyType.String)
            {
              value = ((IStringProperty) prop).Value;
              break;
            }
            

            if (prop.Type == PropertyType.File)
            {
              value = ((IFileProperty) prop).Value;
              break;
            }

            break;

          }
        }

        if (value == string.Empty)
        {
          int minimum = Minimum;
          int maximum = Maximum;
          // Checked against the range as a long before the cast to int, so out-of-range values
          // give an empty result.
          long parameterValue = GetValue().AsLong;
          if (parameterValue >= minimum && parameterValue <= maximum && !Masked((int)parameterValue))
          {
            IMnemonic mnemonic = mnemonics.Mnemonic((int)parameterValue);
            {
              IProperty prop = mnemonic.Property(name);
              if (prop != null)
              {
                if (prop.Type == PropertyType.String || prop.Type == PropertyType.TranslatableString)
                {
                  value = ((IStringProperty)prop).Value;
                }
                else if (prop.Type == PropertyType.File)
                {
                  value = ((IFileProperty)prop).Value;
                }
              }
            }
          }
        }
      }
      return value;
    }

  }
}
