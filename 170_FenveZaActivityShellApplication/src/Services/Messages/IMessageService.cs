using System;
using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Interface that provides a system for sending messages for presentation to the user.
    /// </summary>
    public interface IMessageService
    {
        /// <summary>
        /// Gets list of messages for each category.
        /// </summary>
        Dictionary<string, MessageList> CategorisedMessages { get; }

        /// <summary>
        /// Gets the categories registered.
        /// </summary>
        IEnumerable<MessageCategory> Categories { get; }

        /// <summary>
        /// Clears list of messages for each category.
        /// </summary>
        void Clear();

        /// <summary>
        /// Clears list of messages held for a specific category.
        /// </summary>
        /// <param name="categoryName"></param>
        void Clear(string categoryName);

        /// <summary>
        /// Add message to the service (the message s category can be defined by implementations of the service)
        /// </summary>
        /// <param name="message"></param>
        void Add(Message message);

        /// <summary>
        /// Creates and adds a new message to the message manager with matching parameters.
        /// </summary>
        /// <param name="categoryName">Category that the message should be added to.</param>
        /// <param name="severity">Severity to be associated with message.</param>
        /// <param name="message">Error message which may include string format replacement texts.</param>
        /// <param name="pars">Zero or more substitutions as dictated by the format.</param>
        void Add(string categoryName, MessageSeverity severity, string message, params object[] pars);

        /// <summary>
        /// Registers a new category with the service if it is not defined elsewhere in the implementation.
        /// </summary>
        /// <param name="category"></param>
        void RegisterCategory(MessageCategory category);

        /// <summary>
        /// Gets list of messages by category name.
        /// </summary>
        /// <param name="categoryName">Callers must use the constant string contained in the MessageCategories class.</param>
        /// <returns>List of messages (both error and warnings) for the particular category.</returns>
        MessageList GetMessages(string categoryName);

        /// <summary>
        /// Returns the truth about whether a class name is a valid defined category.
        /// </summary>
        /// <param name="categoryName">Name of category to test.</param>
        /// <returns>True if category is valid.</returns>
        bool IsValidCategory(string categoryName);

        /// <summary>
        /// Event published when the message list has changed (i.e. new messages for category published).
        /// </summary>
        event EventHandler<MessageListChangedEventArgs> MessageListChanged;

        /// <summary>
        /// Event published when category list is changed (typically when dynamically adding new categories)
        /// </summary>
        event EventHandler<CategoryListChangedEventArgs> CategoryListChanged;

    }
}
