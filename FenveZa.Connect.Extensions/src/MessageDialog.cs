using System;
using System.Windows;
using FenveZa.ActivityShell.Application.Services.Messages;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Shows message boxes through the host's message service; the host sets <see cref="Proxy"/>
    /// at startup.
    /// </summary>
    public interface IMessageDialogProxy
    {
        MessageBoxResult MessageBox(string messageBoxText, string caption, string messageBoxDetail,
            MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult,
            MessageBoxFlags flags = MessageBoxFlags.None);

        MessageBoxResult MessageBox(Exception ex, string messageBoxText = null, string caption = null,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Exclamation,
            MessageBoxResult defaultResult = MessageBoxResult.OK);
    }

    /// <summary>
    /// Message boxes for extensions, shown through <see cref="Proxy"/>. Before the host has set
    /// it nothing is shown and the default result is returned.
    /// </summary>
    public static class MessageDialog
    {
        public static IMessageDialogProxy Proxy { get; set; }

        public static void Error(string message, string caption = null, string details = null)
        {
            Show(message, caption, details, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
        }

        public static void Info(string message, string caption = null, string details = null)
        {
            Show(message, caption, details, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
        }

        public static MessageBoxResult Show(string message, string caption, string details, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return Proxy?.MessageBox(message, caption, details, button, icon, defaultResult) ?? defaultResult;
        }
    }
}
