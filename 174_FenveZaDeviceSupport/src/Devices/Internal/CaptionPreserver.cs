/*
 * Copies menu and parameter captions and keypad values from an existing device so they can be
 * written back onto another device later. Parameter values are copied too, but only when the
 * existing device's values come from a parameter file. Preserve fills _menuList from menus found
 * both on the existing device and in the file value provider. Restore replays that list onto the
 * device it is given, so it only has an effect after a Preserve call.
 */
using System;
using System.Collections.Generic;

using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Devices.Internal
{
    #region CaptionPreserver class

    internal class CaptionPreserver
    {
        #region MenuInfo class

        /// <summary>
        /// Snapshot of one menu: Number is the key Restore uses to find the menu again, and
        /// Parameters holds only the parameters that passed the compatibility check in Preserve.
        /// </summary>
        private class MenuInfo
        {
            public int Number { get; set; }

            public string Caption { get; set; }

            public string Keypad { get; set; }

            public List<ParameterInfo> Parameters { get; set; }
        }

        #endregion


        #region ParameterInfo class

        private class ParameterInfo
        {
            public int Number { get; set; }

            public string Caption { get; set; }

            public string Keypad { get; set; }

            /// <summary>
            /// Stays null unless the existing device's value provider is an IParameterFile; a null
            /// value tells Restore to leave that parameter's value as the device already has it.
            /// </summary>
            public PValue? Value { get; set; }
        }

        #endregion


        #region Private fields

        /// <summary>
        /// Filled by Preserve and read by Restore; it is cleared at the start of each Preserve call
        /// that has a non-null provider.
        /// </summary>
        private List<MenuInfo> _menuList = new List<MenuInfo>();

        #endregion

        #region Public methods

        public void Preserve(IEnumerable<int> menuNumbers, IDevice existing, IFileValueProvider fileValueProvider)
        {
            // A null provider returns before the list is cleared, so whatever an earlier call
            // captured is kept for Restore.
            if (fileValueProvider == null)
                return;

            _menuList.Clear();
            foreach (var menuNumber in menuNumbers)
            {
                var oldMenu = existing.Menu(menuNumber);
                var newMenu = fileValueProvider.Menu(menuNumber);
                if ((oldMenu == null) || (newMenu == null))
                    continue;
                var menuInfo = new MenuInfo()
                {
                    Number = menuNumber,
                    Caption = oldMenu.Caption,
                    Keypad = oldMenu.Keypad,
                    Parameters = new List<ParameterInfo>()
                };
                // The menu is recorded even if none of its parameters qualify, so its caption and
                // keypad are still restored.
                _menuList.Add(menuInfo);
                foreach (var parameterNumber in oldMenu.ParameterNumbers)
                {
                    var oldParameter = oldMenu.Parameter(parameterNumber);
                    var newParameter = newMenu.Parameter(parameterNumber);
                    if ((oldParameter == null) || (newParameter == null))
                        continue;
                    // A parameter whose type, range or access flags differ in the new file is not
                    // preserved at all, not even its caption or keypad.
                    if ((newParameter.Type != oldParameter.Type)
                        || (newParameter.Maximum != oldParameter.Maximum)
                        || (newParameter.Minimum != oldParameter.Minimum)
                        || (newParameter.Readable != oldParameter.Readable)
                        || (newParameter.Writeable != oldParameter.Writeable)
                        || (newParameter.PseudoReadOnly != oldParameter.PseudoReadOnly))
                        continue;
                    var parameterInfo = new ParameterInfo()
                    {
                        Number = parameterNumber,
                        Caption = oldParameter.Caption,
                        Keypad = oldParameter.Keypad
                    };
                    if (existing.ValueProvider is IParameterFile)
                        parameterInfo.Value = oldParameter.Value;
                    menuInfo.Parameters.Add(parameterInfo);
                }
            }
        }

        public void Restore(IDevice device)
        {
            foreach (var menuInfo in _menuList)
            {
                // Menus or parameters absent from the target device are skipped rather than
                // created.
                var menu = device.Menu(menuInfo.Number);
                if (menu == null)
                    continue;

                menu.Caption = menuInfo.Caption;
                menu.Keypad = menuInfo.Keypad;
                foreach (var parameterInfo in menuInfo.Parameters)
                {
                    var parameter = menu.Parameter(parameterInfo.Number);
                    if (parameter == null)
                        continue;

                    parameter.Caption = parameterInfo.Caption;
                    parameter.Keypad = parameterInfo.Keypad;
                    if (parameterInfo.Value.HasValue)
                        parameter.Value = (PValue)parameterInfo.Value;
                }
            }
        }

        #endregion
    }

    #endregion
}
