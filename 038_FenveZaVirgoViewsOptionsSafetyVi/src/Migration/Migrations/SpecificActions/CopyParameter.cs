namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations.SpecificActions
{
	using System.Collections.Generic;

	using FenveZa.Parameters;

	/// <summary>
	/// Provides specific migration actions for copying parameters from one module to another.
	/// </summary>
	internal static class CopyParameter
	{
		internal static System.Action<MigrationSnapshot> ByName(string parameterName)
		{
			return snapshot =>
			{
				// Each side is looked up by name, so the parameter must exist in both modules.
				var start = snapshot?.StartModule?.Parameter(parameterName);
				var end = snapshot?.EndModule?.Parameter(parameterName);

				// If one of them does not exist we don't copy anything.
				if (start == null || end == null)
				{
					return;
				}

				// Copied unconditionally, without the range clamp used by the generic copy, even
				// when the source value is default.
				end.Value = start.Value;

				// Moves the parameter out of the default-skipped list so the report shows it as
				// copied, and avoids a duplicate copied entry.
				if (snapshot.ParametersNotCopied_IsDefault.Contains(start))
				{
					snapshot.ParametersNotCopied_IsDefault.Remove(start);
				}

				if (!snapshot.ParametersCopied.Contains(start))
				{
					snapshot.ParametersCopied.Add(start);
				}
			};
		}
	}
}
