using System;
using System.Collections.Generic;
using System.Windows;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// A message service interface - simply provides some 
    /// behaviours that are needed by the Message class. Use this 
    /// interface on a service class when you need to write a service 
    /// for passing to Shell
    /// </summary>
    public interface IMessageService
    {
        /// <summary>
        /// Messages by category.
        /// </summary>
        Dictionary<string, MessageList> CategorisedMessages { get; }

        /// <summary>
        /// A collection of the registeredcategories available.
        /// </summary>
        IEnumerable<MessageCategory> Categories { get; }

        /// <summary>
        /// Removes every message from every category, so listeners should expect a reset of the
        /// whole list.
        /// </summary>
        void Clear();

        /// <summary>
        /// Removes only the messages filed under the named category; the other categories are left
        /// as they are.
        /// </summary>
        void Clear(string categoryName);

        /// <summary>
        /// Add a <see cref="Message"/> to the appropriate MessageCategory in the message service.
        /// </summary>
        /// <param name="message"></param>
        void Add(Message message);


        /// <summary>
        /// Add a standard <see cref="Message"/> to the appropriate MessageCategory in the message service.
        /// If no category is given, it will be placed in the "No Category" category.
        /// </summary>
        /// <param name="categoryName"><see cref="MessageCategory.Name"/>, the name of the target category</param>
        /// <param name="severity"><see cref="Message.MessageSeverity"/></param>
        /// <param name="message"><see cref="Message.Text"/>, the message body</param>
        /// <param name="pars">Additional text used to format the message body</param>
        void Add(string categoryName, MessageSeverity severity, string message, params object[] pars);

        /// <summary>
        /// A category must be registered before IsValidCategory reports it as defined; registering
        /// one raises CategoryListChanged.
        /// </summary>
        void RegisterCategory(MessageCategory category);

        /// <summary>
        /// Get a list of the standard <see cref="Message">Messages</see> in the named <see cref="MessageCategory">Category</see> 
        /// of this Services MessageDictionary.
        /// </summary>
        /// <param name="categoryName"><see cref="MessageCategory.Name"/> of the MessageCategory to list. Can be null, 
        /// in which case all Messages for all Categories or an empty string, in which case all <see cref="Messages"/> in the
        /// message service, regardless of category, are returned.</param>
        MessageList GetMessages(string categoryName);


        /// <summary>
        /// Returns True if the named category is a defined Category in this Messages and False if not.
        /// </summary>
        /// <param name="categoryName"><see cref="MessageCategory.Name">Name</see> of the Category to query.</param>
        bool IsValidCategory(string categoryName);

        /// <summary>
        /// Handler for the event(s) fired when the list of standard Messages, or Sub-Messages are modified.
        /// </summary>
        event EventHandler<MessageListChangedEventArgs> MessageListChanged;

        /// <summary>
        /// Handler for the event(s) fired when the Message service' category is changed.
        /// </summary>
        event EventHandler<CategoryListChangedEventArgs> CategoryListChanged;

        /// <summary>
        /// While true, MessageBox requests are not shown as dialogs, so callers must not rely on a
        /// user answer.
        /// </summary>
        bool IsSuppressingMessageBoxes { get; }

        /// <summary>
        /// Enable and Disable are a pair; code that enables suppression should disable it again
        /// when it is done.
        /// </summary>
        void EnableMessageBoxSuppression();
        void DisableMessageBoxSuppression();

        /// <summary>
        /// Shows an existing Message, so its text, detail and severity need not be passed again.
        /// </summary>
        MessageBoxResult MessageBox(Message message, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.OK, MessageBoxFlags flags = MessageBoxFlags.None);

        //
        // Summary:
        //     Displays a message box.
        //
        // Parameters:
        //   messageBoxText:
        //     Specifies the text to display.
        //
        //   caption:
        //     Specifies the title bar caption to display.
        //
        //   button:
        //     Specifies the System.Windows.MessageBoxButton to display.
        //
        //   icon:
        //     Specifies the System.Windows.MessageBoxImage to display.
        //
        //   defaultResult:
        //     Specifies the default System.Windows.MessageBoxResult.
        //
        //   flags:
        //     Specifies the MessageBoxFlags to apply.
        //
        // Returns:
        //     The result of the message box.
        MessageBoxResult MessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.OK, MessageBoxFlags flags = MessageBoxFlags.None);

        /// <summary>
        /// Takes an extra detail text, and here defaultResult must be given explicitly because it
        /// has no default.
        /// </summary>
        MessageBoxResult MessageBox(string messageBoxText, string caption, string messageBoxDetail, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxFlags flags = MessageBoxFlags.None);

        /// <summary>
        /// Adds a help link to the detail overload; the flags still control whether the box is
        /// logged to the message service.
        /// </summary>
        MessageBoxResult MessageBox(string messageBoxText, string caption, string messageBoxDetail, Uri help, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult,
            MessageBoxFlags flags = MessageBoxFlags.None);


        /// <summary>
        /// Display a message box based on a caught exception.
        /// </summary>
        /// <param name="ex"><see cref="System.Exception"/></param>
        /// <param name="messageBoxText">The text to display. Optional. If not specified, defaults to the Message property of the Exception.</param>
        /// <param name="caption"> The title bar caption to display within the message box. Optional.If not specified, defaultes to the exception type.. </param>
        /// <param name="button">Specifies the <see cref="System.Windows.MessageBoxButton"/> to display. Optional. Defaults to MessageBoxButton.OK.</param>
        /// <param name="icon">Specifies the <see cref="System.Windows.MessageBoxImage"/> to display. Optional. Defalts to MessageBoxImage.Exclamation.</param>
        /// <param name="defaultResult">Specifies the default <see cref="System.Windows.MessageBoxResult"/>. Optional. Defaults to MessageBoxResult.OK.</param>
        /// <returns></returns>
        MessageBoxResult MessageBox(Exception ex, string messageBoxText = null, string caption = null, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Exclamation, MessageBoxResult defaultResult = MessageBoxResult.OK);

        /// <summary>
        /// Intercept event raised whenever a message box request is made
        /// Intercept the request, suppress the MessageBox and  display an
        /// alternative.
        /// </summary>
        event EventHandler<MessageBoxEventArgs> MessageBoxIntercept;
    }
}
