namespace FenveZa.Common.Devices
{
    /// <summary>
    /// A named group that menus and parameters belong to.
    /// </summary>
    public interface IGroup
    {
        string Name { get; }

        string Caption { get; }
    }
}
