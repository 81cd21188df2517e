namespace FenveZa.Comms.UI.Common
{
}
