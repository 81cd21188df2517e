namespace FenveZa.Setup.Tools {

    /// <summary>
    /// A factory of the tools a full (commissioning) drive setup workspace shows; IToolCollection.PopulateTools picks
    /// factories by this type.
    /// </summary>
    public interface IDriveSetupToolFactory : IToolFactory {
    }

    /// <summary>
    /// A factory of the tools the limited (standalone) drive setup workspace shows.
    /// </summary>
    public interface IStandaloneToolFactory : IToolFactory {
    }
}
