namespace FenveZa.Data
{
    /// <summary>Held-back data that can be thrown away, committed in steps (the safety setup view's commit).</summary>
    public interface ICommitData3 : ICommitData2
    {
    }
}
