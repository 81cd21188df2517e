using System.Globalization;
using FenveZa.Common.Utils.MVVM;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// Config Parameter Value Model.
  /// </summary>
  public class ConfigParameterValueModel : ConfigValueModel
  {
    /// <summary>
    /// Gets the display name- provides access to the caption.
    /// </summary>
    public override string Caption=> string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Parameter.Value, Parameter.UnitSymbol );

    /// <summary>
    /// Gets the parameter.
    /// </summary>
    /// <value>
    /// The parameter.
    /// </value>
    public IParameter Parameter { get; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public override PValue Value
    {
      get => this.Parameter.Value;
      set => this.Parameter.Value = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigParameterValueModel"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="parameter">The parameter.</param>
    public ConfigParameterValueModel( ConfigModel parent, IParameter parameter )
      : base( parent )
    {
      this.Parameter = parameter;
      // The parent shows this parameter's unit, so the last value model built for a parent decides
      // the unit shown.
      this.Parent.Unit = parameter.UnitSymbol;
      // Forwards only Value changes from the parameter; the handler is never removed and holds
      // this model for as long as the parameter lives.
      this.Parameter.PropertyChanged +=
        ( sender, args ) =>
          {
            if( args.PropertyName == nameof(IParameter.Value) )
            {
              this.OnPropertyChanged( nameof(this.Value) );
            }
          };
    }


    /// <summary>
    /// Outputs the parameter value as text.
    /// </summary>
    /// <returns>The parameter value.</returns>
    public override string ToString()
    {
      return Parameter.Value.ToString( );
    }
  }
}
