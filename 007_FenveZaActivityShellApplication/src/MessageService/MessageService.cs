using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Core.OEM;
using MessageBox = FenveZa.UICommon.WPFCustomControls.MessageBox.MessageBox;

namespace FenveZa.ActivityShell.Application.MessageService
{
  [Export(typeof (IMessageService))]
  public class MessageService : IMessageService
  {
    /// <summary>
    /// Category objects in registration order; CorrectCategoryName walks this list, so the first
    /// case-insensitive match wins.
    /// </summary>
    private List<MessageCategory> _categories = new List<MessageCategory>();
    /// <summary>
    /// Keyed by the exact registered name, so every lookup must pass through CorrectCategoryName
    /// first.
    /// </summary>
    private Dictionary<string, MessageList> _messages = new Dictionary<string, MessageList>();
    /// <summary>
    /// Next sequence number per category, starting at 0. It is never reset by Clear, so numbers
    /// keep rising across clears.
    /// </summary>
    private Dictionary<string, int> _messageIndices = new Dictionary<string, int>();

    /// <summary>
    /// Creates the message service with a "General" category and logs its start.
    /// </summary>
    public MessageService()
    {
      // Registered before the start message is added, because Add drops messages whose category is
      // not yet registered.
      RegisterCategory(new MessageCategory("General") {HasSeverity = true});

      IsSuppressingMessageBoxes = false;

      // Add a log start message.
      Add("General", MessageSeverity.Info, "Message log started");
    }

    public Dictionary<string, MessageList> CategorisedMessages
    {
      get { return _messages; }
    }

    public IEnumerable<MessageCategory> Categories
    {
      get { return _categories; }
    }

    /// <summary>
    /// Adds the specified message to the message log.
    /// </summary>
    /// <param name="msg">Message to add to the log.</param>
    public void Add(Message msg)
    {
      // Category matching ignores case, so "general" is stored under "General". An unknown name
      // gives "" and the message is dropped silently.
      string catname = CorrectCategoryName(msg.Category);
      if (catname == "")
      {
        return;
      }

      // Rewrites the caller's Message so its Category matches the dictionary key used by
      // InternalAdd.
      msg.Category = catname;
      InternalAdd(msg);
    }


    /// <summary>
    /// Adds the specified message to the message log.
    /// </summary>
    /// <param name="categoryName">Category of the message.</param>
    /// <param name="severity">Severity of the message.</param>
    /// <param name="message">Message to add to the log.</param>
    public void Add(string categoryName, MessageSeverity severity, string message, params object[] pars)
    {
      categoryName = CorrectCategoryName(categoryName);
      if (categoryName == "")
      {
        return;
      }

      Message msg = new Message();
      msg.TimeStamp = DateTime.Now;
      msg.Severity = severity;
      msg.Category = categoryName;
      // Formatting runs only when arguments are given, so a plain text holding braces, such as
      // "{x}", is stored unchanged.
      if ((pars != null) && (pars.Length > 0))
      {
        message = String.Format(message, pars);
      }
      msg.Text = message;

      InternalAdd(msg);
    }


    /// <summary>
    /// Convenience method for removing all messages from all categories in the log.
    /// </summary>
    public void Clear()
    {
      // Raises one Cleared event per category rather than a single event for the whole log.
      foreach (KeyValuePair<string, MessageList> pair in _messages)
      {
        pair.Value.Clear();
        var handler = MessageListChanged;
        if (handler != null)
        {
          handler(this, new MessageListChangedEventArgs(ListChangeReason.Cleared, pair.Key));
        }
      }
    }

    /// <summary>
    /// Convenience method for clearing all messages from the specified category of the log.
    /// </summary>
    /// <param name="categoryName">Category to clear.</param>
    public void Clear(string categoryName)
    {
      // An unknown category gives "", which IsValidCategory rejects, so clearing an unknown
      // category does nothing.
      categoryName = CorrectCategoryName(categoryName);
      if (IsValidCategory(categoryName))
      {
        _messages[categoryName].Clear();
        var handler = MessageListChanged;
        if (handler != null)
        {
          handler(this, new MessageListChangedEventArgs(ListChangeReason.Cleared, categoryName));
        }
      }
    }



    public MessageList GetMessages(string categoryName)
    {
      categoryName = CorrectCategoryName(categoryName);

      MessageList msgs = null;
      // Returns null for an unknown category rather than throwing.
      _messages.TryGetValue(categoryName, out msgs);
      return msgs;
    }


