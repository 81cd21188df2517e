/*
 * Selects which page the firmware tool shows as its content.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Options
{
    public enum ContentType
    {
        StartPage,
        DownloadPage,
        OlympianStartPage
    }
}
