/*
 * Forwards every message box request made through IMessageDialogProxy to the IMessageService
 * resolved from the IoC container, passing each argument through unchanged.
 */
using System;
using System.Windows;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Core;
using JetBrains.Annotations;

namespace FenveZa.Connect.Extensions.Impl {
    /// <summary>
    /// Proxy that connects the <see cref="IMessageDialogProxy"/> interface to the corresponding methods of <see cref="IMessageService"/> interface.
    /// </summary>
    internal class MessageDialogProxy : IMessageDialogProxy {
        /// <summary>
        /// The class holds no instance state, so this shared instance and any other instance
        /// forward to the same cached service.
        /// </summary>
        internal static MessageDialogProxy Singleton { get; } = new MessageDialogProxy();

        private static IMessageService _messageService;
        /// <summary>
        /// Resolves the service on the first message box call rather than at type initialisation,
        /// then keeps it in a static field shared by all instances.
        /// </summary>
        private static IMessageService MsgSvc => _messageService ?? (_messageService = IoC.GetInstance<IMessageService>());


        public MessageBoxResult MessageBox(string messageBoxText, string caption,
                string messageBoxDetail,
                MessageBoxButton button, MessageBoxImage icon,
                MessageBoxResult defaultResult, MessageBoxFlags flags = MessageBoxFlags.None)
                => MsgSvc.MessageBox(messageBoxText, caption, messageBoxDetail, button, icon, defaultResult, flags);



        /// <summary>
        /// With only the exception supplied, this shows an OK button, an exclamation icon and OK as
        /// the default result.
        /// </summary>
        public MessageBoxResult MessageBox([NotNull] Exception ex, string messageBoxText = null,
             string caption = null,
             MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Exclamation,
             MessageBoxResult defaultResult = MessageBoxResult.OK)
            => MsgSvc.MessageBox(ex, messageBoxText, caption, button, icon, defaultResult);


    }
}
