using System.Collections.Generic;
using System.Linq;
using FenveZa.Menus;
using FenveZa.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    /// <summary>
    /// Finds the safety module's state, code, signature and command parameters in the option's setup menu.
    /// </summary>
    /// <remarks>
    /// The setup menu's layout is given nowhere in the project; the parameter names here are chosen. A
    /// parameter the menu lacks is null (the signature and command data lists hold those the menu has).
    /// A menu command is sent by writing the protected command id, as 32-bit words, to the command data
    /// parameters and then the command code (7 bits) to the command semaphore; the module answers in the
    /// semaphore by setting bit 7 with the code it completed in bits 0-6 and its signed result in bits 8-15.
    /// </remarks>
    internal class SetupMenuManager
    {
        /// <summary>The number of 16-bit parameters the 64-bit configuration signature is read from.</summary>
        internal const int ConfigSignatureParameterCount = 4;

        /// <summary>The number of 32-bit command data parameters (a protected command id is 32 bytes).</summary>
        internal const int CommandDataParameterCount = 8;

        public SetupMenuManager(IMenu setupMenu)
        {
            SetupMenu = setupMenu;
            SafetyModeParameter = setupMenu.Parameter("SafetyMode");
            SafetyStateParameter = setupMenu.Parameter("SafetyState");
            AlarmParameter = setupMenu.Parameter("AlarmState");
            LastAlarmParameter = setupMenu.Parameter("LastAlarmCode");
            LastFaultParameter = setupMenu.Parameter("LastFaultCode");
            ModuleTripCodeParameter = setupMenu.Parameter("ModuleTripCode");
            RoundTripCodeParameter = setupMenu.Parameter("RoundTripCode");
            CommandSemaphoreParameter = setupMenu.Parameter("CommandSemaphore");
            ConfigSignatureParameters = Numbered(setupMenu, "ConfigSignature", ConfigSignatureParameterCount).ToArray();
            CommandDataParameters = Numbered(setupMenu, "CommandData", CommandDataParameterCount).ToList();
        }

        public IMenu SetupMenu { get; }

        /// <summary>The module's mode (see <see cref="SafetyMode"/>).</summary>
        public IParameter SafetyModeParameter { get; }

        /// <summary>The module's state (see <see cref="SafetyState"/>).</summary>
        public IParameter SafetyStateParameter { get; }

        /// <summary>The module's alarm state; 2 is in alarm.</summary>
        public IParameter AlarmParameter { get; }

        public IParameter LastAlarmParameter { get; }

        public IParameter LastFaultParameter { get; }

        public IParameter ModuleTripCodeParameter { get; }

        /// <summary>The code the module shows on its keypad for the user to enter (identity verification).</summary>
        public IParameter RoundTripCodeParameter { get; }

        public IParameter CommandSemaphoreParameter { get; }

        /// <summary>The configuration signature's four 16-bit parts, most significant first.</summary>
        public IParameter[] ConfigSignatureParameters { get; }

        public IList<IParameter> CommandDataParameters { get; }

        private static IEnumerable<IParameter> Numbered(IMenu menu, string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => menu.Parameter(name + i)).Where(p => p != null);
        }
    }
}
