/*
 * Parameter and menu help is shown through an optional imported help panel. An object counts as
 * having help only when it is an IParameter or IMenu and a panel was supplied. ShowHelp uses that
 * same check, passes the object to the panel, shows it and reports success.
 */
using System;
using FenveZa.Services.Help;
using System.ComponentModel.Composition;
using FenveZa.Menus;
using FenveZa.Parameters;

namespace FenveZa.Services.Database.MarvinDeviceData.Help
{
	[Export(typeof(IHelpProvider))]
	public class MarvinHelpProvider : IHelpProvider
	{
		#region Fields

		/// <summary>
		/// AllowDefault lets composition succeed without a matching export, which leaves this null;
		/// every availability check then returns false.
		/// </summary>
		[Import("Help.Parameter", AllowDefault = true)] private IHelpPanel _helpPanel;

		#endregion

		#region IHelpProvider Members

		/// <inheritDoc />
		public string Name
		{
			get { return "MarvinParameterHelpProvider"; }
		}

		/// <inheritDoc />
		public bool IsHelpAvailableForObject(object obj)
		{
			// Only handle parameters
			return ((obj is IParameter || obj is IMenu) && _helpPanel != null);
		}

		/// <inheritDoc />
		public bool IsCacheable(Type type)
		{
			// This is an exact type comparison, so a concrete class implementing IParameter does
			// not match here, unlike the is-test in IsHelpAvailableForObject.
			return type == typeof(IParameter) || type == typeof(IMenu);
		}

		/// <inheritDoc />
		public int Priority
		{
			get { return 0; }
		}

		/// <inheritDoc />
		public string UriScheme
		{
			get { return "par-help"; }
		}

		/// <inheritDoc />
		public bool ShowHelp(object obj)
		{
			if (IsHelpAvailableForObject(obj))
			{
				_helpPanel.HelpObject = obj;
				_helpPanel.Show();
				return true;
			}

			return false;
		}
		#endregion
	}
}
