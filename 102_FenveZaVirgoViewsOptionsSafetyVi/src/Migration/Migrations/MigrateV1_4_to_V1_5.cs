using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations.SpecificActions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
  internal class MigrateV1_4_to_V1_5 : BaseMigration
  {
    /// <summary>
    /// Specific actions to run as part of this migration only.
    /// NOTE: these actions must each be idempotent so they can be rerun multiple times if they fail (or are otherwise
    /// interrupted), without breaking anything.
    /// </summary>
    public override IList<Action<MigrationContext>> SpecificActions { get; set; } = new List<Action<MigrationContext>>
    {
      CorrectNetworkSelection
    };

    public override DatabaseVersion FromVersion => DatabaseVersion.v1_4;

    public override DatabaseVersion ToVersion => DatabaseVersion.v1_5;

    /// <summary>
    /// Runs only for a source with SafetyNetwork equal to 1. Both modules may be null, which makes
    /// the action a no-op, so it can be rerun.
    /// </summary>
    private static void CorrectNetworkSelection(MigrationContext context)
    {
      IParameter networkParameter = context?.SourceModule?.Parameter("SafetyNetwork");
      if (networkParameter == null || networkParameter.Value.AsInt != 1) // only relevant for SBC
      {
        return;
      }

      // The target gets 0 when every listed CIP parameter is missing or still at its default, and
      // 1 when any one differs. A missing parameter counts as default, since both nullable values
      // lack a value.
      int includeIndex =
        new[] { "CipByteLengthIn", "CipByteLengthOut", "CipTargetSnn", "CipOriginatorSnn", "CipTargetId", "CipOriginatorId", "SafetyNetworkSlot" }
          .All(
            parameterName =>
            {
              IParameter parameter = context.SourceModule.Parameter(parameterName);
              PValue? value = parameter?.Value;
              PValue? defaultValue = parameter?.Default;
              return value.HasValue == defaultValue.HasValue &&
                     (!value.HasValue || value.GetValueOrDefault() == defaultValue.GetValueOrDefault());
            })
            ? 0
            : 1;

      // The target parameter is looked up by name without a null check, so a target lacking
      // SafetyNetwork throws here.
      context.TargetModule?.Parameter("SafetyNetwork").SetValue(
        (PValue)includeIndex);
    }
  }
}
