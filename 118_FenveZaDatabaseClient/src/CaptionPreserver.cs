/*
 * Snapshots menu and parameter caption and keypad text from an existing device, then writes that
 * text back onto another device. Preserve walks the given menu numbers and keeps only menus
 * present both on the existing device and in the file value provider. For each kept menu it
 * records the menu's text and that of every parameter whose type, limits and access flags match on
 * both sides. Restore must follow Preserve: it replays the shared _menuList onto a device, looking
 * menus and parameters up again by number and skipping any that are missing.
 */
using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;

namespace FenveZa.DatabaseClient
{
    internal class CaptionPreserver
    {
        /// <summary>
        /// Filled by Preserve and read by Restore; each Preserve call that has a provider replaces
        /// its contents.
        /// </summary>
        private List<MenuInfo> _menuList = new List<MenuInfo>();

        private class MenuInfo
        {
            public int Number { get; set; }
            public string Caption { get; set; }
            public string Keypad { get; set; }
            public List<ParameterInfo> Parameters { get; set; }
        }

        private class ParameterInfo
        {
            public int Number { get; set; }
            public string Caption { get; set; }
            public string Keypad { get; set; }
            public PValue? Value { get; set; }
        }

        /// <summary>
        /// Returns at once when fileValueProvider is null, leaving the list from any earlier call
        /// in place.
        /// </summary>
        public void Preserve(IEnumerable<int> menuNumbers, IDevice existing, Parameters.Values.IFileValueProvider fileValueProvider)
        {
            if (fileValueProvider == null)
                return;

            _menuList.Clear();

            foreach (var number in menuNumbers)
            {
                var existingMenu = existing.Menu(number);
                var newMenu = fileValueProvider.Menu(number);

                // A menu's caption and keypad are recorded whenever the menu exists on both sides,
                // even if none of its parameters pass the check below.
                if (existingMenu != null && newMenu != null)
                {
                    var menuInfo = new MenuInfo { Number = number, Caption = existingMenu.Caption, Keypad = existingMenu.Keypad, Parameters = new List<ParameterInfo>() };
                    _menuList.Add(menuInfo);

                    foreach (var parameterNumber in existingMenu.ParameterNumbers)
                    {
                        var existingParameter = existingMenu.Parameter(parameterNumber);
                        var newParameter = newMenu.Parameter(parameterNumber);

                        // Captions are not compared, so a parameter is kept only when its
                        // definition is unchanged; for example, a maximum of 100 on the device and
                        // 200 in the file drops it.
                        if (existingParameter != null && newParameter != null
                            && newParameter.Type == existingParameter.Type
                            && newParameter.Maximum == existingParameter.Maximum
                            && newParameter.Minimum == existingParameter.Minimum
                            && newParameter.Readable == existingParameter.Readable
                            && newParameter.Writeable == existingParameter.Writeable
                            && newParameter.PseudoReadOnly == existingParameter.PseudoReadOnly)
                        {
                            var parameterInfo = new ParameterInfo
                            {
                                Number = parameterNumber,
                                Caption = existingParameter.Caption,
                                Keypad = existingParameter.Keypad
                            };

                            // The value is captured only when the existing device reads its values
                            // from a parameter file; otherwise Value stays null and Restore leaves
                            // the parameter's value alone.
                            if (existing.ValueProvider is Parameters.IParameterFile)
                            {
                                parameterInfo.Value = existingParameter.Value;
                            }

                            menuInfo.Parameters.Add(parameterInfo);
                        }
                    }
                }
            }
        }

        public void Restore(IDevice device)
        {
            foreach (var menuInfo in _menuList)
            {
                var menu = device.Menu(menuInfo.Number);
                if (menu != null)
                {
                    menu.Caption = menuInfo.Caption;
                    menu.Keypad = menuInfo.Keypad;

                    foreach (var parameterInfo in menuInfo.Parameters)
                    {
                        var parameter = menu.Parameter(parameterInfo.Number);
                        if (parameter != null)
                        {
                            parameter.Caption = parameterInfo.Caption;
                            parameter.Keypad = parameterInfo.Keypad;
                            if (parameterInfo.Value.HasValue)
                            {
                                parameter.Value = parameterInfo.Value.Value;
                            }
                        }
                    }
                }
            }
        }
    }
}
