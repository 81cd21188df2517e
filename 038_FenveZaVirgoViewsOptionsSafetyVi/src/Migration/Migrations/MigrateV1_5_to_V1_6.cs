namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
	using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;

	/// <summary>
	/// Represents the migration from v1.5 to v1.6.
	/// </summary>
	/// <example>
	/// No change in version 1.6.
	/// </example>
	internal class MigrateV1_5_to_V1_6 : BaseMigration
	{
		/// <inheritdoc/>
		public override DatabaseVersion FromVersion => DatabaseVersion.v1_5;

		/// <inheritdoc/>
		public override DatabaseVersion ToVersion => DatabaseVersion.v1_6;
	}
}
