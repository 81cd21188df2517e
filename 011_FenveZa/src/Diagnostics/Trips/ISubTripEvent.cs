namespace FenveZa.Diagnostics.Trips
{
    /// <summary>
    /// The sub trip of a trip event.
    /// </summary>
    public interface ISubTripEvent : IHealthElement
    {
        int Id { get; }
    }
}
