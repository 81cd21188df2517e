using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FenveZa.ActivityShell.Application.Activities;

namespace FenveZa.ActivityShell.Commands
{
   /// <summary>
   /// A static Manager to create RoutedCommands. The RoutedCommand is an MS routing of keyboard and mouse events to an event argument.
   /// If you create a new Command or command set.  Make sure you add it to the bindings collection in the main window so it will be able to 
   /// be activated.
   /// 
   ///  This also allows us to bind new menu item and button commands, because the button implements ICommandSource as an abstracttion 
   ///  of an event argument so all we need to do is TestCheck CanExecute.
   /// </summary>
   [Export(typeof(ICommandManager))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class CommandManager : ICommandManager, IPartImportsSatisfiedNotification
   {
      #region Events

      /// <summary>An event for binding added</summary>
      internal event EventHandler<BindingAddRemoveEventArgs> InternalBindingAdded;

      /// <summary>An event for binding removed</summary>
      internal event EventHandler<BindingAddRemoveEventArgs> InternalBindingRemoved;

      #endregion

      #region Public Events

      /// <summary>An event for binding added</summary>
      public event EventHandler<BindingAddRemoveEventArgs> BindingAdded
      {
         add => this.InternalBindingAdded += value;
         remove => this.InternalBindingAdded -= value;
      }

      /// <summary>An event for binding removed</summary>
      public event EventHandler<BindingAddRemoveEventArgs> BindingRemoved
      {
         add => this.InternalBindingRemoved += value;
         remove => this.InternalBindingRemoved -= value;
      }

      #endregion

      #region Fields

      /// <summary>Reference for the commands.</summary>
      private readonly CommandCollection _commands = new CommandCollection();

      /// <summary>Reference for the bindings.</summary>
      private readonly CommandBindingCollection _bindings = new CommandBindingCollection();

      [ImportMany]
      private IEnumerable<Command> _importedCommands;

      [Import]
      private IActivityManager _activityManager;

      [Import]
      private IActivitySwitcher _activitySwitcher;

      private IEnumerable<Command> _supportedCommands;

      #endregion
      #region Properties

      /// <summary>
      /// Sorted view built on first use and cached; every path that changes _commands or
      /// _supportedCommands must reset _orderedCommands to null or stale results are returned.
      /// </summary>
      private IEnumerable<Command> OrderedCommands => _orderedCommands ?? (_orderedCommands = this._supportedCommands.OrderBy(c => c.SortIndex));
      private IEnumerable<Command> _orderedCommands;

      /// <summary>Accessor for the Commands</summary>
      public CommandCollection Commands
      {
         get { return this._commands; }
      }

      /// <summary>Accessor for the Bindings</summary>
      public CommandBindingCollection Bindings
      {
         get { return this._bindings; }
      }

      #endregion
      #region GetAvailableCommands Methods

      /// <summary>
      ///  Returns a Command Collection of available commands
      /// </summary>
      /// <param name="context"></param>
      /// <param name="withSeparators"></param>
      /// <returns></returns>
      public IEnumerable<Command> GetAvailableCommands(CommandContext context, bool withSeparators = false)
      {
         IEnumerable<Command> OutputCommands = OrderedCommands.Where(c => c.IsAvailable(context));
         if (withSeparators == false)
         {
            return OutputCommands;
         }

         //make a dictionary of available commands
         var OutputSubset = new Dictionary<Type, List<Command>>();
         foreach (var cmd in OutputCommands.Where(cmd => cmd != null))
         {
            // Groups by the immediate base type of each command, so commands sharing a base class
            // end up between the same pair of separators.
            if (OutputSubset.ContainsKey(cmd.GetType().BaseType))
            {
               OutputSubset[cmd.GetType().BaseType].Add(cmd);
            }
            else
            {
               OutputSubset.Add(cmd.GetType().BaseType, new List<Command> {cmd});
            }
         }

         var ReturnCommands = new List<Command>();
         // With no available commands the list stays empty, which keeps the index of the last
         // element from going out of range.
         if (OutputSubset.Count > 0)
         {
            // Groups come out in the order each base type was first met in the sorted sequence, so
            // a group sits where its lowest SortIndex member falls.
            foreach (var outputKey in OutputSubset)
            {
               ReturnCommands.AddRange(outputKey.Value);
               // A separator follows every group, and the last one is dropped below; for groups
               // A(2) and B(1) the result is A, A, separator, B.
               ReturnCommands.Add(new SeparatorCommand());
            }

            if (ReturnCommands[ReturnCommands.Count - 1].GetType() == typeof (SeparatorCommand))
            {
               ReturnCommands.RemoveAt(ReturnCommands.Count - 1);
            }
         }

         return ReturnCommands;
      }

      public IEnumerable<Command> GetAvailableCommands(string context, object sender, object parameter, bool withSeparators = false)
      {
         var listOutput = new List<Command>();

         // Container commands are left out here, and each command builds its own availability
         // context from the string context, sender and parameter.
         var resultCommands = from cmd in OrderedCommands
                              where !(cmd is ContainerCommand)
                              select new {cmd, cmdContext = cmd.CreateIsAvailableContext(context, sender, parameter)} into b
                              where b.cmd.IsAvailable(b.cmdContext)
                              select b.cmd;

         foreach (var cmd in resultCommands)
         {
            // Target is set on the shared command instance itself, so a later query with another
            // parameter overwrites it for every earlier caller.
            cmd.Target = parameter;
            listOutput.Add(cmd);
         }

         if (withSeparators == false)
         {
            return listOutput;
         }

         //make a dictionary of available commands
         var OutputSubset = new Dictionary<Type, List<Command>>();
         foreach (var cmd in listOutput.Where(cmd => cmd != null))
         {
            if (OutputSubset.ContainsKey(cmd.GetType().BaseType))
            {
               OutputSubset[cmd.GetType().BaseType].Add(cmd);
            }
            else
            {
               OutputSubset.Add(cmd.GetType().BaseType, new List<Command> {cmd});
            }
         }

         var ReturnCommands = new List<Command>();
         if (OutputSubset.Count > 0)
         {
            foreach (var outputKey in OutputSubset)
            {
               ReturnCommands.AddRange(outputKey.Value);
               ReturnCommands.Add(new SeparatorCommand());
            }

            if (ReturnCommands[ReturnCommands.Count - 1].GetType() == typeof (SeparatorCommand))
            {
               ReturnCommands.RemoveAt(ReturnCommands.Count - 1);
            }
         }

         return ReturnCommands;
      }

      /// <summary>
      /// Gets the available commands.
      /// </summary>
      /// <param name="commandType">Type of the command.</param>
      /// <param name="context">The context.</param>
      /// <param name="Sender">The sender.</param>
      /// <param name="Parameter">The parameter.</param>
      /// <param name="withSeparators">if set to <c>true</c> [with separators].</param>
      /// <returns></returns>
      public IEnumerable<Command> GetAvailableCommands(Type commandType, string context, object Sender,
                                                       object Parameter, bool withSeparators = false)
      {
         //Get all of the commands of Type
         var commandsOfType = GetAvailableCommands(commandType).ToList();
         var listOutput = new List<Command>();
         var outputSubset = new Dictionary<Type, List<Command>>();
         // Keeps the order from GetAvailableCommands(Type), then filters by availability in the
         // given context and, when separators are requested, groups by base type as the other overloads do.
         foreach (var cmd in from cmd in commandsOfType
                             select new {cmd, cmdcontext = cmd.CreateIsAvailableContext(context, Sender, Parameter)} into b
                             where b.cmd.IsAvailable(b.cmdcontext)
                             select b.cmd)
         {
            cmd.Target = Parameter;
            if (withSeparators == false)
            {
               listOutput.Add(cmd);
               continue;
            }
            if (outputSubset.ContainsKey(cmd.GetType().BaseType))
            {
               outputSubset[cmd.GetType().BaseType].Add(cmd);
            }
            else
            {
               outputSubset.Add(cmd.GetType().BaseType, new List<Command> {cmd});
            }
         }
         if (outputSubset.Count > 0)
         {
            foreach (var outputKey in outputSubset)
            {
               listOutput.AddRange(outputKey.Value);
               listOutput.Add(new SeparatorCommand());
            }

            if (listOutput[listOutput.Count - 1].GetType() == typeof (SeparatorCommand))
            {
               listOutput.RemoveAt(listOutput.Count - 1);
            }
         }


         return listOutput;
      }


      /// <summary>
      /// Gets the available commands.
      /// </summary>
      /// <param name="type">The type.</param>
      /// <returns></returns>
      public IEnumerable<Command> GetAvailableCommands(Type type)
      {
         var outputList = new List<Command>();
         foreach (var command in OrderedCommands)
         {
            // Adds the command once if its runtime type implements the requested interface; the
            // Where on interfaces yields at most one match per command.
            outputList.AddRange(command.GetType().GetInterfaces().Where(i => i == type).Select(i => command));
         }

         // Falls back to matching OwnerType only when no command implements the type, so the two
         // lookups never mix.
         if (outputList.Count < 1)
         {
            // The fallback reads _supportedCommands directly and sorts again, giving the same
            // order OrderedCommands would.
            outputList.AddRange(_supportedCommands.Where(c => c.OwnerType == type).OrderBy(c => c.SortIndex));
         }

         return outputList;
      }

      /// <summary>
      /// Gets the name of the command.
      /// </summary>
      /// <param name="commandName">Name of the command.</param>
      /// <returns></returns>
      public Command GetCommandByName(string commandName)
      {
         // Searches only commands supported by the current activity; returns null when none
         // matches or when several share a name only the first in list order counts.
         return _supportedCommands.FirstOrDefault(c => c.Name == commandName);
      }

      /// <summary>
      /// Gets the default command.
      /// </summary>
      /// <param name="context">The context.</param>
      /// <param name="sender">The sender.</param>
      /// <param name="parameter">The parameter.</param>
      /// <returns></returns>
      public Command GetDefaultCommand(string context, object sender, object parameter)
      {
         var cmds = GetAvailableCommands(context, sender, parameter);

         // First in SortIndex order, or null when nothing is available.
         var command = cmds.FirstOrDefault();

         return command;
      }

      /// <summary>
      /// Gets the default command.
      /// </summary>
      /// <param name="commandType">Type of the command.</param>
      /// <param name="context">The context.</param>
      /// <param name="sender">The sender.</param>
      /// <param name="parameter">The parameter.</param>
      /// <returns></returns>
      public Command GetDefaultCommand(Type commandType, string context, object sender, object parameter)
      {
         var cmds = GetAvailableCommands(commandType, context, sender, parameter);

         var command = cmds.FirstOrDefault();

         return command;
      }

      /// <summary>
      /// Gets the default command.
      /// </summary>
      /// <param name="context">The context.</param>
      /// <returns></returns>
      public Command GetDefaultCommand(CommandContext context)
      {
         // Same rule as the string overload: the lowest SortIndex non-container command that is
         // available.
         return OrderedCommands.Where(c => !(c is ContainerCommand))
                               .FirstOrDefault(c => c.IsAvailable(context));
      }

      #endregion

      #region Add / Remove Methods

      /// <summary>
      /// Adds the specified command.
      /// </summary>
      /// <param name="command">The command.</param>
      public void Add(Command command)
      {
         this.AddCommand(command);
      }

      /// <summary>
      /// Adds the range.
      /// </summary>
      /// <param name="commands">The commands.</param>
      public void AddRange(CommandCollection commands)
      {
         this.AddCommands(commands);
      }

      /// <summary>
      /// Removes the specified command.
      /// </summary>
      /// <param name="command">The command.</param>
      public void Remove(Command command)
      {
         this.RemoveCommand(command);
      }

      /// <summary>
      /// Removes the range.
      /// </summary>
      /// <param name="commands">The commands.</param>
      public void RemoveRange(CommandCollection commands)
      {
         // Checked before the loop so a null collection fails before any command is removed.
         if (commands == null)
         {
            throw new ArgumentNullException("commands");
         }

         foreach (Command c in commands)
         {
            this.Remove(c);
         }
      }
      #endregion

      #region AddCommand Command RemoveCommand Methods

      /// <summary>
      /// Adds the Commands. Used for bulk adds.
      /// </summary>
      /// <param name="commands">The commands.</param>
      private void AddCommands(CommandCollection commands)
      {
         if (commands == null)
         {
            throw new ArgumentNullException("commands");
         }

         foreach (Command c in commands)
         {
            this.AddCommand(c);
         }
      }

      /// <summary>
      /// Adds the specified command.
      /// </summary>
      /// <param name="command">The command.</param>
      private void AddCommand(Command command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         // The command is stored and given one binding that routes both Execute and CanExecute
         // back to this manager.
         this._commands.Add(command);
         var commandBinding = new CommandBinding(command,
                                                           new ExecutedRoutedEventHandler(this.CommandBindingExecuted),
                                                           new CanExecuteRoutedEventHandler(this.CommandBindingCanExecute));
         this._bindings.Add(commandBinding);
         
         // Subscribers, such as the main window, attach this binding so the command can be
         // activated by input.
         if (InternalBindingAdded != null)
         {
            InternalBindingAdded(this, new BindingAddRemoveEventArgs(commandBinding));
         }
         // Resets the sorted cache; _supportedCommands itself is lazy and picks up the new command
         // on the next enumeration.
         _orderedCommands = null;
      }

      /// <summary>
      /// Removes the command.
      /// </summary>
      /// <param name="command">The command.</param>
      private void RemoveCommand(Command command)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }

         this._commands.Remove(command);

         // Finds the first binding whose command is this instance; a command added twice leaves
         // its second binding in place.
         var foundBinding = _bindings
                                 .Cast<object>()
                                 .Select(b => b as CommandBinding)
                                 .Where(cb => cb != null)
                                 .FirstOrDefault(cb => cb.Command == command);

         //only remove the bindings if we found the binding
         if (foundBinding != null)
         {
            this._bindings.Remove(foundBinding);
            if (InternalBindingRemoved != null)
            {
               InternalBindingRemoved(this, new BindingAddRemoveEventArgs(foundBinding));
            }
         }
         // Reset even when no binding was found, since _commands has still changed.
         _orderedCommands = null;
      }

