namespace FenveZa.Common.DataObjects
{
    /// <summary>
    /// Adds children to data objects it provides for, when they are placed in a tree.
    /// </summary>
    public interface IDataObjectProvider
    {
        bool ProvidesForObject(IDataObject dataObject);

        void PopulateObject(IDataObject dataObject);
    }
}
