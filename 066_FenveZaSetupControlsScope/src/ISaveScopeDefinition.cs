namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// The owner of a scope window that saves its definition and exports its traces.
    /// </summary>
    public interface ISaveScopeDefinition
    {
        bool SaveAs();

        bool SaveAsCSV();
    }
}
