using System.Collections.Generic;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// A database entry item holding a list of strings, such as the compatible feedback types of a motor.
    /// </summary>
    public interface IStringCollectionItem : IDatabaseEntryItem, IList<string>
    {
    }
}
