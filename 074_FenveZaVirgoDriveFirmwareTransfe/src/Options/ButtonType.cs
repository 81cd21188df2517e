/*
 * Identifies which wizard navigation button was pressed: back or next.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Options
{
    public enum ButtonType
    {
        Back,
        Next
    }
}
