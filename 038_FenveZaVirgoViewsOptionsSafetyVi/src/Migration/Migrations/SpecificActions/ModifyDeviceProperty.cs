namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations.SpecificActions
{
	/// <summary>
	/// Provides specific migration actions for adjusting <i>device properties</i> (<i>not</i> parameters).
	/// </summary>
	internal static class ModifyDeviceProperty
	{
		internal static System.Action<MigrationSnapshot> Delete(string propertyName)
		{
			return snapshot =>
			{
				// Removes every property with that name from the list carried to the target; no
				// match leaves it unchanged.
				snapshot.EndModuleProperties.RemoveAll(property => property.Name == propertyName);
				return;
			};
		}
	}
}
