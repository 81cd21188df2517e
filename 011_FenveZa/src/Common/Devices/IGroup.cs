namespace FenveZa.Common.Devices
{
    /// <summary>
    /// A named group that menus and parameters belong to.
    /// </summary>
    public interface IGroup
    {
        string Name { get; }

        string Caption { get; }

        /// <summary>The group's property of that name, or null.</summary>
        FenveZa.Properties.IProperty Property(string name);

        string ToolTip { get; }

        string Help { get; }
    }
}
