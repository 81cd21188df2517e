/*
 * Turns the current value of a monitored option-program parameter into a DeviceStatus (caption,
 * tooltip and image) for display. Both classes share the same logic. Each loads caption and
 * tooltip mnemonic lists from the parameter once, in its constructor, and CreateProgramStatus
 * later matches the current integer value against those lists and picks an image by code. Only
 * codes 1, 2 and 3 produce a filled status; every other code yields a status whose three fields
 * are all null.
 */
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
	/// <summary>
	/// Monitors the program state of a standard option program.
	/// </summary>
	internal class MonitoredOptionProgramMci : MonitoredOptionProgram
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Captions matched by value on each status build; the list may be null, which the
		/// null-conditional lookup below tolerates.
		/// </summary>
		private readonly IEnum[] _mnemonicCaptionList;

		private readonly IEnum[] _mnemonicToolTipList;

		public MonitoredOptionProgramMci(int setupMenuNumber, IParameter monitoredParameter)
			: base(setupMenuNumber, monitoredParameter)
		{
			// Both lists are read from the parameter once here, so later status builds reuse them
			// without going back to the parameter.
			this._mnemonicCaptionList = GetMnemonicCaptions(monitoredParameter, setupMenuNumber);
			this._mnemonicToolTipList = GetMnemonicToolTips(monitoredParameter, setupMenuNumber);
		}

		internal override DeviceStatus CreateProgramStatus()
		{
			var currentValue = this.MonitoredValue;
			int statusCode = currentValue.AsInt;
			// The first entry whose Value equals the code wins; with no list or no match, the
			// caption falls back to the number itself, so code 2 with no entry gives "2".
			var mnemonic = this._mnemonicCaptionList?.FirstOrDefault(mc => mc.Value == statusCode);
			string caption = mnemonic != null ? mnemonic.Name : statusCode.ToString();

			// The tooltip has no numeric fallback: a missing list or no match leaves it null.
			var toolTipMnemonic = this._mnemonicToolTipList?.FirstOrDefault(mc => mc.Value == statusCode);
			var toolTip = toolTipMnemonic?.Name;

			string imageFilename;
			switch (statusCode)
			{
				case 1: // stopped
					imageFilename = "UserProgramStopped.png";
					break;
				case 2: // running
					imageFilename = "UserProgramRunning.png";
					break;
				case 3: // exception
					imageFilename = "UserProgramException.png";
					break;
				default:
					// Unknown codes such as 0 or 4 clear the caption and tooltip as well,
					// discarding any mnemonic found above.
					caption = null;
					toolTip = null;
					imageFilename = null;
					break;
			}

			return new DeviceStatus
			{
				Caption = caption,
				ToolTip = toolTip,
				ImageFilename = imageFilename
			};
		}
	}

	/// <summary>
	/// Monitors the program state of an 'applications option' program.
	/// </summary>
	internal class MonitoredOptionProgramApps : MonitoredOptionProgram
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private readonly IEnum[] _mnemonicCaptionList;

		private readonly IEnum[] _mnemonicToolTipList;

		/// <summary>
		/// Loads its mnemonic lists the same way as the other program class; only the derived class
		/// type differs.
		/// </summary>
		public MonitoredOptionProgramApps(int setupMenuNumber, IParameter monitoredParameter)
			: base(setupMenuNumber, monitoredParameter)
		{
			this._mnemonicCaptionList = GetMnemonicCaptions(monitoredParameter, setupMenuNumber);
			this._mnemonicToolTipList = GetMnemonicToolTips(monitoredParameter, setupMenuNumber);
		}

		/// <summary>
		/// Same mapping as the other program class: codes 1 to 3 choose an image, and every other
		/// code returns an all-null status.
		/// </summary>
		internal override DeviceStatus CreateProgramStatus()
		{
			var currentValue = this.MonitoredValue;
			int statusCode = currentValue.AsInt;
			var mnemonic = this._mnemonicCaptionList?.FirstOrDefault(mc => mc.Value == statusCode);
			string caption = mnemonic != null ? mnemonic.Name : statusCode.ToString();

			var toolTipMnemonic = this._mnemonicToolTipList?.FirstOrDefault(mc => mc.Value == statusCode);
			var toolTip = toolTipMnemonic?.Name;

			string imageFilename;
			switch (statusCode)
			{
				case 1: // stopped
					imageFilename = "UserProgramStopped.png";
					break;
				case 2: // running
					imageFilename = "UserProgramRunning.png";
					break;
				case 3: // exception
					imageFilename = "UserProgramException.png";
					break;
				default:
					caption = null;
					toolTip = null;
					imageFilename = null;
					break;
			}

			return new DeviceStatus
			{
				Caption = caption,
				ToolTip = toolTip,
				ImageFilename = imageFilename
			};
		}
	}
}
