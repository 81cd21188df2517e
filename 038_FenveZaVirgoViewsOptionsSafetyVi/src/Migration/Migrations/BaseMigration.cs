namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
	using System.Collections.Generic;
	using System.Linq;

	using FenveZa.Devices;
	using FenveZa.Parameters;
	using FenveZa.Parameters.Comms;
	using FenveZa.Parameters.Values;
	using FenveZa.PropertyCollection;
	using FenveZa.Services.Devices;
	using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;

	/// <summary>
	/// Base class for migrating safety parameter sets from one version to another.
	/// </summary>
	internal abstract class BaseMigration : IMigration
	{
		/// <summary>
		/// Gets the database version where the migration starts from.
		/// </summary>
		public abstract DatabaseVersion FromVersion { get; }

		/// <summary>
		/// Gets the database version where the migration ends at.
		/// </summary>
		public abstract DatabaseVersion ToVersion { get; }

		/// <summary>
		/// Resolved from the IoC container when the migration is constructed, so the container must
		/// already be set up.
		/// </summary>
		private IDeviceManager DeviceManager { get; } = FenveZa.Core.IoC.GetInstance<IDeviceManager>();

		public virtual IList<System.Action<MigrationSnapshot>> SpecificActions { get; set; } = new List<System.Action<MigrationSnapshot>>();

		public void Migrate(MigrationSnapshot snapshot)
		{
			// Guards the chain: a snapshot whose source module is not at FromVersion is rejected
			// before any target module exists.
			if (snapshot.StartModule?.Classifier.Version.Value != (int)FromVersion)
			{
				snapshot.Result = MigrationResult.MigrationFailed_UnexpectedModuleVersion;
				return;
			}

			// Create the target module.
			snapshot.EndModule = this.DeviceManager.CreateBasicDevice(snapshot.EndClassifier);
			// The target starts on a fresh, empty parameter file and is then defaulted for the
			// source's region, so every parameter not copied below keeps its target default.
			snapshot.EndModule.OpenValueProvider(new ParameterFile());
			snapshot.EndModule.Default(snapshot.StartModule.Region, DefaultScope.AllParameters);

			// Copy over the values of the matching parameters.
			this.CopyValuesForMatchingParameters(snapshot);
			// Only the two empty-parameter outcomes stop here; properties and specific actions run
			// only after the value copy succeeded.
			if (snapshot.Result == MigrationResult.MigrationFailed_NoSourceParameters
				|| snapshot.Result == MigrationResult.MigrationFailed_NoTargetParameters)
			{
				return;
			}

			this.CopyPropertiesFromSource(snapshot);

			// Do specific actions.
			foreach (var specificAction in this.SpecificActions)
			{
				// Specific actions run in list order after the generic copy, so they may override
				// copied values and rewrite the recorded lists.
				specificAction.Invoke(snapshot);
			}

			snapshot.Result = MigrationResult.Success;
		}

		private void CopyValuesForMatchingParameters(MigrationSnapshot snapshot)
		{
			var sourceParameters = snapshot.StartModule.Parameters?.Where(parameter => parameter.Writeable)?.ToList();
			if (sourceParameters?.Any() != true)
			{
				snapshot.Result = MigrationResult.MigrationFailed_NoSourceParameters;
				return;
			}

			var targetParameters = snapshot.EndModule.Parameters?.Where(parameter => parameter.Writeable)?.ToList();
			if (targetParameters?.Any() != true)
			{
				snapshot.Result = MigrationResult.MigrationFailed_NoTargetParameters;
				return;
			}

			var parameterNameComparison = new ParameterNameComparison();
			// Union by name visits each parameter name once, taking the source instance when both
			// sides have it.
			foreach (var parameter in sourceParameters.Union(targetParameters, parameterNameComparison))
			{
				var sourceParameter = sourceParameters.FirstOrDefault(p => p.Name == parameter.Name);
				var targetParameter = targetParameters.FirstOrDefault(p => p.Name == parameter.Name);

				// Also true when there is no source parameter but the target exists and its lookup
				// yields null on both sides is false; with a source, it means the value differs
				// from its default.
				var isTargetParameterAndNonDefaultValue = sourceParameter?.Value != sourceParameter?.Default;
				var isTargetParameterAndWriteable = targetParameter?.Writeable == true;

				// Copy only over parameters that are non-default-value on the source and writeable on the target
				// (in all other cases, existing or non-existing, this should be safe for even unknown/future device types).
				if (isTargetParameterAndNonDefaultValue && isTargetParameterAndWriteable)
				{
					// Clamps into the target's range, e.g. source 120 with target limits 0..100
					// becomes 100; comparisons are made as double.
					var adjustedValue = (double)sourceParameter.Value < (double)targetParameter.Minimum ? targetParameter.Minimum : (double)sourceParameter.Value > (double)targetParameter.Maximum ? targetParameter.Maximum : sourceParameter.Value;
					
					// Recorded in both the adjusted and the copied lists when clamping changed the
					// value.
					if (adjustedValue != sourceParameter.Value)
					{
						snapshot.ParametersCopied_Adjusted.Add(sourceParameter);
					}
					
					targetParameter.Value = adjustedValue;
					snapshot.ParametersCopied.Add(sourceParameter);
				}
				else
				{
					var isSourceParameterAvailable = sourceParameter != null;
					var isTargetParameterAvailable = targetParameter != null;

					// Indicates missing parameter and thus no value to be copied over.
					if (!isSourceParameterAvailable)
					{
						// Source and target checks are independent, so one parameter can land in a
						// source list and a target list at once.
						snapshot.ParametersNotCopied_NoSource.Add(parameter);
					}
					else if (!isTargetParameterAndNonDefaultValue)
					{
						snapshot.ParametersNotCopied_IsDefault.Add(parameter);
					}

					// Indicates missing parameter and thus value won't be used.
					if (!isTargetParameterAvailable)
					{
						snapshot.ParametersNotCopied_NoTarget.Add(parameter);
					}
					else if (!isTargetParameterAndWriteable)
					{
						snapshot.ParametersNotCopied_TargetNotWritable.Add(parameter);
					}
				}
			}
		}

		private void CopyPropertiesFromSource(MigrationSnapshot snapshot)
		{
			// Modules that are not an IOption contribute no properties; the target list is left
			// untouched.
			var properties = (snapshot.StartModule as IOption)?.PropertyCollection;
			if (properties != null)
			{
				snapshot.EndModuleProperties.AddRange(properties);
			}
		}

		private class ParameterNameComparison : IEqualityComparer<IParameter>
		{
			public bool Equals(IParameter x, IParameter y)
			{
				if (ReferenceEquals(x, y))
				{
					return true;
				}

				if (x is null)
				{
					return false;
				}

				if (y is null)
				{
					return false;
				}

				return x.Name == y.Name;
			}

			/// <summary>
			/// Null names all hash to 0, consistent with Equals treating two null names as equal.
			/// </summary>
			public int GetHashCode(IParameter obj)
			{
				if (obj.Name == null)
				{
					return 0;
				}

				return obj.Name.GetHashCode();
			}
		}
	}
}
