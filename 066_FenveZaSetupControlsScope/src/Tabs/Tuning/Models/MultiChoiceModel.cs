using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// A question answered by picking one of several options; picking an option hands it to the onSelected action.
  /// </summary>
  public abstract class MultiChoiceModel : PerformanceModel
  {
    private readonly Action<object> _onSelected;
    private object _selected;

    protected MultiChoiceModel( string question, IEnumerable<object> options, object @default = null, Action<object> onSelected = null )
    {
      Question = question;
      Options = options?.ToList() ?? new List<object>();
      // The default is shown as the current answer without running the action.
      _selected = @default;
      _onSelected = onSelected;
    }

    public override string Caption => Question;

    public string Question { get; }

    public IList<object> Options { get; }

    public object Selected
    {
      get => _selected;
      set
      {
        if( Equals( value, _selected ) )
        {
          return;
        }
        _selected = value;
        OnPropertyChanged();
        _onSelected?.Invoke( value );
      }
    }
  }
}
