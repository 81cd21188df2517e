namespace FenveZa.Diagnostics
{
    /// <summary>
    /// One reported health item of a device (trip, alarm or status) with its display texts.
    /// </summary>
    public interface IHealthElement
    {
        string Caption { get; }

        string Display { get; }

        string[] Suggestions { get; }

        string Summary { get; }
    }
}
