using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Repositories;
using System;
using System.ComponentModel.Composition;

namespace FenveZa.DeviceSelectionControls
{
    [Export]
    public class DependencyBag : IPartImportsSatisfiedNotification
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        private static DependencyBag _instance;

        /// <summary>
        /// Nothing imports the bag, so until MEF has composed it the first reader asks the program's container for
        /// it: composing it fills its imports and runs <see cref="OnImportsSatisfied"/>, which sets it.
        /// </summary>
        public static DependencyBag Instance
        {
            get => _instance ?? FenveZa.Core.IoC.TryGetInstance<DependencyBag>();
            private set => _instance = value;
        }

        [Import(typeof(IExtendedMotorDatabase))]
        public IExtendedMotorDatabase MotorDatabase { get; private set; }

        [Import(typeof(ICustomDatabaseEntryBuilderFactory))]
        public ICustomDatabaseEntryBuilderFactory CustomDatabaseEntryBuilderFactory { get; private set; }

        /// <summary>
        /// Runs once MEF has filled the imports, so Instance and MotorDatabase are set before the
        /// database is initialised.
        /// </summary>
        public void OnImportsSatisfied()
        {
            Instance = this;
            // Errors are logged and swallowed so a database that fails to load does not stop
            // composition; Instance stays set either way.
            try
            {
                MotorDatabaseHelper.InitialiseDefaultDatabase();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
