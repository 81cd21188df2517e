/*
 * Three lifetime values a message can carry, numbered zero to two.
 */
namespace FenveZa.ActivityShell.Application.Services.Messages
{
    public enum MessageLifetime
        {
            Transient = 0x0, 
            Project = 0x1,
            Application = 0x2
        }
}
