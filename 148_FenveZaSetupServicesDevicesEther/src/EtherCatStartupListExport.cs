/*
 * Exports a drive's parameter values that differ from defaults as an EtherCAT CoE InitCmds XML
 * startup list. PromptSaveToEtherCatStartupList resolves an option to its parent drive. For an
 * online drive it first uploads the parameters to a file and builds an offline device from that
 * file, then asks for a target path. SaveToEtherCatStartupList works on an offline copy, compares
 * it with a defaulted clone and filters the differences to writeable, cloneable, visible value
 * parameters. It then picks one of two XML layouts from the firmware of certain option modules.
 * The older layout writes only slot 0 parameters; the newer one brackets all slots between begin
 * and end commands, adds a binary header and adds option reset commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Services.Communications;
using FenveZa.Setup.Services.Devices.EtherCAT.Properties;
using FenveZa.Setup.Telemetry;
using Microsoft.Win32;
using NLog;

namespace FenveZa.Setup.Services.Devices.EtherCAT
{
	/// <summary>
	/// Class used to export EtherCat Mailbox Operations Startup List
	/// </summary>
	public class EtherCatStartupListExport : IEtherCATStartupListExporter
	{
		/// <summary>
		/// The save file dialog file filter text.
		/// </summary>
		public const string FileFilterText = "Drive EtherCAT Startup | *.xml";

		/// <summary>
		/// Sets the operation identifier.
		/// </summary>
		/// <value>
		/// The operation identifier.
		/// </value>
		private static string Operation { get; } = "device-ethercat-export-startuplist";

		/// <summary>
		/// Prompts the save to ether cat startup list.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="initialFolderPath">The initial folder path.</param>
		public void PromptSaveToEtherCatStartupList(IDevice device, string initialFolderPath)
		{
			// An option is replaced by its parent drive so the whole drive is exported; when the
			// cast fails or ParentDrive is null, the device itself is used.
			var drive = (device as IOption)?.ParentDrive ?? device;
			if (drive != null)
			{
				// An online drive is first uploaded to a parameter file. The callback receives
				// null when no file was produced, and then no dialog is shown.
				if (drive.OnlineState == OnlineState.Online)
				{
					Operations.UploadOnlineDeviceToFile(drive, parFile =>
					{
						if (parFile != null)
						{
							// Reassigning the captured variable makes the local function below
							// work on the offline device, which is disposed once the dialog and
							// any save have finished.
							drive = DeviceServices.CreateOfflineDevice(parFile);
							PromptSaveForStartupList();
							drive.Dispose();
						}
					});
					// Returning here keeps the dialog from also opening synchronously; on the
					// online path it opens only from the upload callback.
					return;
				}

				PromptSaveForStartupList();
			}

			// Local function reads the captured drive at call time, so on the online path it sees
			// the offline device built from the uploaded file.
			void PromptSaveForStartupList()
			{
				if (drive == null)
				{
					return;
				}

				// For example a drive named "Drive1" proposes "Drive1 StartupList"; DefaultExt
				// adds ".xml" when the user types no extension.
				var dialog = new SaveFileDialog
				{
					FileName = device.DisplayName != "" ? $"{drive.DisplayName} StartupList" : "StartupList",
					DefaultExt = "xml",
					Filter = FileFilterText,
					FilterIndex = 0,
					InitialDirectory = GetAndPrepPath(initialFolderPath)
				};

				// ShowDialog returns a nullable bool; both false and null (cancelled or closed)
				// end here without writing anything.
				if (dialog.ShowDialog() != true)
				{
					return;
				}

				// Any export exception, including the "Unsupported datatype" thrown for odd
				// parameter sizes, is logged and shown to the user instead of propagating to the
				// caller.
				try
				{
					SaveToEtherCatStartupList(drive, dialog.FileName);
				}
				catch (Exception ex)
				{
					Logger.Error(ex);
					QuaneniaSoftware.Windows.Controls.ThemedMessageBox.Show(ex.Message, Properties.SR.StartupListExportCaption, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}

		/// <summary>
		/// Gets the logger.
		/// </summary>
		/// <value>
		/// The logger.
		/// </value>
		protected static ILogger Logger { get; } = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The operations
		/// </summary>
		private static IAppCommsOperations Operations { get; } = SystemInstances.GetRequiredInstance<IAppCommsOperations>();

		/// <summary>
		/// Gets the and prep path.
		/// </summary>
		/// <param name="initialFolderPath">The initial folder path.</param>
		/// <returns></returns>
		private static string GetAndPrepPath(string initialFolderPath)
		{
			// The given path is returned unchanged even when creating it fails; the failure is
			// only logged.
			var result = initialFolderPath;

			try
			{
				if (!Directory.Exists(initialFolderPath))
				{
					// CreateDirectory also creates missing parent folders; a null or empty path
					// throws and is caught below.
					Directory.CreateDirectory(initialFolderPath);
				}
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			return result;
		}

		/// <summary>
		/// Saves to ether cat startup list.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		public void SaveToEtherCatStartupList(IDevice device, string path)
		{
			IDevice offlineDriveClone;

			// A device backed by a parameter file is saved to a temp file and reloaded into a new
			// ParameterFile, so the offline device is built from a separate loaded copy rather
			// than the device's own value provider.
			if (device.ValueProvider is IParameterFile parFile)
			{
				var tempPath = Path.GetTempFileName();
				parFile.SaveAs(tempPath);

				var raw = new ParameterFile();
				raw.Load(tempPath);

				offlineDriveClone = DeviceServices.CreateOfflineDevice(raw);
			}
			else
			{
				// Other devices are cloned offline directly; all later comparison and filtering
				// work only on this clone.
				offlineDriveClone = DeviceServices.CreateOfflineClone(device);
			}

			var deltaDifferences = GetDeviceDifferenceFromDefaults(offlineDriveClone);

			// Materialised once so Any and Count below do not re-run the filter chain.
			var filteredDifferences = FilterDifferencesForEtherCatStartup(deltaDifferences, offlineDriveClone).ToList();

			// With no remaining differences nothing is written, and no file is created at path.
			if (filteredDifferences.Any())
			{
				var shouldUseRawFile = false;
				// The newer layout is chosen as soon as any populated slot holds an option of
				// either checked product at firmware 01_12_00_00 or above; otherwise the older
				// layout is used.
				foreach (var slot in offlineDriveClone.Slots.Where(s => s.Device != null))
				{
					if (slot.Device.Type == FenveZa.Devices.DeviceType.Option &&
						(slot.Device.Classifier.Product.Value == Products.GetProduct(65967) ||
						slot.Device.Classifier.Product.Value == Products.GetProduct(65971)))
					{
						if (slot.Device.Classifier.FirmwareVersion >= 01_12_00_00)
						{
							shouldUseRawFile = true;
							break;
						}
					}
				}

				if (shouldUseRawFile)
				{
					// New slots
					// Use raw file for everything
					TelemetryProvider.AddEvent(Operation + "-v2", $"Total Objects = {filteredDifferences.Count}");
					SaveNewEtherCatStartupList(offlineDriveClone, filteredDifferences, path);
				}
				else
				{
					// Original EtherCat Plus module
					// Previous CDP only accepted Drive Objects in Drive
					TelemetryProvider.AddEvent(Operation + "-v1", $"Total Objects = {filteredDifferences.Count}");
					SaveOldEtherCatStartupList(filteredDifferences, path);
				}
			}
		}

		/// <summary>
		/// Saves to ether cat startup list.
		/// </summary>
		/// <param name="differences">The differences.</param>
		/// <param name="path">The path.</param>
		private static void SaveOldEtherCatStartupList(IEnumerable<CompareDifference> differences, string path)
		{
			//filter the drive parameters
			var driveParameters = differences
				.Where(c => (c.SourceValue as IParameter)?.ParentMenu.ParentDevice.SlotNumber == 0)
				.Select(c => c.SourceValue as IParameter);

			// Index is 0x2000 plus the menu number and SubIndex the parameter number; for example
			// menu 5, parameter 12 gives Index 0x2005, written by WriteValue as decimal text
			// "8197", and SubIndex "12".
			using (var writer = XmlWriter.Create(path,
				new XmlWriterSettings
				{
					Indent = true,
					IndentChars = "\t"
				}))
			{
				writer.WriteStartDocument();

				writer.WriteStartElement("EtherCATMailbox");
				writer.WriteStartElement("CoE");
				writer.WriteStartElement("InitCmds");

				foreach (var parameter in driveParameters)
				{
					writer.WriteStartElement("InitCmd");
					writer.WriteStartElement("Transition");
					writer.WriteString("PS");
					writer.WriteEndElement();

					writer.WriteStartElement("Comment");
					// Produces text such as "Caption (S00.M05.P012) = value", with the value in
					// the parameter's own display format.
					writer.WriteCData(
						$"{parameter.Caption} (S00.M{parameter.MenuNumber:D2}.P{parameter.Number:D3}) = {parameter.Value.ToString((ParameterDisplayFormat)parameter.DisplayFormat)}");
					writer.WriteEndElement();

					writer.WriteStartElement("Timeout");
					writer.WriteString("0");
					writer.WriteEndElement();

					writer.WriteStartElement("Ccs");
					writer.WriteString("1");
					writer.WriteEndElement();

					writer.WriteStartElement("Index");
					writer.WriteValue(0x2000 + parameter.MenuNumber);
					writer.WriteEndElement();

					writer.WriteStartElement("SubIndex");
					writer.WriteValue(parameter.Number);
					writer.WriteEndElement();

					writer.WriteStartElement("Data");
					// Here Data uses the size-dependent hex from GetValueString, while the newer
					// layout writes slot 0 values as eight hex digits.
					writer.WriteString(GetValueString(parameter));
					writer.WriteEndElement();

					writer.WriteEndElement();
				}

				// Closes InitCmds, CoE and EtherCATMailbox in reverse order of opening.
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteEndDocument();
				writer.Flush();
			}
		}

		/// <summary>
		/// Saves to ether cat startup list.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="differences">The differences.</param>
		/// <param name="path">The path.</param>
		private static void SaveNewEtherCatStartupList(IDevice device, List<CompareDifference> differences, string path)
		{
			//filter the parameters
			var driveParameters = differences.Where(c => (c.SourceValue as IParameter)?.ParentMenu.ParentDevice.SlotNumber == 0).Select(c => c.SourceValue as IParameter).ToList();
			// Differences are grouped by slot 0 to 4; non-parameter differences and parameters in
			// any other slot fall out because the null-conditional comparison is false.
			var slot1Parameters = differences.Where(c => (c.SourceValue as IParameter)?.ParentMenu.ParentDevice.SlotNumber == 1).Select(c => c.SourceValue as IParameter).ToList();
			var slot2Parameters = differences.Where(c => (c.SourceValue as IParameter)?.ParentMenu.ParentDevice.SlotNumber == 2).Select(c => c.SourceValue as IParameter).ToList();
			var slot3Parameters = differences.Where(c => (c.SourceValue as IParameter)?.ParentMenu.ParentDevice.SlotNumber == 3).Select(c => c.SourceValue as IParameter).ToList();
			var slot4Parameters = differences.Where(c => (c.SourceValue as IParameter)?.ParentMenu.ParentDevice.SlotNumber == 4).Select(c => c.SourceValue as IParameter).ToList();

			// Fixed order, so option parameters follow the drive parameters slot by slot from 1 to
			// 4.
			var slotParameters = new List<List<IParameter>> { slot1Parameters, slot2Parameters, slot3Parameters, slot4Parameters };

			using (var writer = XmlWriter.Create(path,
				new XmlWriterSettings
				{
					Indent = true,
					IndentChars = "\t"
				}))
			{
				writer.WriteStartDocument();

				writer.WriteStartElement("EtherCATMailbox");
				writer.WriteStartElement("CoE");
				writer.WriteStartElement("InitCmds");

				// Generate the raw file
				var rawFile = RawParameterFileHeader.FromDevice(device, RawParameterFileType.DifferenceFromDefault);
				// BinaryWriter serialises the header fields little-endian in this fixed order,
				// each at the width of its declared type; only the drive mode is altered, through
				// FilterInvalidMode.
				byte[] rawHeader;
				using (var rawFileStream = new MemoryStream())
				using (var rawFileBinaryWriter = new BinaryWriter(rawFileStream))
				{
					rawFileBinaryWriter.Write(rawFile.Version);
					rawFileBinaryWriter.Write(FilterInvalidMode(device, rawFile.DriveMode));
					rawFileBinaryWriter.Write(rawFile.Cloning);
					rawFileBinaryWriter.Write(rawFile.MaximumHeavyDutyRating);
					rawFileBinaryWriter.Write(rawFile.MaximumRatedCurrent);
					rawFileBinaryWriter.Write(rawFile.FullScaleCurrent);
					rawFileBinaryWriter.Write(rawFile.VoltageRating);
					rawFileBinaryWriter.Write(rawFile.DefaultsPreviouslyLoaded);
					rawFileBinaryWriter.Write(rawFile.DriveDerivative);
					rawFileBinaryWriter.Write(rawFile.Slot1Id);
					rawFileBinaryWriter.Write(rawFile.Slot2Id);
					rawFileBinaryWriter.Write(rawFile.Slot3Id);
					rawFileBinaryWriter.Write(rawFile.Slot4Id);
					rawFileBinaryWriter.Write(rawFile.DriveFamily);
					rawHeader = rawFileStream.ToArray();
				}

				// Begin Skip List
				writer.WriteStartElement("InitCmd");
				// Only the opening command carries the CompleteAccess attribute.
				writer.WriteAttributeString("CompleteAccess", "true");
				writer.WriteStartElement("Transition");
				writer.WriteString("PS");
				writer.WriteEndElement();
				writer.WriteStartElement("Comment");
				writer.WriteCData("Begin Startup List");
				writer.WriteEndElement();
				writer.WriteStartElement("Timeout");
				writer.WriteString("0");
				writer.WriteEndElement();
				writer.WriteStartElement("Ccs");
				writer.WriteString("1");
				writer.WriteEndElement();
				writer.WriteStartElement("Index");
				writer.WriteValue(0x3101);
				writer.WriteEndElement();
				writer.WriteStartElement("SubIndex");
				writer.WriteValue(0);
				writer.WriteEndElement();
				writer.WriteStartElement("Data");
				// Data is the fixed prefix "0F000100" followed by the header bytes as uppercase
				// hex; BitConverter.ToString yields "AB-CD" form, so the dashes are stripped.
				writer.WriteString("0F000100" + BitConverter.ToString(rawHeader).Replace("-", ""));
				writer.WriteEndElement();
				writer.WriteEndElement();

				// Write out all parameters
				foreach (var parameter in driveParameters)
				{
					// Drive (slot 0) parameters are written before any option parameters.
					WriteParameterInStartupList(writer, parameter);
				}

				foreach (var parameterList in slotParameters)
				{
					if (parameterList.Any())
					{
						// Slot and product come from the first entry; every entry in the list
						// shares them because of the grouping above.
						var slot = parameterList.First().ParentMenu.ParentDevice.SlotNumber;
						var productValue = parameterList.First().ParentMenu.ParentDevice.Classifier.Product.Value;

						// Write parameter values
						foreach (var parameter in parameterList)
						{
							WriteParameterInStartupList(writer, parameter);
						}

						// Reset supported slots
						if (productValue != Products.GetProduct(65967) &&
							productValue != Products.GetProduct(65971) &&
							productValue != Products.GetProduct(65840) &&
							productValue != Products.GetProduct(65844))
						{
							var slotDevice = parameterList.First().ParentMenu.ParentDevice;
							// If the drive has no Module menu for that slot, or the menu has no
							// "ModuleReset" parameter, the result is null and no reset is written.
							var resetParam = device.Menus.FirstOrDefault(m => m.Type == MenuSubType.Module && m.SlotNumber == slotDevice.SlotNumber)?.Parameter("ModuleReset");
							if (resetParam != null)
							{
								WriteSlotResetInStartupList(writer, slot, resetParam.Number);
							}
						}
					}
				}

				// End transition script
				writer.WriteStartElement("InitCmd");
				writer.WriteStartElement("Transition");
				writer.WriteString("PS");
				writer.WriteEndElement();
				writer.WriteStartElement("Comment");
				writer.WriteCData("End Startup List");
				writer.WriteEndElement();
				writer.WriteStartElement("Timeout");
				writer.WriteString("0");
				writer.WriteEndElement();
				writer.WriteStartElement("Ccs");
				writer.WriteString("1");
				writer.WriteEndElement();
				writer.WriteStartElement("Index");
				writer.WriteValue(0x3101);
				writer.WriteEndElement();
				writer.WriteStartElement("SubIndex");
				writer.WriteValue(1);
				writer.WriteEndElement();
				writer.WriteStartElement("Data");
				writer.WriteString("02");
				writer.WriteEndElement();
				writer.WriteEndElement();
				// After the closing InitCmd, this closes InitCmds, CoE and EtherCATMailbox in
				// reverse order of opening.
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteEndDocument();
				writer.Flush();
			}
		}

		/// <summary>
		/// For a device classified as 771 whose header drive mode is 5, mode 3 is written instead;
		/// every other mode passes through unchanged.
		/// </summary>
		private static uint FilterInvalidMode(IDevice device, uint rpfhDriveMode)
		{
			if (device.Classifier.IsOneOf(771) && rpfhDriveMode == 5)
			{
				return 3;
			}

			return rpfhDriveMode;
		}

		/// <summary>
		/// Writes the slot reset in startup list.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="slotNumber">The slot number.</param>
		/// <param name="parameterNumber">The parameter number.</param>
		private static void WriteSlotResetInStartupList(XmlWriter writer, int slotNumber, int parameterNumber)
		{
			writer.WriteStartElement("InitCmd");
			writer.WriteStartElement("Transition");
			writer.WriteString("PS");
			writer.WriteEndElement();

			writer.WriteStartElement("Comment");
			writer.WriteCData($"Reset Option in Slot {slotNumber}");
			writer.WriteEndElement();

			writer.WriteStartElement("Timeout");
			writer.WriteString("0");
			writer.WriteEndElement();

			writer.WriteStartElement("Ccs");
			writer.WriteString("1");
			writer.WriteEndElement();

			writer.WriteStartElement("Index");
			// The menu part is zero here; for example slot 2 gives 0x2000 + 0x200 = 0x2200,
			// written as "8704", with Data "01" sent to the reset parameter.
			writer.WriteValue(0x2000 + ((slotNumber & 0x0F) << 8));
			writer.WriteEndElement();

			writer.WriteStartElement("SubIndex");
			writer.WriteValue(parameterNumber);
			writer.WriteEndElement();

			writer.WriteStartElement("Data");
			writer.WriteString("01");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the parameter in startup list.
		/// </summary>
		/// <param name="writer">The writer.</param>
		/// <param name="parameter">The parameter.</param>
		private static void WriteParameterInStartupList(XmlWriter writer, IParameter parameter)
		{
			// The slot number is used three times: in the comment text, in the Index high byte and
			// to choose the value encoding.
			var slotNumber = parameter.ParentMenu.ParentDevice.SlotNumber;

			writer.WriteStartElement("InitCmd");
			writer.WriteStartElement("Transition");
			writer.WriteString("PS");
			writer.WriteEndElement();

			writer.WriteStartElement("Comment");
			// M uses D1, so menu 5 prints as "M5" and menu 12 as "M12", unlike the two-digit menu
			// field in the older layout.
			writer.WriteCData($"{parameter.Caption} (S{slotNumber:D2}.M{parameter.MenuNumber:D1}.P{parameter.Number:D3}) = {parameter.Value.ToString((ParameterDisplayFormat)parameter.DisplayFormat)}");
			writer.WriteEndElement();

			writer.WriteStartElement("Timeout");
			writer.WriteString("0");
			writer.WriteEndElement();

			writer.WriteStartElement("Ccs");
			writer.WriteString("1");
			writer.WriteEndElement();

			writer.WriteStartElement("Index");
			// The slot is masked to four bits and shifted into the high byte; for example slot 3,
			// menu 10 gives 0x2000 + 10 + 0x300 = 0x230A, written as "8970".
			writer.WriteValue(0x2000 + parameter.MenuNumber + ((slotNumber & 0x0F) << 8));
			writer.WriteEndElement();

			writer.WriteStartElement("SubIndex");
			writer.WriteValue(parameter.Number);
			writer.WriteEndElement();

			writer.WriteStartElement("Data");
			// Slot 0 values always use eight hex digits; option values use the width given by
			// their parameter size.
			if (slotNumber == 0)
			{
				writer.WriteString(GetStartupListValueString(parameter));
			}
			else
			{
				writer.WriteString(GetValueString(parameter));
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets the startup list value string.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns></returns>
		private static string GetStartupListValueString(IParameter parameter)
		{
			// Convert throws OverflowException when the value lies outside the 32-bit range of the
			// chosen signedness.
			var value = parameter.GetValue().FixedPointValue;

			if (parameter.Signed)
			{
				// On a little-endian host, reversing the bytes and reading them back makes the hex
				// show the bytes in little-endian order: 1 becomes "01000000" and -2 becomes
				// "FEFFFFFF".
				return BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToInt32(value)).Reverse().ToArray(), 0)
					.ToString("X8");
			}

			return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToUInt32(value)).Reverse().ToArray(), 0)
				.ToString("X8");
		}

		/// <summary>
		/// Gets the value string.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns></returns>
		private static string GetValueString(IParameter parameter)
		{
			var value = parameter.GetValue().FixedPointValue;

			// Size is treated as a bit count; 1 and 8 both encode as a single byte, and any other
			// size throws.
			switch (parameter.Size)
			{
				case 1:
				case 8:
					if (parameter.Signed)
					{
						// Sbyte widens to short for GetBytes, so byte 0 is the low byte: -1 gives
						// "FF".
						return BitConverter.GetBytes(Convert.ToSByte(value))[0].ToString("X2");
					}
					return BitConverter.GetBytes(Convert.ToByte(value))[0].ToString("X2");

				case 16:
					if (parameter.Signed)
					{
						return BitConverter.ToInt16(BitConverter.GetBytes(Convert.ToInt16(value)).Reverse().ToArray(), 0)
							.ToString("X4");
					}

					// Same byte reversal as the 32-bit case, so the bytes print low first: 0x1234
					// becomes "3412".
					return BitConverter.ToUInt16(BitConverter.GetBytes(Convert.ToUInt16(value)).Reverse().ToArray(), 0)
						.ToString("X4");

				case 32:
					if (parameter.Signed)
					{
						return BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToInt32(value)).Reverse().ToArray(), 0)
							.ToString("X8");
					}
					return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToUInt32(value)).Reverse().ToArray(), 0)
						.ToString("X8");

				default:
					throw new Exception("Unsupported datatype");
			}
		}

		/// <summary>
		/// Gets the device difference from defaults.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns></returns>
		private static IEnumerable<CompareDifference> GetDeviceDifferenceFromDefaults(IDevice device)
		{
			// The reference clone is defaulted for the drive's region, and each populated slot
			// device is defaulted for its own region, so option parameters are compared against
			// their own defaults.
			var defaultOfflineDrive = DeviceServices.CreateOfflineClone(device);
			defaultOfflineDrive.Default(device.Region);

			foreach (var slot in defaultOfflineDrive.Slots)
			{
				slot.Device?.Default(slot.Device.Region);
			}

			if (ParameterManager.CanCompare(device, defaultOfflineDrive))
			{
				// Read-only parameters are included in the comparison here; the filter later
				// removes them.
				ParameterManager.Compare(device, defaultOfflineDrive, out var differences, CompareOptions.IncludeReadonlyParameters);
				return differences;
			}

            return null;
		}

		/// <summary>
		/// Filters the differences for ether cat startup.
		/// </summary>
		/// <param name="differences">The differences.</param>
		/// <param name="offlineDeviceClone">The offline drive clone.</param>
		/// <returns></returns>
		private static IEnumerable<CompareDifference> FilterDifferencesForEtherCatStartup(IEnumerable<CompareDifference> differences, IDevice offlineDeviceClone)
		{
			// Classifier numbers whose parameters are always removed from the export.
			int[] safetyProducts = { 66036, 500, 66038, 66039 };

			// filter the difference list
			var filteredDifferences = differences.ToList();

			filteredDifferences.RemoveAll(c => c.Category != CompareCategory.Value); // Remove any "non-mapping" parameters
			filteredDifferences.RemoveAll(c => c.SourceValue is IParameter p && !p.Writeable); // Remove any read-only parameters
			filteredDifferences.RemoveAll(c => c.SourceValue is IParameter p && p.ParentMenu.ParentDevice.SlotNumber == 0 && p.MenuNumber == 0); // Filter drive menu zero
			filteredDifferences.RemoveAll(c => c.SourceValue is IParameter p && p.ParentMenu.ParentDevice.Classifier.IsOneOf(safetyProducts)); // Filter all safety parameters
			filteredDifferences.RemoveAll(c => c.SourceValue is IParameter nb && (!nb.Cloneable || !nb.Writeable || !nb.Visible)); // Filter non-cloneable, non-writeable, and non-visible parameters
			filteredDifferences.RemoveAll(c => c.SourceValue is IParameter p && p.Number == 0); // Remove parameter zero

			// Filter DHCP related IP addresses
			foreach (var slot in offlineDeviceClone.Slots)
			{
				// In a slot whose device has DhcpEnable equal to 1, the IpAddress, SubnetMask and
				// DfltGateway differences are dropped; slots without a device or without that
				// parameter are skipped by the null checks.
				if (slot.Device?.Parameter("DhcpEnable")?.Value == (PValue)1m)
				{
					filteredDifferences.RemoveAll(c => c.SourceValue is IParameter p && p.ParentMenu.ParentDevice.SlotNumber == slot.Number && (p.Name == "IpAddress" || p.Name == "SubnetMask" || p.Name == "DfltGateway"));
				}
			}

			return filteredDifferences;
		}
	}
}
