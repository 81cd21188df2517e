/*
 * Finds and runs the migration that takes a module from its database version to the version of a
 * target classifier. The migration types are discovered by reflection over the executing assembly:
 * each non-abstract type implementing IMigration is instantiated with its parameterless
 * constructor. Migrate builds a MigrationContext whose source is the module in the parent drive's
 * offline slots that matches the given module's classifier ignoring version, looks up a migration
 * for the exact version pair, and runs it, leaving the outcome in the returned context.
 */
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration
{
    public class ModuleVersionMigrator
    {
        /// <summary>
        /// Holds a deferred LINQ query, so each enumeration scans the assembly's types and creates
        /// new migration instances again.
        /// </summary>
        private IEnumerable<IMigration> Migrations { get; } = GetAllMigrations();

        /// <summary>
        /// Result is Success when the migration copied the configuration, otherwise the failure or
        /// NoMigrationPossible when no migration matches.
        /// </summary>
        public MigrationContext Migrate(IOption sourceModule, IClassifier targetClassifier)
        {
            if (sourceModule == null)
            {
                throw new ArgumentNullException(nameof(sourceModule));
            }

            if (targetClassifier == null)
            {
                throw new ArgumentNullException(nameof(targetClassifier));
            }

            // The context's source is not the module passed in but the first IOption in the
            // offline drive's slots whose classifier equals it ignoring version.
            MigrationContext result = new MigrationContext(sourceModule?.ParentDrive.OfflineDrive.Slots.Select(slot => slot.Device).OfType<IOption>().FirstOrDefault(module => module.Classifier.EqualsIgnoreVersion(sourceModule.Classifier)), targetClassifier);

            IList<IMigration> migrations = NecessaryMigrations(result);

            // When no migration matches, the list holds one null entry, so this check sets
            // NoMigrationPossible and no migration runs.
            if (migrations?.Any(migration => migration != null) != true)
            {
                result.Result = MigrationResult.NoMigrationPossible;
            }
            else
            {
                foreach (var migration in migrations)
                {
                    migration?.Migrate(result);
                }
            }

            return result;
        }

        private IList<IMigration> NecessaryMigrations(MigrationContext context)
        {
            List<IMigration> migrations = new List<IMigration>();

            // Only a single direct migration is looked up: a request from version A to C is not
            // served by chaining an A-to-B and a B-to-C migration.
            DatabaseVersion currentVersion = (DatabaseVersion)context.SourceClassifier.Version.Value;
            DatabaseVersion targetVersion  = (DatabaseVersion)context.TargetClassifier.Version.Value;

            migrations.Add(this.Migrations.FirstOrDefault(m => m.FromVersion == currentVersion && m.ToVersion == targetVersion));

            return migrations;
        }

        /// <summary>
        /// Activator.CreateInstance needs a parameterless constructor on each found type; one
        /// without it makes the enumeration throw.
        /// </summary>
        private static IEnumerable<IMigration> GetAllMigrations()
        {
            return Assembly.GetExecutingAssembly()
                           .GetTypes()
                           .Where(type => type.GetInterfaces().Contains(typeof(IMigration)))
                           .Where(type => !type.IsAbstract)
                           .Select(type => (IMigration)Activator.CreateInstance(type));
        }
    }
}
