using System;

namespace FenveZa.DeviceSupport.Mechanical
{
   /// <summary>
   /// String info
   /// </summary>
   [Serializable]
   public class MechanicalDeviceInfoStringItem : MechanicalDeviceItem
   {
      #region Properties

      /// <summary>
      /// Gets or sets the display name of the motor information.
      /// </summary>
      /// <value>
      /// The display name.
      /// </value>
      public string DisplayName { get; set; }

      /// <summary>
      /// Gets or sets the string value - wrapper around RawValue
      /// </summary>
      public string Value
      {
         // A plain pass-through to RawValue with no parsing, so null stays null.
         get { return RawValue; }
         set { RawValue = value; }
      }

      /// <summary>
      /// Gets the xml element type of this instance
      /// </summary>
      public static string NodeIdentifier
      {
         get { return "InfoString"; }
      }

      #endregion

      #region Operators

      /// <summary>
      /// See <see cref="object.ToString"/>
      /// </summary>
      public override string ToString()
      {
         // A null Value gives "Name : " because string concatenation treats null as empty.
         return Name + " : " + Value;
      }

      #endregion
   }
}
