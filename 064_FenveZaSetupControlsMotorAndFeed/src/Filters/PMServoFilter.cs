/*
 * Turns free-text search input into candidate MotorViewModel entries drawn from the non-custom
 * permanent-magnet servo motors. The longest nameplate-shaped substring of the lowercased input is
 * parsed field by field into a ServoNameplate. When motors share its frame size, they are narrowed
 * by a model regex and expanded into one entry per combination of brake, connector, output shaft,
 * feedback and temperature sensor options, with parsed fields fixing their option. Otherwise,
 * motors whose manufacturer starts with the raw input are listed. The regex helpers run with short
 * timeouts and turn failures into false or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenveZa.DeviceSupport;
using FenveZa.Setup.Controls.MotorAndFeedback.ViewModels;
using NLog;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Filters
{
	public class PMServoFilter
	{
		public static IEnumerable<MotorViewModel> SearchByNameplateOrManufacturer(string nameplateInp)
		{
			List<MotorViewModel> motorViewModels = new List<MotorViewModel>();
			var motors = DeviceSupportProvider.MechanicalDeviceProvider.PermanentMagnetServoMotors;
			// An empty list is returned when there are no motors or no search text.
			if (motors is null || motors.Count() is 0 || nameplateInp is null)
			{
				return motorViewModels;
			}

			// For "142ud 150e" the candidate substrings are "142ud" and "150e", so "142ud" is
			// kept; with no match at all, parsing starts from an empty string.
			if (!FindLongestMatchingSubstringInInput(nameplateInp.ToLower(), UnimotorNameplatePattern, out string input))
			{
				input = string.Empty;
			}

			List<MotorViewModel> resultMotors = new List<MotorViewModel>();
			var unimotorNameplate = CreateNameplateObject(input);
			motors = motors.Where(m => !m.IsCustom);
			// Search by the framesize then by the model
			var results = motors.Where(m => m.FrameSize == unimotorNameplate.FrameSize);
			if (!results.Any())
			{
				// If we couldn't find multiple motors from the framesize attempt to get the motors from the manufacturer name
				Regex manufacturerRegex = new Regex($"^{nameplateInp.Replace("\\ ", "")}", RegexOptions.IgnoreCase, timeoutForShortRegexPatterns);
				var manufacturerMatches =
						motors.Where(c => IsRegexMatch(c.Manufacturer.Replace(" ", ""), manufacturerRegex))
							.Select(c => new MotorViewModel(c, null, null, 0, "", "", "", ""));

				resultMotors.AddRange(manufacturerMatches);
			}
			else
			{
				// The model filter uses only frame size, voltage, stator length and rated speed,
				// so later fields in the input do not narrow models; with no match, the empty
				// pattern matches every model.
				if (!FindMatchingSubstringInInput(input, UnimotorPatternNoBrake, out string modelInput))
				{
					modelInput = string.Empty;
				}

				// Unanchored and case-insensitive, so a model only has to contain the text.
				Regex modelRegex = new Regex(modelInput, RegexOptions.IgnoreCase, timeoutForShortRegexPatterns);
				results = results.Where(m => IsRegexMatch(m.Model, modelRegex));

				// If the brake option is provided search only for motors that have the specified brake setting. If none are set then use the defaults
				List<int> brakeOptions = unimotorNameplate.BrakeType.HasValue ?
					new List<int> { unimotorNameplate.BrakeType.Value } :
					BrakeOptions;

				// As with the brake, an unspecified connector or output shaft widens to every
				// default option.
				List<string> connectorOptions = string.IsNullOrEmpty(unimotorNameplate.ConnectionType) ?
					ConnectorTypes :
					new List<string> { unimotorNameplate.ConnectionType };

				List<string> outputShafts = string.IsNullOrEmpty(unimotorNameplate.OutputShaft) ?
					OutputShafts :
					new List<string> { unimotorNameplate.OutputShaft };

				List<string> feedbackOptions = new List<string>();
				if (!string.IsNullOrEmpty(unimotorNameplate.FeedbackDevice))
				{
					feedbackOptions.Add(unimotorNameplate.FeedbackDevice);
				}

				List<string> temperatureSensorOptions = new List<string>();
				if (!string.IsNullOrEmpty(unimotorNameplate.InertiaAndThermistorType))
				{
					temperatureSensorOptions.Add(unimotorNameplate.InertiaAndThermistorType);
				}

				// Loop through the Unimotors and combine their associations with the passed in motor connector and feedback values if they are not already present
				foreach (var motor in results)
				{
					IList<string> associatedMechanicalDevices = motor.AssociatedMechanicalDevices;
					// A parsed feedback device replaces the motor's own list only when the motor
					// supports it; otherwise every associated device is offered.
					if (feedbackOptions.Any() && motor.AssociatedMechanicalDevices.Contains(feedbackOptions.First()))
					{
						associatedMechanicalDevices = feedbackOptions;
					}

					IEnumerable<string> compatibleTemperatureSensorTypes = temperatureSensorOptions.Any() ? temperatureSensorOptions : motor.CompatibleTemperatureFeedbackTypes;

					// With brake, connector and shaft unspecified, two feedback devices and one
					// sensor type give 3 × 12 × 3 × 2 × 1 = 216 entries for one motor.
					foreach (var thisBrakeOption in brakeOptions)
					{
						foreach (var thisConnector in connectorOptions)
						{
							foreach (var thisOutputShaft in outputShafts)
							{
								foreach (var thisFeedback in associatedMechanicalDevices)
								{
									foreach (var thisTemperatureSensor in compatibleTemperatureSensorTypes)
									{
										resultMotors.Add(new MotorViewModel(motor, null, null, thisBrakeOption, thisConnector,
											thisOutputShaft, thisFeedback, thisTemperatureSensor));
									}
								}
							}
						}
					}
				}
			}

			return resultMotors;
		}

		/// <summary>
		/// Each field advances a fixed width (3, 2, 1, 2, 1, 1, 1, 2 characters), and parsing stops
		/// at the first failing field, so later properties stay unset. For "142udb30" the result is
		/// frame 142, voltage 400 from "ud", stator "B" and speed 3000 from "30". The empty
		/// remainder then fails the brake parse.
		/// </summary>
		private static ServoNameplate CreateNameplateObject(string nameplate)
		{
			ServoNameplate unimotorNameplate = new ServoNameplate();
			string workingNameplate = nameplate;
			// Substring throws when the remaining text is shorter than the field width, as when
			// "142ud" leaves nothing for the stator; the fields parsed so far are kept.
			try
			{
				if (FindMatchingIntegerInInput(workingNameplate, FramesizePattern, out int? framesize))
				{
					unimotorNameplate.FrameSize = framesize;
					workingNameplate = workingNameplate.Substring(3);
				}
				else
				{
					return unimotorNameplate;
				}

				if (GetVoltageFromNameplate(workingNameplate, out int? voltage))
				{
					unimotorNameplate.Voltage = voltage;
					workingNameplate = workingNameplate.Substring(2);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingSubstringInInput(workingNameplate, StatorLengthPattern, out string statorLength))
				{
					unimotorNameplate.StatorLength = statorLength.ToUpper();
					workingNameplate = workingNameplate.Substring(1);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingIntegerInInput(workingNameplate, RatedSpeedPattern, out int? ratedSpeed))
				{
					unimotorNameplate.RatedSpeed = ratedSpeed * 100;
					workingNameplate = workingNameplate.Substring(2);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingIntegerInInput(workingNameplate, BrakePattern, out int? brakeType))
				{
					unimotorNameplate.BrakeType = brakeType;
					workingNameplate = workingNameplate.Substring(1);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingSubstringInInput(workingNameplate, ConnectionTypePattern, out string connectionType))
				{
					unimotorNameplate.ConnectionType = connectionType.ToUpper();
					workingNameplate = workingNameplate.Substring(1);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingSubstringInInput(workingNameplate, OutputShaftPattern, out string outputShaft))
				{
					unimotorNameplate.OutputShaft = outputShaft.ToUpper();
					workingNameplate = workingNameplate.Substring(1);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingSubstringInInput(workingNameplate, FeedbackDevicePattern, out string feedbackDevice))
				{
					unimotorNameplate.FeedbackDevice = feedbackDevice.ToUpper();
					workingNameplate = workingNameplate.Substring(2);
				}
				else
				{
					return unimotorNameplate;
				}

				if (FindMatchingSubstringInInput(workingNameplate, InertiaAndThermistorPattern, out string thermistorType))
				{
					unimotorNameplate.InertiaAndThermistorType = thermistorType.ToUpper();
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}

			return unimotorNameplate;
		}

		/// <summary>
		/// Any exception, timeouts included, is logged and counted as no match.
		/// </summary>
		private static bool IsRegexMatch(string text, Regex pattern)
		{
			try
			{
				return pattern.IsMatch(text);
			}
			catch (Exception ex)
			{
				Logger.Error(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns null instead of throwing; timeouts are silent, while other failures are logged.
		/// </summary>
		private static Match PerformRegexMatch(string input, string pattern)
		{
			try
			{
				return Regex.Match(input, pattern, RegexOptions.None, timeoutForShortRegexPatterns);
			}
			catch (Exception ex)
			{
				if (ex is not RegexMatchTimeoutException)
				{
					Logger.Error(ex.Message);
				}

				return null;
			}
		}

		/// <summary>
		/// Only a non-empty match counts; its first letter selects 220 for 'e' or 400 for 'u'.
		/// Because the group is optional, text without a leading voltage code gives an empty match
		/// and false.
		/// </summary>
		private static bool GetVoltageFromNameplate(string nameplate, out int? Voltage)
		{
			var match = PerformRegexMatch(nameplate, MotorVoltagePattern);
			if (match is not null && match.Success && match.Value.Count() > 0)
			{
				char? voltageValue = match.Value?.ToLower().ToCharArray().First();
				if (voltageValue is not null)
				{
					switch (voltageValue)
					{
						case 'e':
							Voltage = 220;
							return true;

						case 'u':
							Voltage = 400;
							return true;
					}
				}

				Logger.Error($"Invalid voltage character detected during search: {voltageValue}");
				Voltage = null;
				return false;
			}

			Voltage = null;
			return false;
		}

		/// <summary>
		/// Optional patterns can match empty text, which fails int.TryParse and so reports no
		/// value.
		/// </summary>
		private static bool FindMatchingIntegerInInput(string input, string pattern, out int? result)
		{
			var match = PerformRegexMatch(input, pattern);
			if (match is not null && match.Success)
			{
				if (int.TryParse(match.Value, out int val))
				{
					result = val;
					return true;
				}
			}

			result = null;
			return false;
		}

		private static bool FindMatchingSubstringInInput(string input, string pattern, out string result)
		{
			var match = PerformRegexMatch(input, pattern);
			if (match is not null && match.Success)
			{
				result = match.Value;
				return true;
			}

			result = null;
			return false;
		}

		/// <summary>
		/// All matches are collected and the longest wins; among equal lengths, the stable OrderBy
		/// leaves the later one last.
		/// </summary>
		private static bool FindLongestMatchingSubstringInInput(string input, string pattern, out string result)
		{
			try
			{
				var matches = Regex.Matches(input, pattern, RegexOptions.None, timeoutForLongRegexPatterns);
				if (matches.Count > 0)
				{
					List<string> matchList = matches.Cast<Match>().Select(m => m.Value).ToList();
					result = matchList.OrderBy(m => m.Length).Last();
					return true;
				}
			}
			catch (Exception ex)
			{
				if (ex is not RegexMatchTimeoutException)
				{
					Logger.Error(ex.Message);
				}
			}

			result = null;
			return false;
		}

		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Each field pattern after the frame size is an optional group, so it matches at position
		/// zero, possibly with empty text; callers check the captured length or the parse result.
		/// </summary>
		private const string FramesizePattern = @"^(\d\d\d)";
		private const string MotorVoltagePattern = @"([eu][d3])?";
		private const string StatorLengthPattern = @"([a-f])?";
		private const string RatedSpeedPattern = @"(\d\d)?";
		private const string BrakePattern = @"([056])?";
		private const string ConnectionTypePattern = @"([bcvdjnmehxst])?";
		private const string OutputShaftPattern = @"([abfe])?";
		private const string FeedbackDevicePattern = @"([a-z][a-z])?";
		private const string InertiaAndThermistorPattern = @"([abcdx])?";
		/// <summary>
		/// Field patterns are combined in nameplate order; the full pattern leaves the frame group
		/// unanchored, so it can be found inside longer text.
		/// </summary>
		private static string UnimotorPatternNoBrake = $"{FramesizePattern}{MotorVoltagePattern}{StatorLengthPattern}{RatedSpeedPattern}";
		private static string UnimotorNameplatePattern = $@"(\d\d\d){MotorVoltagePattern}{StatorLengthPattern}{RatedSpeedPattern}{BrakePattern}{ConnectionTypePattern}{OutputShaftPattern}{FeedbackDevicePattern}{InertiaAndThermistorPattern}";
		public static List<char> WildCardChars = new List<char> { '*' };
		/// <summary>
		/// These default options are offered when the nameplate leaves the brake, connector or
		/// output shaft unspecified.
		/// </summary>
		private static List<int> BrakeOptions = new List<int> { 0, 5, 6 };
		private static List<string> ConnectorTypes = new List<string> { "B", "C", "V", "J", "N", "T", "M", "D", "E", "H", "X", "S" };
		private static List<string> OutputShafts = new List<string> { "A", "F", "B" };
		/// <summary>
		/// 2.5 ms covers the per-field, model and manufacturer regexes; 5 ms covers the
		/// longest-substring scan.
		/// </summary>
		private static readonly TimeSpan timeoutForShortRegexPatterns = TimeSpan.FromMilliseconds(2.5);
		private static readonly TimeSpan timeoutForLongRegexPatterns = TimeSpan.FromMilliseconds(5);
	}
}
