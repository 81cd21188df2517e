namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts
{
    /// <summary>
    /// A tool parameter that points at another parameter (its value is a menu.parameter number).
    /// </summary>
    public interface IPointerParameter : IToolParameter
    {
    }
}
