namespace FenveZa.Parameters.Transactions
{
    /// <summary>
    /// Holds a value that changes within a transaction; raises PropertyChanged for Value.
    /// </summary>
    public interface ITransactedValueHolder
    {
        object Value { get; }
    }
}