      #endregion

      #region CommandBindingCanExecute CommandBindingExecuted Methods

      /// <summary>
      /// Determines whether this command can execute.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
      private void CommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         //look for our own command binding because we created them
         var command = e.Command as Command;
         if (command == null)
         {
            return;
         }
         // Ignores routed commands that this manager does not own, leaving them unhandled for
         // other bindings.
         if (_commands.Contains(command) == false)
         {
            return;
         }


         // A null context leaves CanExecute false and unhandled, so the event keeps routing.
         using (var context = command.CreateExecutionContext(sender, e.Parameter))
         {
            if (context == null)
            {
               return;
            }

            e.CanExecute = command.CanExecute(context);
            // Marks the event handled so no outer binding overrides this answer.
            e.Handled = true;
         }
      }

      /// <summary>
      /// This is called by the command binding for special controls buttons or menu items.
      /// 
      /// Since this is a public implementation of	ICommandManager, we want to check if this 
      /// is the command we are looking for.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
      private void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         //look for our own command binding because we created them
         var command = e.Command as Command;
         if (command == null)
         {
            return;
         }
         if (_commands.Contains(command) == false)
         {
            return;
         }

         // Unlike the CanExecute path, no null check is made here; the using statement accepts
         // null and skips disposal.
         var context = command.CreateExecutionContext(sender, e.Parameter);

         using (context)
         {
            command.Execute(context);
         }
      }


      #endregion
   
      #region IPartImportsSatisfiedNotification Members

      /// <summary>
      /// called when all MEF Imports have been resolved
      /// </summary>
      public void OnImportsSatisfied()
      {
         // All imported commands are registered before the default activity is chosen so the first
         // supported set can see them.
         foreach (var command in this._importedCommands)
         {
            this.AddCommand(command);
         }

         SetDefaultActivity();
         // Subscribed after the default is set, so the first activity switch replaces the
         // supported set built here.
         _activitySwitcher.ActivitySwitching += OnActivitySwitcher_ActivitySwitching;
      }

      /// <summary>
      /// Selects the supported commands for the default activity 
      /// </summary>
      private void SetDefaultActivity()
      {
         this.ChangeActivityName(_activityManager.DefaultActivity.ActivityId);
      }

      /// <summary>
      /// Determines which commands are working in the current activity and which aren't  
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnActivitySwitcher_ActivitySwitching(object sender, ActivitySwitchingEventArgs e)
      {
         ChangeActivityName(e.NewActivityId);
      }

      /// <summary>
      /// Selects the commands that can currently work with the activity  
      /// </summary>
      /// <param name="activityId"></param>
      private void ChangeActivityName(string activityId)
      {
         // Only the text after the last '.' is matched against IsSupported, so an id with no dot
         // is used whole; a null id throws here.
         var currentActivityName = activityId.Split('.').Last();
         // Lazy query over _commands: it is re-evaluated on each enumeration, so commands added
         // after a switch still appear if they support the current activity.
         _supportedCommands = _commands.Where(c => c.IsSupported(currentActivityName));
         // Drops the cached order so the next read sorts the new supported set.
         _orderedCommands = null;
      }
      #endregion
   }
}
