/*
 * Wraps one IParameter as a row in a parameter listing. Every property is computed on each read
 * from the wrapped parameter, so a row shows current values once it is re-read. A row shows the
 * first group's caption and, for destination parameters, the caption of the parameter the value
 * points to. Writeable parameters are shown bold, and values that differ from the default are
 * highlighted.
 */
using FenveZa.Parameters;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using FenveZa.Setup.Controls.Parameters.Properties;

namespace FenveZa.Setup.Controls.Parameters.Internal
{
  public class ListingParameter
  {
    public IParameter Parameter { get; set; }

    public string ParameterId => Parameter.Identifier;

    public string Caption => Parameter.Caption;

    public string Categories
    {
      get
      {
        var ret = "";

        if (Parameter.Groups != null)
        {
          // Only the first group's caption is shown. No groups, or a null group list, gives an
          // empty string.
          var group = Parameter.Groups.Select(grp => grp).FirstOrDefault();

          if (group != null)
            ret = group.Caption;
        }

        return ret;
      }
    }

    public string SourceDestination
    {
      get
      {
        var ret = "";

        if (Parameter.Destination)
        {
          // The value's whole and fraction parts are used as the two keys of a parameter lookup on
          // the owning device.
          var number = (int) Parameter.Value.AsUInt;
          var fraction = (int) Parameter.Value.FractionAsUInt;

          //a) destination of zero means unassigned
          if (number == 0 && fraction == 0)
          {
            ret = SR.Unassigned;
          }
          else if (Parameter.ParentMenu?.ParentDevice != null)
          {
            //otherwise, look it up...
            var param = Parameter.ParentMenu.ParentDevice.Parameter(number,  fraction);

            // A failed lookup, or a parameter with no parent menu or device, leaves an empty
            // string.
            if (param != null)
              ret = param.Caption;
          }
        }
        return ret;
      }
    }
    
    public FontWeight FontWeight
    {
      get
      {
        if (Parameter.Writeable)
          return FontWeights.Bold;
        return FontWeights.Normal;
      }
    }

    public Brush ParameterBackground
    {
      get
      {
        // A null brush means no highlight. Parameters flagged NoDefault are never highlighted, and
        // a new brush is created on every read.
        if (Parameter.NoDefault || Parameter.Value.Equals (Parameter.Default))
          return null;
        return new SolidColorBrush (Color.FromRgb (180, 236, 255));
      }
    }

    public ListingParameter (IParameter parameter)
    {
      Parameter = parameter;
    }
  }
}