    /// <summary>
    /// Registers a new message category for the message log.
    /// </summary>
    /// <param name="category">New category to be added.</param>
    public void RegisterCategory(MessageCategory category)
    {
      if (category == null)
      {
        throw new ArgumentNullException("category");
      }

      // A name that matches an existing one ignoring case is skipped without notice, so the first
      // registration keeps its settings.
      if (!IsValidCategory(category.Name))
      {
        _categories.Add(category);
        _messages.Add(category.Name, new MessageList());
        _messageIndices.Add(category.Name, 0);

        var handler = CategoryListChanged;
        if (handler != null)
        {
          handler(this, new CategoryListChangedEventArgs(ListChangeReason.Added, category));
        }
      }
    }

    public bool IsValidCategory(string categoryName)
    {
      return _messages.ContainsKey(CorrectCategoryName(categoryName));
    }

    public void SaveToFile(string file, string categoryName)
    {
      throw new NotSupportedException();
    }

    public void LoadFromFile(string file)
    {
      try
      {
        XDocument msgLog = XDocument.Load(file);

        // Only version 1 is accepted. A missing element or attribute makes First() or Value throw,
        // and the catches below turn that into FileFormatNotRecognisedException.
        if (Int32.Parse((from e in msgLog.Descendants("Virgo.MessageLog") select e.Attribute("version")).First().Value) !=
            1)
        {
          throw new FileFormatNotRecognisedException();
        }

        var categories = from cat in msgLog.Root.Elements("Category") select cat;

        foreach (XElement cat in categories)
        {
          string catname = cat.Attribute("name").Value;
          // An existing category has its messages replaced by the file's, not merged. A new one is
          // registered with default settings.
          if (!IsValidCategory(catname))
          {
            RegisterCategory(new MessageCategory(catname));
          }
          else
          {
            // Needed because _messages is indexed by the exact registered case, which may differ
            // from the case in the file.
            catname = CorrectCategoryName(catname);
            Clear(catname);
          }

          var messages = from msg in cat.Elements("Message") select msg;
          foreach (var message in messages)
          {
            // Loaded messages get only Guid, Text and Detail. They bypass InternalAdd, so they get
            // no Item number or timestamp and raise no Added event.
            var msg = new Message
            {
              Guid = new Guid(message.Attribute("Guid").Value)
            };
            foreach(var msgitm in message.Elements())
            {
              switch(msgitm.Name.ToString())
              {
                case "Text":
                  msg.Text = msgitm.Value;
                  break;
                case "Detail":
                  msg.Detail = msgitm.Value;
                  break;
              }
            }
            // Severity and timestamp are not restored. Child elements other than Text and Detail
            // are ignored.
            _messages[catname].Add(msg);
          }
        }
      }
      catch (FileNotFoundException fe)
      {
        // Rethrowing with "throw fe" resets the stack trace to this point.
        throw fe;
      }
      catch (System.Xml.XmlException)
      {
        throw new FileFormatNotRecognisedException();
      }
      catch (InvalidOperationException)
      {
        // Also catches the InvalidOperationException that First() throws when no version element
        // exists.
        throw new FileFormatNotRecognisedException();
      }
    }

    public event EventHandler<MessageListChangedEventArgs> MessageListChanged;
    public event EventHandler<CategoryListChangedEventArgs> CategoryListChanged;

    /// <summary>
    /// Internal implementation of the add message method.  Takes a fully constructed Message and adds it to the log.
    /// </summary>
    /// <param name="msg">The message to add.</param>
    private void InternalAdd(Message msg)
    {
      // Validate the category name.
      if (!_messages.ContainsKey(msg.Category))
      {
        return;
      }

      // A message built without a timestamp is stamped at insertion, so the log order and the
      // timestamps agree.
      if (msg.TimeStamp == DateTime.MinValue)
      {
        msg.TimeStamp = DateTime.Now;
      }

      // Post-increment: the first message in a category gets Item 0, the next gets 1.
      msg.Item = _messageIndices[msg.Category]++;

      _messages[msg.Category].Add(msg);

      var handler = MessageListChanged;
      if (handler != null)
      {
          handler(this, new MessageListChangedEventArgs(ListChangeReason.Added, msg.Category, msg));
      }
    }

    /// <summary>
    /// Takes a string which may not correspond exactly to a current category name and returns the correct string used in the current list of categories, for use as table index...
    /// </summary>
    private string CorrectCategoryName(string categoryName)
    {
      foreach (MessageCategory cat in _categories)
      {
        // Uses the current culture, so case folding can differ between locales.
        if (cat.Name.Equals(categoryName, StringComparison.CurrentCultureIgnoreCase))
        {
          return cat.Name;
        }
      }
      return "";
    }

    #region Message Box Implementation

