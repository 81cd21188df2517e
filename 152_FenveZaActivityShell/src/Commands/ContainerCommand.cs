/*
 * A command that groups child commands fetched from the ICommandManager by ChildType and by this
 * container's Name, keeping only those available for the current sender and parameter. Each
 * availability check rebuilds the child list, so the container is available only when at least one
 * child is. Running the container runs its first child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Core;

namespace FenveZa.ActivityShell.Commands
{
    public abstract class ContainerCommand : Command
    {
        protected ICommandManager _commandManager;
        private List<Command> _children;

        public List<Command> Children 
        { 
            get
            {
                // The list is built lazily with an empty context (null sender and parameter) when
                // it is read before any availability check. The empty list is assigned first so
                // that _children is non-null while BuildChildList runs, and BuildChildList then
                // replaces it.
                if (_children == null)
                {
                    _children = new List<Command>();
                    BuildChildList(new CommandContext());
                }
                return _children;
            }
            protected set
            {
                _children = value;
                RaisePropertyChanged("Children");
            }
        }

        public Type ChildType { get; private set; }

        protected ContainerCommand(string text, string name, Type childtype)
            : base(text, name, typeof(ContainerCommand))
        {
            ChildType = childtype;
            _commandManager = IoC.GetInstance<ICommandManager>();
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // Side effect: every availability check replaces Children and raises its change
            // notification.
            var count = BuildChildList(commandContext);
            return count > 0;
        }

        protected virtual int BuildChildList(CommandContext commandContext)
        {
            var parentname = Name;
            var commands = _commandManager.GetAvailableCommands(ChildType, parentname, commandContext.Sender, commandContext.Parameter, true).ToList();

            var children = new List<Command>();
            var count = 0;
            foreach (var c in commands)
            {
                // Each child's availability context carries this container's Name as its context
                // string.
                var context = c.CreateIsAvailableContext(Name, commandContext.Sender, commandContext.Parameter);
                // Check for current state
                if (c.IsAvailable(context))
                {
                    // Children that are kept receive the current parameter as their Target.
                    c.Target = commandContext.Parameter;
                    children.Add(c);
                    count++;
                }
            }

            Children = children;
            return count;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // With no available children, executing the container does nothing.
            if (Children.Count > 0)
            {
                Children[0].Execute(commandContext);
            }
        }
    }
}
