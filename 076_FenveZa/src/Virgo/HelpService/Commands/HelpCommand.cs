/*
 * Base for help commands that supplies the help service from the IoC container. The constructor
 * tries to fetch it at once. If the field is still null later, the getter asks the container again
 * on first use. The setter lets the service be replaced.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using System;
using IHelpService = FenveZa.Services.Help.IHelpService;

namespace FenveZa.Virgo.HelpService.Commands {
    public abstract class HelpCommand : Command {

        public HelpCommand(string text, string name, Type type, string tooltip) : base(text, name, type, tooltip) {
            this._helpService = IoC.TryGetInstance<IHelpService>();
        }

        private IHelpService _helpService;

        protected IHelpService HelpService {
            get {
                if (this._helpService == null)
                    this._helpService = IoC.GetInstance<IHelpService>();
                return _helpService;
            }
            set {
                _helpService = value;
            }
        }
    }
}
