using FenveZa.Scope;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// What a scope channel records: the series it asks the scope engine for, and the title shown for it.
    /// </summary>
    public interface IChannelItem
    {
        string Title { get; }

        SeriesDataID CreateSeriesDataID();
    }
}
