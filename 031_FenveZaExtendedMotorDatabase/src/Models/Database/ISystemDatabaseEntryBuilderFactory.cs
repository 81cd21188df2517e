/*
 * Same shape as the custom builder factory: it maps a DatabaseEntryType to an
 * IDatabaseEntryBuilder.
 */
using FenveZa.ExtendedMotorDatabase.Enums;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    public interface ISystemDatabaseEntryBuilderFactory
    {
        IDatabaseEntryBuilder CreateBuilder(DatabaseEntryType type);
    }
}
