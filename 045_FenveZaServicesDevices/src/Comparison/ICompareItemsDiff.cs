using System;
using FenveZa.Parameters;

namespace FenveZa.Services.Devices.Comparison
{
   /// <summary>
   /// CompareObject that describe that difference between two objects of comparison.
   /// </summary>
   public interface ICompareItemsDiff
   {
      /// <summary>
      /// Gets or sets the category.
      /// </summary>
      /// <value>The category.</value>
      CompareCategory Category
      {
         // The kind of property in which the source and target differ.
         get;
         set;
      }

      /// <summary>
      /// Gets or sets the target value.
      /// </summary>
      /// <value>The target value.</value>
      Object TargetValue
      {
         // Holds any type, so compare boxed values with Equals, not ==.
         get;
         set;
      }

      /// <summary>
      /// Gets or sets the source value.
      /// </summary>
      /// <value>The source value.</value>
      Object SourceValue
      {
         get;
         set;
      }
   }
}
