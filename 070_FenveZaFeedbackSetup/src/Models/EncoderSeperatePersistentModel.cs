/*
 * Saves and restores which encoder is selected on each position interface. EncodersSetting is
 * built from a device collection: for every interface it looks up the device at the same location
 * and records that device's selected feedback as a plain PositionInterfaceSetting. The static
 * PersistentEncodersSettingModel turns this object into XML and stores it under one global
 * settings key, then reads it back the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ViewModels;

namespace FenveZa.FeedbackSetup.Models
{
	public class PositionInterfaceSetting
	{
		public int InterfaceIndex { get; set; }
		public string Manufacturer { get; set; }
		public string Model { get; set; }
		public string Uid { get; set; }
		public bool InUse { get; set; }


		private PositionInterfaceSetting()
		{
		}

		public PositionInterfaceSetting(PositionInterfaceViewModel interfaceViewModel, Mechanical.Feedback.IEncoderMotorFeedback encoder)
		{
			InterfaceIndex = interfaceViewModel.PositionInterfaceLocation.ParValueAsInt;
			InUse = interfaceViewModel.InUseByDevice;
			// With no matching device the encoder is null, so Manufacturer, Model and Uid stay
			// null while the index and the in-use flag are still recorded.
			Manufacturer = encoder?.Manufacturer;
			Model = encoder?.Model;
			Uid = encoder?.UniqueIdentifier;
		}
	}

	public class EncodersSetting
	{
		public List<PositionInterfaceSetting> PositionInterfaceSettings { get; set; }

		public EncodersSetting()
		{
		}

		public EncodersSetting(FeedbackDeviceCollection deviceCollection)
		{
			PositionInterfaceSettings = deviceCollection.Interfaces
				.Select(positionInterface => 
					new PositionInterfaceSetting(positionInterface, FeedbackOnInterface(deviceCollection, positionInterface)))
				.ToList();
		}

		private Mechanical.Feedback.IEncoderMotorFeedback FeedbackOnInterface(FeedbackDeviceCollection deviceCollection, PositionInterfaceViewModel feedbackInterface)
		{
			// An interface that is null, or whose location is not a PositionInterfaceLocation, has
			// no feedback and yields null.
			if (!(feedbackInterface?.PositionInterfaceLocation is PositionInterfaces.PositionInterfaceLocation interfaceLocation))
			{
				return null;
			}

			// The first device whose interface location equals this one wins, and null devices or
			// interfaces are skipped by the null-conditional operators.
			var matchingDevice = deviceCollection.Devices
				.FirstOrDefault(device => interfaceLocation.Equals(device?.Interface?.PositionInterfaceLocation));

			return matchingDevice?.DatabaseControlViewModel.SelectionViewModel?.SelectedFeedback;
		}

	}

	public static class PersistentEncodersSettingModel
	{
		private static readonly string _settingKey = "SelectedEncoders";

		private static XmlSerializer _serializer;
		/// <summary>
		/// The serializer is created on first use and then reused for every later read and write.
		/// </summary>
		private static XmlSerializer Serializer => _serializer ?? (_serializer = XmlSerializer.FromTypes(new[] { typeof(EncodersSetting) })[0]);


		/// <summary>
		/// Serializes the encoder selection and stores it in user settings.
		/// </summary>
		public static void WriteSelectedEncodersToSettings(ISettingsProvider settings, EncodersSetting settingObject)
		{
			using (var writer = new System.IO.StringWriter())
			{
				Serializer.Serialize(writer, settingObject);
				var xml = writer.ToString();
				// With a null provider the object is still serialized, but nothing is stored.
				settings?.WriteSetting(_settingKey, xml, SettingContext.Global);
			}
		}

		/// <summary>
		/// Loads selection information from user settings.
		/// </summary>
		public static EncodersSetting ReadSelectedEncodersFromSettings(ISettingsProvider settings)
		{
			var xml = settings?.ReadSetting(_settingKey, (string)null, SettingContext.Global);

			// A missing setting or a null provider gives null, so callers must handle having no
			// saved selection.
			if (xml == null)
			{
				return null;
			}

			using (var reader = new System.IO.StringReader(xml))
			{
				// Malformed XML makes Deserialize throw an InvalidOperationException, which
				// propagates to the caller.
				return (EncodersSetting)Serializer.Deserialize(reader);
			}
		}

	}


}
