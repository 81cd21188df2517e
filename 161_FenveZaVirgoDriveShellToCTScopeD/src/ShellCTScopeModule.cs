namespace FenveZa.Virgo.Drive.ShellToCTScope
{
    /// <summary>
    /// The module of this assembly: the CT-Scope shell command (ShellCTScopeCommand) names it as its
    /// module type when it is exported. Finding, starting and bringing the CT-Scope program to the
    /// front is done by that command itself.
    /// </summary>
    public class ShellCTScopeModule
    {
    }
}
