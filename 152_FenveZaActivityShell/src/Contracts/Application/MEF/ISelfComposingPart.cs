namespace FenveZa.ActivityShell.Contracts.Application.MEF
{
    /// <summary>
    /// Marks a part that composes its own imports from the application container (see
    /// SelfComposingPartExtensions.ComposePart).
    /// </summary>
    public interface ISelfComposingPart
    {
    }
}
