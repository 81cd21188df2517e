using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FenveZa.DeviceSupport.Diagnostics.Yaml
{
	internal static class YamlHelper
	{
		/// <summary>
		/// Opens and set yaml file stream, and then invokes the action
		/// </summary>
		/// <param name="deviceName">Subfolder</param>
		/// <param name="fileName">File name without extension</param>
		/// <param name="action">Action to be invoked when the yaml file has been successfully opened. Lambda is expected.</param>
		/// <returns></returns>
		public static bool ParseFile(string deviceName, string fileName, Action<StreamReader> action)
		{
			var filePath = DeviceSupportProvider.StandardisePathCombine(deviceName, fileName + ".yaml");

			// A missing file returns false without invoking the action.
			if (DeviceSupportProvider.DiagnosticsFileExists(filePath))
			{
				using (var reader = new StreamReader(DeviceSupportProvider.OpenDiagnosticsFile(filePath)))
				{
					// Any exception from the action is discarded and reported as false, letting
					// the caller try another file.
					try
					{
						action.Invoke(reader);
						return true;
					}
					catch (Exception)
					{
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Opens and set yaml file stream, and then invokes the action.
		/// All files from provided language list will be attempted to be opened.
		/// First opened file will then be processed with given <param name="action"></param>
		/// </summary>
		/// <param name="languageList">File language extensions sought in list order</param>
		/// <param name="deviceName">Subfolder</param>
		/// <param name="fileName">File name without extension</param>
		/// <param name="action">Action to be invoked when the yaml file has been successfully opened. Lambda is expected.</param>
		/// <returns></returns>
		public static bool ParseFile(List<string> languageList, string deviceName, string fileName, Action<StreamReader> action)
		{
			foreach (var language in languageList)
			{
				// E.g. fileName Troubleshooter with language de gives Troubleshooter.de.yaml under
				// the device folder.
				var name = fileName + "." + language;

				if (ParseFile(deviceName, name, action))
				{
					return true;
				}
			}

			return false;
		}
	}
}
