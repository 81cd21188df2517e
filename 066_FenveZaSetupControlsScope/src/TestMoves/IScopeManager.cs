namespace FenveZa.Setup.Controls.Scope.TestMoves
{
    /// <summary>
    /// A tool that owns a scope and knows whether another scope has the drive.
    /// </summary>
    public interface IScopeManager
    {
        bool OtherScopeIsActive();
    }
}
