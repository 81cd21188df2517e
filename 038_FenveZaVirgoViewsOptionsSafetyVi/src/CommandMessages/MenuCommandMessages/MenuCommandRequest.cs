using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.MenuCommandMessages
{
    /// <summary>
    /// A keypad (menu) command for the safety module, sent through the option's setup menu: the protected
    /// command id goes into the command data parameters, then the command code into the command semaphore,
    /// which the module answers in place (see <see cref="SetupMenuManager"/>).
    /// </summary>
    internal class MenuCommandRequest
    {
        public MenuCommandRequest(MenuCommandCode commandCode, CidWrapper cidWrapper)
        {
            CommandCode = commandCode;
            CidWrapper = cidWrapper;
        }

        public MenuCommandCode CommandCode { get; }

        public CidWrapper CidWrapper { get; }

        /// <summary>
        /// Writes the command to the module. False when the setup menu lacks a command parameter or a write fails.
        /// </summary>
        public bool Send(SetupMenuManager setupMenuManager)
        {
            uint[] words = CidWrapper?.CreateMessageIntegers() ?? new uint[0];
            if (setupMenuManager.CommandSemaphoreParameter == null || setupMenuManager.CommandDataParameters.Count < words.Length)
            {
                return false;
            }

            for (int i = 0; i < words.Length; i++)
            {
                if (!PValue.IsValueStatusOk(setupMenuManager.CommandDataParameters[i].SetValue(new PValue((decimal)words[i]))))
                {
                    return false;
                }
            }

            return PValue.IsValueStatusOk(setupMenuManager.CommandSemaphoreParameter.SetValue(new PValue((decimal)((uint)CommandCode & 0x7F))));
        }
    }
}
