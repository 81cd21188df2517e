/*
 * Selection item for a pump control type. Its text comes from the HVAC resources, and its icon
 * comes from an embedded asset named by the type identifier and the selected value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using NLog;
using FenveZa.Common.Utils;

namespace FenveZa.GuidedSetup.HVAC.DataModel.SelectionDataModel
{
	public sealed class ControlModeSelectionDataModel : SelectionDataModel<
		PumpControlType>
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public ControlModeSelectionDataModel(
			PumpControlType selectionType,
			Dictionary<PumpControlType, bool> selectionTypeMap)
			: base(
				selectionType,
				Resources.ResourceManager,
				selectionTypeMap)
		{
		}

		public override ImageSource ImageIcon
		{
			get
			{
				// Each read creates a new bitmap. If that throws, for example for a missing asset,
				// the message is logged and null is returned, so the item shows no icon.
				var uri = PackUriHelper.CreateAssemblyRelativeUri($"/Assets/{TypeIdentifier}{SelectionControlType}.png");

				try
				{
					return new System.Windows.Media.Imaging.BitmapImage(uri);
				}
				catch (Exception exception)
				{
					Logger.Error(exception.Message);
					return null;
				}
			}
		}
	}
}
