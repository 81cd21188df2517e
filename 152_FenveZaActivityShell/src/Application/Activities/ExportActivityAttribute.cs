using System;
using System.ComponentModel.Composition;

namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Specifies that the attributed type is a candidate 
  /// for use by NOVA Host.
  /// </summary>
  [MetadataAttribute]
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class ExportActivityAttribute : ExportAttribute
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExportActivityAttribute"/> class. 
    /// </summary>
    public ExportActivityAttribute()
        : base(typeof(IActivity))
    {
      // When Ordinal is not set, it is 1000, so all such activities share the same order value.
      Ordinal = 1000;
    }

    /// <summary>
    /// Gets or sets initialization order amongst all available Activities
    /// </summary>
    public int Ordinal { get; set; }
  }
}
