/*
 * Base for migrations from one database version of a module to another. Migrate first checks that
 * the source's classifier version equals FromVersion, then creates a fresh target device with an
 * empty parameter file and defaults it for the source's region. It then copies writable,
 * non-default source values by parameter name into the target, clamped to the target's limits,
 * copies the source's property items, and runs the subclass's SpecificActions in order. A failure
 * sets context.Result and ends only the value copy; the property copy and the specific actions
 * still run, and a failure result is never overwritten by Success.
 */
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
    internal abstract class BaseMigration : IMigration
    {
        public abstract DatabaseVersion FromVersion { get; }
        public abstract DatabaseVersion ToVersion { get; }

        /// <summary>
        /// Resolved from the IoC container when each migration instance is created.
        /// </summary>
        private IDeviceManager DeviceManager { get; } = IoC.GetInstance<IDeviceManager>();

        public void Migrate(MigrationContext context)
        {
            // A null SourceModule makes the left side null, which never equals the int, so a
            // missing source ends here with the unexpected-version result.
            if (context.SourceModule?.Classifier.Version.Value != (int)this.FromVersion)
            {
                context.Result = MigrationResult.MigrationFailed_UnexpectedModuleVersion;
                return;
            }

            // The target gets an empty ParameterFile as its value provider and is then defaulted
            // for the source's region, so any parameter not copied below keeps its regional
            // default.
            context.TargetModule = this.DeviceManager.CreateBasicDevice(context.TargetClassifier);
            context.TargetModule.OpenValueProvider(new ParameterFile());
            context.TargetModule.Default(context.SourceModule.Region, DefaultScope.All);

            // Values are copied before the properties and before the specific actions, so those
            // actions see the target with its copied values already set.
            this.CopyValuesForMatchingParameters(context);
            this.CopyPropertiesFromSource(context);

            foreach (Action<MigrationContext> action in this.SpecificActions)
            {
                action(context);
            }

            // A copy that found parameters on both sides counts as done; the version view applies only a success.
            if (context.Result == MigrationResult.Unknown)
            {
                context.Result = MigrationResult.Success;
            }
        }

        private void CopyValuesForMatchingParameters(MigrationContext context)
        {
            // Only writable parameters count on either side; a source whose Parameters is null or
            // has no writable entries fails here.
            List<IParameter> sourceParameters = context.SourceModule.Parameters?.Where(parameter => parameter.Writeable).ToList();

            if (sourceParameters?.Any() != true)
            {
                context.Result = MigrationResult.MigrationFailed_NoSourceParameters;
                return;
            }

            List<IParameter> targetParameters = context.TargetModule.Parameters?.Where(parameter => parameter.Writeable).ToList();

            if (targetParameters?.Any() != true)
            {
                context.Result = MigrationResult.MigrationFailed_NoTargetParameters;
                return;
            }

            ParameterNameComparison parameterNameComparison = new ParameterNameComparison();

            // Union with the name comparer yields each name once, source entries first, so the
            // loop variable is the source parameter when both sides have that name and the target
            // one when only the target has it.
            foreach (IParameter parameter in sourceParameters.Union(targetParameters, parameterNameComparison))
            {
                // Looks up both sides by the same name equality as the comparer; if a side holds
                // the name twice, its first entry is used.
                IParameter sourceParameter = sourceParameters.FirstOrDefault(p => p.Name == parameter.Name);
                IParameter targetParameter = targetParameters.FirstOrDefault(p => p.Name == parameter.Name);

                // A missing source compares null with null, which gives false, so it is handled as
                // not different from its default.
                bool sourceIsDifferentFromDefault = (sourceParameter?.Value != sourceParameter?.Default) == true;
                // The target list is already filtered to writable parameters, so this is false
                // exactly when no target of that name was found.
                bool targetIsWriteable = targetParameter?.Writeable == true;

                if (sourceIsDifferentFromDefault && targetIsWriteable)
                {
                    // Clamps through double comparison; with Minimum 0 and Maximum 100, a source
                    // of 150 becomes 100, -5 becomes 0 and 42 stays 42.
                    PValue adjustedSourceValue =
                                (double)sourceParameter.Value < (double)targetParameter.Minimum ? targetParameter.Minimum
                              : (double)sourceParameter.Value > (double)targetParameter.Maximum ? targetParameter.Maximum
                              : sourceParameter.Value;

                    // A clamped value is recorded here and also in ParametersCopied below.
                    if (adjustedSourceValue != sourceParameter.Value)
                    {
                        context.ParametersCopied_Adjusted.Add(sourceParameter);
                    }

                    targetParameter.Value = adjustedSourceValue;

                    context.ParametersCopied.Add(sourceParameter);
                }
                else
                {
                    // A skipped parameter can land in one source-side and one target-side list;
                    // for example, a default source value with no target of that name goes into
                    // both IsDefault and NoTarget, while a name found only in the target goes into
                    // NoSource alone.
                    bool noSource = sourceParameter == null;
                    bool noTarget = targetParameter == null;

                    if (noSource)
                    {
                        context.ParametersNotCopied_NoSource.Add(parameter);
                    }
                    else if(!sourceIsDifferentFromDefault)
                    {
                        context.ParametersNotCopied_IsDefault.Add(parameter);
                    }

                    if (noTarget)
                    {
                        context.ParametersNotCopied_NoTarget.Add(parameter);
                    }
                    else if(!targetIsWriteable)
                    {
                        context.ParametersNotCopied_TargetNotWritable.Add(parameter);
                    }
                }
            }
        }

        private void CopyPropertiesFromSource(MigrationContext context)
        {
            // Properties are carried over only when the source is an IOption with a non-null
            // PropertyCollection; the items are appended, not copied.
            IEnumerable<PropertyItem> sourcePropertyItems = (context.SourceModule as IOption)?.PropertyCollection;

            if (sourcePropertyItems != null)
            {
                context.TargetModuleProperties.AddRange(sourcePropertyItems);
            }
        }

        /// <summary>
        /// Subclasses add steps here; each runs once, in list order, after the generic copy, even
        /// when that copy failed.
        /// </summary>
        public virtual IList<Action<MigrationContext>> SpecificActions { get; set; } = new List<Action<MigrationContext>>();

        #region ParameterNameComparison
        /// <summary>
        /// Equates parameters by Name alone, for the Union in CopyValuesForMatchingParameters; two
        /// parameters with null names are equal and hash to 0.
        /// </summary>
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

            public int GetHashCode(IParameter obj)
            {
                if (obj.Name == null)
                {
                    return 0;
                }

                return obj.Name.GetHashCode();
            }
        }
        #endregion ParameterNameComparison
    }
}
