/*
 * Works out which communication protocol a drive classifier implies by building a sample device
 * from it and checking that device's internal slots, and remembers the answer per classifier.
 * GetProtocol is the entry point, and the imported device manager and slot inspector do the
 * probing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Management
{
	[Export(typeof(IClassifierProtocolFinder))]
	public class ClassifierProtocolFinder : IClassifierProtocolFinder
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		[Import]
		private IDeviceManager _deviceManager;

		[Import]
		private ISlotInspector _slotInspector;

		/// <summary>
		/// Holds every answer already worked out, null ones included, so a classifier whose probe
		/// failed or produced no device is never probed again.
		/// </summary>
		private readonly Dictionary<IClassifier, Protocol?> _classifierProtocols;

		public ClassifierProtocolFinder()
		{
			_classifierProtocols = new Dictionary<IClassifier, Protocol?>();
		}

		public Protocol? GetProtocol(IClassifier driveClassifier)
		{
			// A null classifier returns null without being cached.
			if (driveClassifier == null)
				return null;

			if (_classifierProtocols.TryGetValue(driveClassifier, out Protocol? protocol))
			{
				return protocol;
			}

			protocol = GetProtocolUsingSampleDrive(driveClassifier);
			_classifierProtocols.Add(driveClassifier, protocol);

			return protocol;
		}

		private Protocol? GetProtocolUsingSampleDrive(IClassifier driveClassifier)
		{
			try
			{
				var sampleDrive = _deviceManager.CreateBasicDevice(driveClassifier);
				if (sampleDrive == null)
					return null;

				var useEthernet = _slotInspector.GetInternalEthernetSlot(sampleDrive) != null;
				var useEthercat = !useEthernet && _slotInspector.GetInternalEthercatSlot(sampleDrive) != null;
				// An internal Ethernet slot or, failing that, an internal EtherCAT slot both give
				// Ethernet; only a drive with neither gives EIA485.
				return (!useEthernet && !useEthercat) ? Protocol.EIA485 : Protocol.Ethernet;
			}
			catch (Exception ex)
			{
				Logger.Info(ex, "Failed to determine protocol from classifier");
				return null;
			}
		}
	}
}
