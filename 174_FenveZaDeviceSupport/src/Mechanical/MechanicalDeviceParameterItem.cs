using System;
using System.Globalization;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Mechanical
{
   /// <summary>
   /// A numeric item tied to a named drive parameter, written as a Parameter element with the
   /// ParameterName attribute.
   /// </summary>
   [Serializable]
   public class MechanicalDeviceParameterItem : MechanicalDeviceInfoNumericItem
   {
      #region Fields

      /// <summary>
      /// Logger
      /// </summary>
      private static readonly Logger Log = LogManager.GetCurrentClassLogger();

      #endregion

      #region Properties

      /// <summary>
      /// Gets the xml element type of this instance
      /// </summary>
      public static string NodeIdentifier
      {
         get { return "Parameter"; }
      }

      /// <summary>
      /// Gets or sets the name of the parameter.
      /// </summary>
      /// <value>
      /// The name of the parameter.
      /// </value>
      public string ParameterName { get; set; }

      /// <summary>
      /// Gets a pValue, this is a mixed value type
      /// </summary>
      public PValue PValue
      {
         get
         {
            try
            {
               // Parsed the same way as Value, but failures give PValue.Unknown instead of -1, so
               // callers can tell a bad value from a real one.
               PValue parsedValue = new PValue(decimal.Parse(RawValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
               if (parsedValue.StatusOk)
               {
                  return parsedValue;
               }

               // This class has its own logger, so these errors are logged under this class rather
               // than the numeric base class.
               Log.Error("Failed to read value for " + Name + ": bad PValue Status");
            }
            catch (System.Exception ex)
            {
               Log.Error("Failed to read value for " + Name + ":" + ex.Message);
            }
            return PValue.Unknown;
         }
      }

      #endregion
   }
}
