namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
	using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;

	/// <summary>
	/// Represents the migration from v1.6 to v1.7.
	/// </summary>
	internal class MigrateV1_6_to_V1_7 : BaseMigration
	{
		/// <inheritdoc/>
		public override DatabaseVersion FromVersion => DatabaseVersion.v1_6;

		/// <inheritdoc/>
		public override DatabaseVersion ToVersion => DatabaseVersion.v1_7;
	}
}
