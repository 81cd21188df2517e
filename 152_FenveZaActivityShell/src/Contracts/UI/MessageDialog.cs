/*
 * A static front end for message boxes: each helper picks a button set and an icon, then forwards
 * to an IMessageService taken from the IoC container. Error, Warning and Info show an OK box with
 * the Hand, Exclamation or Asterisk icon respectively, and YesNo returns the user's choice. The
 * Show overloads differ in whether they pass a details string or an exception.
 */
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Core;
using System;
using System.Windows;


namespace FenveZa.ActivityShell.Contracts.UI
{
	/// <summary>
	/// Used to show a messagebox via the message service (in the UI layer).
	/// Provides easy MessageBox calls in code-behind and commands, but no testability.
	/// </summary>
	public static class MessageDialog
    {
		private static IMessageService _messageService;
		/// <summary>
		/// The service is resolved on first use and cached in the static field. Later calls reuse
		/// that instance, so a different registration made afterwards is not picked up.
		/// </summary>
		private static IMessageService MsgSvc => _messageService ?? (_messageService = IoC.GetInstance<IMessageService>());

		/// <summary>
		/// An error MessageBox.  Description will be displayed above the line, then expanded details
		/// </summary>
		/// <param name="message"></param>
		/// <param name="caption"></param>
		/// <param name="description"></param>
		/// <param name="flags"></param>
		public static void Error(string message, string caption = null, string description = null, MessageBoxFlags flags = MessageBoxFlags.None)
        {
            // The description argument travels as the details string of the Show overload that
            // takes details.
            Show(message, caption, description, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, flags);
        }

        public static void Error(Exception e, string message, string caption = null)
        {
            // Uses the Hand icon, unlike the exception Show overload, whose default icon is
            // Exclamation.
            Show(e, message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        public static void Warning(string message, string caption = null, string details = null, MessageBoxFlags flags = MessageBoxFlags.None)
        {
            Show(message, caption, details, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, flags);
        }

        public static void Info(string message, string caption = null, string details = null, MessageBoxFlags flags = MessageBoxFlags.None)
        {
            Show(message, caption, details, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, flags);
        }

        public static MessageBoxResult YesNo(string message, string caption = null, MessageBoxResult defaultResult = MessageBoxResult.Yes, string details = null, MessageBoxFlags flags = MessageBoxFlags.None)
        {
            // Returns the service's result. The default answer is Yes unless the caller passes
            // another value, such as No.
            return Show(message, caption, details, MessageBoxButton.YesNo, MessageBoxImage.Question, defaultResult, flags);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.OK, MessageBoxFlags flags = MessageBoxFlags.None)
        {
            // This overload has no details text, so it calls the service's MessageBox overload
            // without details.
            return MsgSvc.MessageBox(messageBoxText, caption, button, icon, defaultResult, flags);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, string details, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.OK, MessageBoxFlags flags = MessageBoxFlags.None)
        {
            return MsgSvc.MessageBox(messageBoxText, caption, details, button, icon, defaultResult, flags);
        }

        public static MessageBoxResult Show(Exception ex, string messageBoxText = null, string caption = null, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Exclamation, MessageBoxResult defaultResult = MessageBoxResult.OK)
        {
            // Message text and caption may be null here; the exception is handed to the service
            // along with them.
            return MsgSvc.MessageBox(ex, messageBoxText, caption, button, icon, defaultResult);
        }
    }
}