    /// <summary>
    /// Gets a flag indicating if messages written to high severity message log categories will trigger a message box.
    /// </summary>
    public bool IsSuppressingMessageBoxes { get; private set; }

    /// <summary>
    /// Turns on the suppression of message boxes triggered by the log.
    /// </summary>
    public void EnableMessageBoxSuppression()
    {
      IsSuppressingMessageBoxes = true;
    }

    /// <summary>
    /// Turns off the suppression of message boxes triggered by the log.
    /// </summary>
    public void DisableMessageBoxSuppression()
    {
      IsSuppressingMessageBoxes = false;
    }

    /// <summary>
    /// Displays a message box with the given text, title and buttons, and records it in the log.
    /// </summary>
    public MessageBoxResult MessageBox(string messageBoxText,
      string caption,
      MessageBoxButton button,
      MessageBoxImage icon,
      MessageBoxResult defaultResult = MessageBoxResult.None,
      MessageBoxFlags flags = MessageBoxFlags.None)

    {
      // Calls from other threads are marshalled to the UI thread with a blocking Invoke, so the
      // caller waits for the user's answer.
      if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
      {
        return System.Windows.Application.Current.Dispatcher.Invoke(new Func<MessageBoxResult>(
          () => MessageBox(messageBoxText, caption, button, icon, defaultResult, flags)
        ));
      }

      // The message box is being triggered on the UI thread, and is blocking it until the 
      // user chooses what to do.
      // Since this is a message box, record the equivalent message in this service first,
      // and then show the message box.
      MessageSeverity severity = MessageSeverity.Trace;
      // Maps the icon to a severity: Hand to Error, Exclamation to Warning, Question and Asterisk
      // to Info, others to Trace.
      if (icon == MessageBoxImage.None)
      {
        severity = MessageSeverity.Trace;
      }
      else if (icon == MessageBoxImage.Hand)
      {
        severity = MessageSeverity.Error;
      }
      else if (icon == MessageBoxImage.Question)
      {
        severity = MessageSeverity.Info;
      }
      else if (icon == MessageBoxImage.Exclamation)
      {
        severity = MessageSeverity.Warning;
      }
      else if (icon == MessageBoxImage.Asterisk)
      {
        severity = MessageSeverity.Info;
      }
      else
      {
        severity = MessageSeverity.Trace;
      }
      // The message has no category set through this constructor call here; if its category does
      // not resolve, Add drops it and nothing is logged.
      Add(new Message(severity, caption, messageBoxText, null));

      // fire the intercept event handler to see if any of them wants to do something
      // instead of showing the message box.
      if (MessageBoxIntercept != null)
      {
        MessageBoxEventArgs localArgs = new MessageBoxEventArgs(messageBoxText, null, button, icon, defaultResult);
        MessageBoxIntercept(this, localArgs);
        // None means that no handler answered, so None itself can never be returned by an
        // interceptor.
        if (localArgs.Answer != MessageBoxResult.None)
        {
          return localArgs.Answer;
        }
      }

      // final test to see if ... other outcomes.
      if (IsSuppressingMessageBoxes)
      {
        // Suppressing still logs the message and still gives interceptors a chance; only the
        // dialog is skipped.
        return defaultResult;
      }

      return ThemedMessageBox.Show(System.Windows.Application.Current.MainWindow,
        messageBoxText,
        string.IsNullOrEmpty(caption) ? OEMInfo.ApplicationName : caption,
        button,
        icon,
        defaultResult);
    }

    /// <summary>
    /// Displays a message box with the given texts, title and buttons while recording information for logging.
    /// </summary>
    /// <param name="messageBoxText">The short message text.</param>
    /// <param name="caption">The title of the message box.</param>
    /// <param name="messageBoxDetail">The details of the message box.</param>
    /// <param name="button">Sets the available buttons.</param>
    /// <param name="icon">The icon to be used.</param>
    /// <param name="defaultResult">The default result to be answered by the box.</param>
    /// <param name="flags">Allows various options, such as expanded details</param>
    public MessageBoxResult MessageBox(string messageBoxText,
      string caption,
      string messageBoxDetail,
      MessageBoxButton button,
      MessageBoxImage icon,
      MessageBoxResult defaultResult = MessageBoxResult.None,
      MessageBoxFlags flags = MessageBoxFlags.None)
    {


      // Passes a null help Uri to the full overload.
      return MessageBox(
        messageBoxText,
        caption,
        messageBoxDetail,
        null, // help
        button,
        icon,
        defaultResult,
        flags);
    }

