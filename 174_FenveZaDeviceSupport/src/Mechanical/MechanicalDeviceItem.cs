using System;
using System.Collections.Generic;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
   /// <summary>
   /// A mechanical database item.
   /// </summary>
   [Serializable]
   public abstract class MechanicalDeviceItem : IMechanicalDeviceItem
   {
      /// <summary>
      /// The internal constructor keeps subclasses inside this assembly; outside code goes through
      /// the Create methods.
      /// </summary>
      internal MechanicalDeviceItem() { }

      #region Properties

      /// <summary>
      /// Gets or sets the name of the property.
      /// </summary>
      /// <value>
      /// The name.
      /// </value>
      public string Name { get; set; }

      #endregion

      #region Static

      /// <summary>
      /// Element name of each record in the file; the item elements sit under it.
      /// </summary>
      public static string RootNodeIdentifier
      {
         get { return "DatabaseEntry"; }
      }

      #endregion

      /// <summary>
      /// Gets or sets the string value
      /// </summary>
      public string RawValue { get; set; }

      /// <summary>
      /// Optional; writers add the GroupName attribute only when it is non-empty.
      /// </summary>
      public string GroupName { get; set; }



      #region Static Methods

      /// <summary>
      /// Creates an instance of an motor numeric info item
      /// </summary>
      /// <param name="name">The name of this instance.</param>
      /// <param name="display">The user friendly string; can be null or empty.</param>
      /// <param name="value">The numeric value.</param>
      public static MechanicalDeviceInfoNumericItem CreateNumericItem(string name, string display, string value)
      {
         // Only the name is checked; a null or non-numeric value is accepted here and only shows
         // up when Value is read.
         if (string.IsNullOrEmpty(name))
         {
            // Numeric values always have a name associated with them. If not; the database entry is incomplete and can not be loaded
            throw new MinimumDatabaseEntryInfoException(new List<string> { "name" });
         }
         return new MechanicalDeviceInfoNumericItem { Name = name, DisplayName = display, RawValue = value };
      }

      /// <summary>
      /// Creates an instance of an motor parameter item
      /// </summary>
      /// <param name="name">The name of this instance.</param>
      /// <param name="parameterName">The parameter address of this instance. For example: HMXX12.34</param>
      /// <param name="value">The parameter value.</param>
      public static MechanicalDeviceParameterItem CreateParameterItem(string name, string parameterName, string value)
      {
         if (string.IsNullOrEmpty(name))
         {
            // Parameter values always have a name associated with them. If not; the database entry is incomplete and can not be loaded
            throw new MinimumDatabaseEntryInfoException(new List<string> { "name" });
         }
         // ParameterName is not checked and may be null; the value is not parsed until read.
         return new MechanicalDeviceParameterItem { Name = name, ParameterName = parameterName, RawValue = value };
      }

      /// <summary>
      /// Creates an instance of an motor string collection item
      /// </summary>
      /// <param name="name">The name of this instance.</param>
      /// <param name="display">The user friendly string; can be null or empty.</param>
      /// <param name="value">A collection of string values.</param>
      public static MechanicalDeviceStringCollectionItem CreateStringCollectionItem(string name, string display, IEnumerable<string> value)
      {
         // Either a missing name or a null collection gives the same exception listing both
         // fields. An empty collection is accepted.
         if (string.IsNullOrEmpty(name) || value == null)
         {
            // String collections always have a name and a value associated with them. If not; the database entry is incomplete and can not be loaded
            throw new MinimumDatabaseEntryInfoException(new List<string> { "name", "value" });
         }
         // The display argument is not stored in the item.
         return new MechanicalDeviceStringCollectionItem(value) { Name = name };
      }

      /// <summary>
      /// Makes a text item; only the name is required and the value may be null.
      /// </summary>
      public static MechanicalDeviceInfoStringItem CreateStringItem(string name, string display, string value)
      {
         if (string.IsNullOrEmpty(name))
         {
            // String values always have a name associated with them. If not; the database entry is incomplete and can not be loaded
            throw new MinimumDatabaseEntryInfoException(new List<string> { "name" });
         }
         return new MechanicalDeviceInfoStringItem { Name = name, DisplayName = display, RawValue = value };
      }

      #endregion

   }

}
