using System;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// Multi choice model represented by a combobox.
  /// </summary>
  public sealed class ComboMultiChoiceModel : MultiChoiceModel
  {
    /// <summary>
    /// All behaviour comes from MultiChoiceModel; this type only picks the combobox presentation.
    /// </summary>
    public ComboMultiChoiceModel( string question, IEnumerable<object> options, object @default = null, Action<object> onSelected = null ) : base( question, options, @default, onSelected )
    {
    }
  }
}
