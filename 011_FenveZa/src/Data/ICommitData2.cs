namespace FenveZa.Data
{
    /// <summary>Held-back data that can also be thrown away instead of committed.</summary>
    public interface ICommitData2 : ICommitData
    {
        void UndoDataChanges();
    }
}
