/*
 * Single-method factory interface that returns an IDatabaseEntryBuilder for a requested
 * DatabaseEntryType.
 */
using FenveZa.ExtendedMotorDatabase.Enums;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    public interface ICustomDatabaseEntryBuilderFactory
    {
        IDatabaseEntryBuilder CreateBuilder(DatabaseEntryType type);
    }
}
