/*
 * Callback signature that delivers one value for a menu and parameter number.
 */
namespace FenveZa.Parameters.Values
{
    public delegate void ParameterValueRequest(int menuNumber, int parameterNumber, PValue value);
}
