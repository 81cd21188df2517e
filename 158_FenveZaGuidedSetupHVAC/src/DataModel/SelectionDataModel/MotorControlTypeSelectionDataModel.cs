/*
 * Selection item for a motor control type. Its captions are resolved through the HVAC resource
 * manager, and its icon is an assembly asset whose file name joins the type identifier and the
 * selected value.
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
	public sealed class MotorControlTypeSelectionDataModel : SelectionDataModel<
		MotorControlType>
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public MotorControlTypeSelectionDataModel(
			MotorControlType selectionControlType,
			Dictionary<MotorControlType, bool> selectionTypeMap)
			: base(
				selectionControlType,
				Resources.ResourceManager,
				selectionTypeMap)
		{
		}

		public override ImageSource ImageIcon
		{
			get
			{
				// Nothing is cached, so every read builds the bitmap again. Any exception from
				// loading is logged and yields null instead of propagating to the view.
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
