/*
 * Keeps FileMenu usable as a deprecated alias of Menu, adding no behavior.
 */
using System;
using System.Collections.Generic;
using FenveZa.Properties;
using FenveZa.Menus;

namespace FenveZa.Parameters
{
    [Obsolete("Please use Menu instead.")]
    public class FileMenu : Menu
    {
        /// <summary>
        /// Each constructor hands its arguments unchanged to the matching Menu constructor.
        /// </summary>
        public FileMenu(int menuNumber, string caption = "") : base(menuNumber, caption)
        {
        }

        public FileMenu(int menuNumber, IMenu mnu) : base(menuNumber, mnu)
        {
        }

        public FileMenu(int menuNumber, List<IParameter> pars) : base(menuNumber, pars)
        {
        }
    }
}
