/*
 * Migrates v1.4 to v1.5 by running the base class's parameter copy and then one extra step,
 * CorrectNetworkSelection. That step checks whether the old module selected the Cip safety network
 * but left every Cip-related parameter at its default. If so, it sets SafetyNetwork on the new
 * module to the enum's default value; otherwise it keeps Cip.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
	using System.Collections.Generic;
	using System.Linq;

	using FenveZa.Devices;
	using FenveZa.Parameters.Values;
	using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;

	/// <summary>
	/// Represents the migration from v1.4 to v1.5.
	/// </summary>
	internal class MigrateV1_4_to_V1_5 : BaseMigration
	{
		/// <inheritdoc/>
		public override DatabaseVersion FromVersion => DatabaseVersion.V1_4;

		/// <inheritdoc/>
		public override DatabaseVersion ToVersion => DatabaseVersion.V1_5;

		/// <inheritdoc/>
		public override IList<System.Action<MigrationSnapshot>> SpecificActions { get; set; } = new List<System.Action<MigrationSnapshot>>()
		{
			CorrectNetworkSelection
		};

		/// <summary>
		/// Runs after the base copy, so its SetValue overrides whatever SafetyNetwork value was
		/// copied there.
		/// </summary>
		private static void CorrectNetworkSelection(MigrationSnapshot context)
		{
			var sourceDevice = context?.StartModule;
			var safetyNetworkParameter = sourceDevice?.Parameter("SafetyNetwork");
			if (safetyNetworkParameter == null || safetyNetworkParameter.Value.AsInt != (int)SafetyNetwork.Cip)
			{
				// Nothing to do.
				return;
			}

			var onlyDefaultValues = new[]
			{
				"CipByteLengthIn",
				"CipByteLengthOut",
				"CipTargetSnn",
				"CipOriginatorSnn",
				"CipTargetId",
				"CipOriginatorId",
				"SafetyNetworkSlot"
			}.All(parameterName =>
			{
				var parameter = sourceDevice?.Parameter(parameterName);
				var parameterValue = parameter?.Value;
				var parameterDefaultValue = parameter?.Default;

				if (parameterValue.HasValue != parameterDefaultValue.HasValue)
				{
					return false;
				}

				// A parameter absent from the source yields null for both value and default, so it
				// counts as default.
				if (!parameterValue.HasValue)
				{
					return true;
				}

				return parameterValue.GetValueOrDefault() == parameterDefaultValue.GetValueOrDefault();
			});

			// If Cip is selected and all seven listed parameters are at default, the result is
			// default(SafetyNetwork); one changed value such as CipTargetId keeps Cip.
			var targetNetworkValue = onlyDefaultValues ? (decimal)default(SafetyNetwork) : (int)SafetyNetwork.Cip;
			context.EndModule?.Parameter("SafetyNetwork").SetValue((PValue)targetNetworkValue);
		}
	}
}
