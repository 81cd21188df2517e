using System.ComponentModel.Composition;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Repositories;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Builders for new custom entries of the shared motor database, which supplies the stock defaults.
    /// </summary>
    [Export(typeof(ICustomDatabaseEntryBuilderFactory))]
    public class CustomDatabaseEntryBuilderFactory : ICustomDatabaseEntryBuilderFactory
    {
        [Import(typeof(IExtendedMotorDatabase))]
        private IExtendedMotorDatabase _database = null;

        public IDatabaseEntryBuilder CreateBuilder(DatabaseEntryType type)
        {
            return new DatabaseEntryBuilder(type, true, _database);
        }
    }
}
