/*
 * Builds reusable migration actions that copy one named parameter from the source module to the
 * target module and record it as copied.
 */
using System;
using FenveZa.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations.SpecificActions
{
  internal static class CopyParameter
  {
    internal static Action<MigrationContext> ByName(string parameterName)
    {
      return context =>
      {
        IParameter sourceParameter = context?.SourceModule?.Parameter(parameterName);
        IParameter targetParameter = context?.TargetModule?.Parameter(parameterName);
        // If either module lacks the parameter, or a module is null, the action does nothing.
        if (sourceParameter == null || targetParameter == null)
        {
          return;
        }

        targetParameter.Value = sourceParameter.Value;

        // The Contains checks mean rerunning the action leaves both lists unchanged, which keeps
        // it idempotent.
        if (context.ParametersNotCopied_IsDefault.Contains(sourceParameter))
        {
          context.ParametersNotCopied_IsDefault.Remove(sourceParameter);
        }

        if (!context.ParametersCopied.Contains(sourceParameter))
        {
          context.ParametersCopied.Add(sourceParameter);
        }
      };
    }
  }
}