    /// <summary>
    /// Displays a message box with the given Log Message, and title and buttons, while recording the description into the log.
    /// </summary>
    /// <param name="message">The message to display.</param>
    /// <param name="caption">The title of the message box.</param>
    /// <param name="button">Sets the available buttons.</param>
    /// <param name="icon">The icon to be used.</param>
    /// <param name="defaultResult">The default result to be answered by the box.</param>
    /// <param name="flags">Allows various options, such as expanded details</param>
    public MessageBoxResult MessageBox(
      Message message,
      string caption,
      MessageBoxButton button,
      MessageBoxImage icon,
      MessageBoxResult defaultResult = MessageBoxResult.None,
      MessageBoxFlags flags = MessageBoxFlags.None)
    {
      // print the message into the log.
      Add(message);
      return MessageBox(message.Text, caption, message.Detail, button, icon, defaultResult, flags);
    }

    /// <summary>
    /// Displays a message box with the given texts, title and buttons while recording information for logging.
    /// </summary>
    /// <param name="messageBoxText">The short message text.</param>
    /// <param name="caption">The title of the message box.</param>
    /// <param name="messageBoxDetail">The details of the message box.</param>
    /// <param name="help">Path to a help file.</param>
    /// <param name="button">Sets the available buttons.</param>
    /// <param name="icon">The icon to be used.</param>
    /// <param name="defaultResult">The default result to be answered by the box.</param>
    /// <param name="flags">Allows various options, such as expanded details</param>
    public MessageBoxResult MessageBox(string messageBoxText,
      string caption,
      string messageBoxDetail,
      Uri help,
      MessageBoxButton button,
      MessageBoxImage icon,
      MessageBoxResult defaultResult,
      MessageBoxFlags flags = MessageBoxFlags.None)
    {
      if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
      {
        return System.Windows.Application.Current.Dispatcher.Invoke(new Func<MessageBoxResult>(
          () => MessageBox(messageBoxText,
            caption,
            messageBoxDetail,
            help,
            button,
            icon,
            defaultResult,
            flags)
        ));
      }

      // fire the intercept event handler to see if any of them wants to do something
      // instead of showing the message box.
      if (MessageBoxIntercept != null)
      {
        // Unlike the first overload, this path does not log the message, so callers that want a
        // log entry must use the Message overload.
        MessageBoxEventArgs localArgs = new MessageBoxEventArgs(messageBoxText, messageBoxDetail, button, icon,
          defaultResult);
        MessageBoxIntercept(this, localArgs);
        if (localArgs.Answer != MessageBoxResult.None)
        {
          return localArgs.Answer;
        }
      }

      // test to see if ... other outcomes.
      if (IsSuppressingMessageBoxes)
      {
        return defaultResult;
      }

      if (string.IsNullOrEmpty(caption))
      {
        caption = OEMInfo.ApplicationName;
      }

      MessageBox msgbox = new MessageBox(messageBoxText, caption, button, icon, defaultResult) {Details = messageBoxDetail};
      // Tests the ExpandDetails bit, so it works when other flags are combined with it.
      if ((flags & MessageBoxFlags.ExpandDetails) > 0)
      {
        msgbox.ShowDetailsExpanded = true;
      }
      msgbox.Owner = System.Windows.Application.Current.MainWindow;
      // Topmost keeps the box above the owner even when it loses focus.
      msgbox.Topmost = true;
      return msgbox.Show();
    }

    /// <summary>
    /// Displays a message box with the given exception and default caption, button(s), image and default result.
    /// </summary>
    public MessageBoxResult MessageBox(Exception ex,
      string messageBoxText = null,
      string caption = null,
      MessageBoxButton button = MessageBoxButton.OK,
      MessageBoxImage icon = MessageBoxImage.Exclamation,
      MessageBoxResult defaultResult = MessageBoxResult.OK)
    {
      // This exception overload neither logs nor raises MessageBoxIntercept, and ignores the
      // suppression flag.
      if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
      {
        return System.Windows.Application.Current.Dispatcher.Invoke(new Func<MessageBoxResult>(
          () => MessageBox(ex, messageBoxText, caption, button, icon, defaultResult)
        ));
      }
      return FenveZa.UICommon.WPFCustomControls.MessageBox.MessageBox.Show(
        ex,
        messageBoxText,
        caption,
        button,
        icon,
        defaultResult);
    }

    /// <summary>
    /// The message box intercept event is invoked before the message box is displayed.
    /// An event handler can set the Answer parameter of the event arguments if they want
    /// to programatically reply.
    /// </summary>
    public event EventHandler<MessageBoxEventArgs> MessageBoxIntercept;

    #endregion
  }

  /// <summary>
  /// Thrown by LoadFromFile for unparsable XML, a wrong or missing version, or a missing element.
  /// </summary>
  public class FileFormatNotRecognisedException : Exception
  {
  }
}
