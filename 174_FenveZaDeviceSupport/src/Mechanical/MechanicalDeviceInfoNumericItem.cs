using System;
using System.Globalization;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DeviceSupport.Mechanical
{
   /// <summary>
   /// Keeps a decimal as invariant-culture text in RawValue.
   /// </summary>
   [Serializable]
   public class MechanicalDeviceInfoNumericItem : MechanicalDeviceItem
   {
      #region Fields

      /// <summary>
      /// Logger
      /// </summary>
      private static readonly Logger Log = LogManager.GetCurrentClassLogger();

      #endregion

      #region Properties

      /// <summary>
      /// Gets or sets the display name of the motor information.
      /// </summary>
      /// <value>
      /// The display name.
      /// </value>
      public string DisplayName { get; set; }

      /// <summary>
      /// Gets or sets the decimal value - wrapper around RawValue
      /// </summary>
      public decimal Value
      {
         get
         {
            try
            {
               // RawValue is already a string, so it is parsed with invariant culture; a null or
               // malformed value throws and is caught below.
               PValue parsedValue = new PValue(decimal.Parse(RawValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
               if (parsedValue.StatusOk)
               {
                  return parsedValue.AsDecimal;
               }

               // We can not return null for a numeric value; -1 is the pseudo error state.
               Log.Error("Failed to read value for " + Name + ": bad PValue Status");
            }
            catch (System.Exception ex)
            {
               Log.Error("Failed to read value for " + Name + ":" + ex.Message);
            }
            // -1 is returned on any failure, so it cannot be told apart from a stored -1.
            return decimal.MinusOne;
         }
         set
         {
            // Setting writes invariant text, so the getter can parse it back on any culture.
            RawValue = value.ToString(CultureInfo.InvariantCulture);
         }
      }

      /// <summary>
      /// Gets the xml element type of this instance
      /// </summary>
      public static string NodeIdentifier
      {
         get { return "InfoNumeric"; }
      }

      #endregion

      #region Operators

      /// <summary>
      /// See <see cref="object.ToString"/>
      /// </summary>
      public override string ToString()
      {
         return string.Format("{0} : {1}", Name, Value);
      }

      #endregion
   }
}
