/*
 * An object carrying a user unit that can be read or replaced.
 */
namespace FenveZa.Services.UI.Views
{
    public interface IUserUnitObject
    {
        UserUnit UserUnit { get; set; }
    }
}
