/*
 * Builds migration actions that delete every target module property with a given name. Running one
 * again does no harm.
 */
using System;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations.SpecificActions
{
  internal static class ModifyDeviceProperty
  {
    internal static Action<MigrationContext> Delete(string propertyName)
    {
      return context =>
      {
        context.TargetModuleProperties.RemoveAll(property => property.Name == propertyName);
      };
    }
  }
}
