/*
 * Sorts device classifiers into DeviceType buckets for the device list. GetDeviceType branches on
 * the numeric family, and for families 0 to 3 it splits the product name on spaces and matches the
 * words against name patterns. GetLatestDeviceName prefers the device name of a classifier's
 * newest version.
 */
using FenveZa.Devices;
using System;
using System.Linq;

namespace FenveZa.PRG_Viewer
{
	public static class DeviceHelper
	{
		public static DeviceType GetDeviceType(IClassifier classifier)
		{
			switch (classifier.Family.Value)
			{
				case 0:
					return GetGT8DeviceType(classifier);
				case 1:
				case 2:
				case 3:
					return GetOlympianDeviceType(classifier);
				case 100:
				case 200:
				case 300:
				case 400:
					return DeviceType.OptionModule;
				case 500:
					return DeviceType.Safety;
				default:
					return DeviceType.Other;
			}
		}

		private static DeviceType GetOlympianDeviceType(IClassifier classifier)
		{
			var mList = classifier.Product.Name.Split(' ');
			// A word matches when it starts with ID in any case, has exactly five characters and
			// its last three parse as an integer, e.g. ID300 gives CommanderIntegrated; a name
			// with no such word is GeneralPurpose.
			if (mList.Any(x => x.ToUpperInvariant().StartsWith("ID") && x.Length == 5 && int.TryParse(x.Substring(2, 3), out _)))
				return DeviceType.CommanderIntegrated;
			return DeviceType.GeneralPurpose;
		}

		private static DeviceType GetGT8DeviceType(IClassifier classifier)
		{
			var mList = classifier.Product.Name.Split(' ');
			// Order matters: a name is tested for EVC, then LANTERIX, then the M-number, so the first
			// match wins.
			if (mList.Any(x => x.ToLowerInvariant().StartsWith("evc")))
				return DeviceType.EVC;
			if (mList.Any(x => x.ToLowerInvariant().StartsWith("lanterix")))
				return DeviceType.LANTERIX;
			string mname = mList.FirstOrDefault(x => x.ToLowerInvariant().StartsWith("m") && x.Length == 4 && int.TryParse(x.Substring(1, 3), out _));
			if (mname != null)
			{
				// Characters 1 and 2 of the M-word decide the kind: M750 gives 75 and so Digitax,
				// while M700 gives 70 and so HighPerformance.
				if (mname.Substring(1, 2) == "75")
				{
					return DeviceType.Digitax;
				}
				else
				{
					return DeviceType.HighPerformance;
				}
			}
			if (mList.Any(x => x.ToLowerInvariant().StartsWith("hs") && x.Length == 4))
				return DeviceType.HighSpeed;
			if (mList.Any(x => x == "Elevator" || x == "Fusion"))
				return DeviceType.Elevator;

			// These tests look at substrings of the whole name, not at single words; HVAC and F300
			// are case-sensitive while pump is not.
			if (classifier.Product.Name != null)
			{
				if (classifier.Product.Name.Contains("HVAC"))
				{
					return DeviceType.HVAC;
				}
				else if (classifier.Product.Name.ToLowerInvariant().Contains("pump"))
				{
					return DeviceType.PumpDrive;
				}
				else if (classifier.Product.Name.Contains("F300"))
				{
					return DeviceType.PowerDrive;
				}
			}
			return DeviceType.Other;
		}

		public static string GetLatestDeviceName(IClassifier classifier)
		{
			// Versions are sorted by version number, highest first, and the first one's device
			// name is used; if that name is blank, the product name is returned instead.
			IClassifier classiferWithDeviceName = DeviceSupport.DeviceSupportProvider.DeviceProvider.Versions(classifier).OrderByDescending(v => v.Version.Value).First();
			if (classiferWithDeviceName != null && !string.IsNullOrWhiteSpace(classiferWithDeviceName.DeviceName))
				return classiferWithDeviceName.DeviceName;
			return classifier.Product.Name;
		}
	}
}
