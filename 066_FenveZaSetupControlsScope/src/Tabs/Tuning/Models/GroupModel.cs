using FenveZa.Setup.Tuning.Performance;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models
{
  /// <summary>
  /// Represents a performance model that is only used for UI structure.
  /// Group may contains different inputs (labels, inputs, ...).
  /// </summary>
  public class GroupModel: PerformanceModel
  {

    /// <summary>
    /// Displayed name of the grop.
    /// </summary>
    public override string Caption { get; }

    /// <summary>
    /// The caption is fixed for the model's lifetime.
    /// </summary>
    public GroupModel( string caption )
    {
      this.Caption = caption;
    }

  }
}
