/*
 * Loads a device's troubleshooter rule tree from a language-specific YAML file and walks it to
 * produce a question or an answer. Load deserializes the rules, then replaces placeholder children
 * with one choice per alarm or trip from the device health data. TroubleshootDrive stores the
 * device, builds a DynamicExpresso interpreter exposing parameter lookups and variables, and
 * evaluates rules depth-first until one yields a result. A multichoice question is answered later
 * through AnswerDiagnosticsQuestion, which reuses that interpreter and device, so
 * TroubleshootDrive must run first.
 */
using FenveZa.Common;
using FenveZa.DeviceSupport.Diagnostics.Alarms;
using FenveZa.DeviceSupport.Diagnostics.Trips;
using FenveZa.DeviceSupport.Diagnostics.Troubleshooter;
using FenveZa.DeviceSupport.Diagnostics.Yaml;
using FenveZa.Devices;
using FenveZa.Parameters;
using DynamicExpresso;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace FenveZa.DeviceSupport.Diagnostics
{
	// Troubleshooter Data structures

	internal class TroubleshooterDataLoader : IDataLoader
	{
		/// <summary>
		/// Typed signatures let the interpreter register P and PD for both an (m, p) number pair
		/// and a parameter name.
		/// </summary>
		private delegate bool IsInFunc(int x, params int[] vars);
		private delegate int ParValueFunc(int m, int p);
		private delegate int ParValueFunc2(string parName);
		private delegate decimal ParValueDecimalFunc(int m, int p);
		private delegate decimal ParValueDecimalFunc2(string parName);

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Set by TroubleshootDrive and read by every condition evaluation, including later
		/// AnswerDiagnosticsQuestion calls.
		/// </summary>
		private Interpreter _interpreter;
		private IDevice _device;

		public bool IsComplete
		{
			get { return true; }
		}

		public List<Rule> Rules { get; set; }

		public Dictionary<string, string> Variables { get; set; }

		/// <summary>
		/// Returns true when this rule settled the result. Checks run in order: condition, child
		/// group, goto, question, answer. result is passed by ref so nested calls can replace it,
		/// and an incoming question carries cascaded rules forward.
		/// </summary>
		private bool EvaluateRule(Rule rule, ref ITroubleshooterResult result)
		{
			Log.Debug("Evaluating rule: {0}", rule);

			if (!EvaluateRuleCondition(rule))
			{
				return false;
			}

			var question = result as TroubleshooterQuestion;

			// A rule with children that is not a multichoice question acts as a group, even with a
			// Question set: its first matching child wins. A multichoice question keeps its
			// children as options for PrepareQuestions instead.
			if (rule.HasChildRules && (rule.Question == null || !rule.Multichoice))
			{
				var subResult = EvaluateRules(rule.Rules, ref result);

				// A cascading group appends its own summary and suggestions after the child's
				// answer, e.g. child summary A and parent summary B give A, a blank line, then B.
				if (rule?.Cascade == true)
				{
					(result as TroubleshooterAnswer)?.Append(rule);
				}

				return subResult;
			}

			if (!string.IsNullOrEmpty(rule.Goto))
			{
				Log.Debug("Rule goto: " + rule.Goto);

				// The target is searched across the whole tree; a missing one only logs and fails
				// this rule, so the next sibling is tried.
				var targetRule = FindRule(rule.Goto);

				if (targetRule == null)
				{
					Log.Warn("Rule with ID '{0}' cannot be found", rule.Goto);
					return false;
				}

				return EvaluateRule(targetRule, ref result);
			}

			// A question that also has suggestions falls through and becomes an answer.
			if (!string.IsNullOrEmpty(rule.Question) && rule.Suggestions == null)
			{
				Log.Debug("Rule poses question: " + rule.Question);

				var myQuestion = PrepareQuestions(rule);

				// When the question being answered came from a cascading rule, that rule is kept
				// so the final answer can append it.
				if (question?.Rule?.Cascade == true)
				{
					myQuestion.CascadedRules.Add(question.Rule);
				}

				result = myQuestion;
				return true;
			}

			var answer = new TroubleshooterAnswer(rule, _device);

			// Rules gathered from cascading questions are appended in the order they were added.
			if (question != null && question.CascadedRules.Any())
			{
				foreach (var cascadedRule in question.CascadedRules)
				{
					answer.Append(cascadedRule);
				}
			}

			result = answer;
			// An answer whose Summary is still null (no summary and no question) reports no match
			// so the search goes on, yet stays in result; if nothing later matches, the caller
			// receives it.
			return result?.Summary != null;
		}

		private bool EvaluateRules(IEnumerable<Rule> rules, ref ITroubleshooterResult result)
		{
			foreach (var rule in rules)
			{
				if (EvaluateRule(rule, ref result))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each list's own rules are checked before descending into children in order, so the first
		/// match found wins when ids repeat.
		/// </summary>
		private Rule FindRule(IEnumerable<Rule> rules, string id)
		{
			foreach (var rule in rules)
			{
				if (id == rule.Id)
				{
					return rule;
				}
			}

			foreach (var rule in rules)
			{
				if (rule.Rules != null)
				{
					var r = FindRule(rule.Rules, id);
					if (r != null)
					{
						return r;
					}
				}
			}

			return null;
		}

		private Rule FindRule(string id)
		{
			return FindRule(Rules, id);
		}

		/// <summary>
		/// A missing parameter yields int.MinValue, in this and the other three lookups, so
		/// conditions can compare against that value instead of failing.
		/// </summary>
		private decimal GetParameterValueDecimalFunc(int m, int p)
		{
			var parameter = _device.Parameter(m, p);

			if (parameter == null)
			{
				return int.MinValue;
			}
			return parameter.Value.AsDecimal;
		}

		private decimal GetParameterValueDecimalFunc(string parName)
		{
			var parameter = _device.Parameter(parName);

			if (parameter == null)
			{
				return int.MinValue;
			}
			return parameter.Value.AsDecimal;
		}

		private int GetParameterValueFunc(int m, int p)
		{
			var parameter = _device.Parameter(m, p);

			if (parameter == null)
			{
				return int.MinValue;
			}
			return parameter.Value.AsInt;
		}

		private int GetParameterValueFunc(string parName)
		{
			var parameter = _device.Parameter(parName);

			if (parameter == null)
			{
				return int.MinValue;
			}
			return parameter.Value.AsInt;
		}

		private bool ParameterExistsFunc(int m, int p)
		{
			return _device.Parameter(m, p) != null;
		}

		private void PrepareInterpreter(Dictionary<string, object> variables)
		{
			// IntValueIn(x, a, b, ...) is true when x equals any listed value, e.g. IntValueIn(3,
			// 1, 3) is true.
			IsInFunc isInFunc = (x, y) => y.Contains(x);
			ParValueFunc parValue = (int m, int p) => { return GetParameterValueFunc(m, p); };
			ParValueFunc2 parValue2 = (string s) => { return GetParameterValueFunc(s); };
			ParValueDecimalFunc parValueD = (int m, int p) => { return GetParameterValueDecimalFunc(m, p); };
			ParValueDecimalFunc2 parValue2D = (string s) => { return GetParameterValueDecimalFunc(s); };

			// P returns an int and PD a decimal, each registered so conditions can call it as P(m,
			// p) or P(name).
			_interpreter = new Interpreter()
				.SetVariable("device", _device)
				.SetFunction("IntValueIn", isInFunc)
				.SetFunction("P", parValue)
				.SetFunction("P", parValue2)
				.SetFunction("PD", parValueD)
				.SetFunction("PD", parValue2D);

			// Configured variables whose value contains a parameter reference anywhere are bound
			// to its current value: P5.12 binds AsInt of parameter (5, 12), PD_speed binds
			// AsDecimal of the parameter named speed. Other values bind as plain strings. If the
			// parameter is not found the variable is not set, and a condition using it throws and
			// counts as false.
			foreach (var variable in Variables ?? new Dictionary<string, string>())
			{
				var v = variable.Value;
				var match = Regex.Match(v, @"P(?<type>D)?(?:(?<m>\d+)\.(?<p>\d+)|_(?<name>\w+))");
				if (match.Success)
				{
					var type = match.Groups["type"].Value;
					var m = match.Groups["m"].Value;
					var p = match.Groups["p"].Value;
					var name = match.Groups["name"].Value;

					var parameter = string.IsNullOrEmpty(name) ? _device.Parameter(int.Parse(m), int.Parse(p)) : _device.Parameter(name);
					if (parameter != null)
					{
						if (type == "D")
						{
							_interpreter.SetVariable(variable.Key, parameter.Value.AsDecimal);
						}
						else
						{
							_interpreter.SetVariable(variable.Key, parameter.Value.AsInt);
						}
					}
				}
				else
				{
					_interpreter.SetVariable(variable.Key, v);
				}
			}

			// Caller-supplied variables are set last, so they override configured ones of the same
			// name.
			if (variables != null)
			{
				foreach (var variable in variables)
				{
					_interpreter.SetVariable(variable.Key, variable.Value);
				}
			}
		}

		/// <summary>
		/// Yes/no questions carry no options. For multichoice, only children whose condition holds
		/// now, against live device values, become options.
		/// </summary>
		private TroubleshooterQuestion PrepareQuestions(Rule r)
		{
			var question = new TroubleshooterQuestion(r.Question, r, _device);

			if (!r.Multichoice)
			{
				return question;
			}

			question.MultiChoice = true;
			var answerRules = new List<Rule>();

			foreach (var subRule in r.Rules)
			{
				if (EvaluateRuleCondition(subRule))
				{
					answerRules.Add(subRule);
				}
			}

			question.AnswerRules = answerRules;

			return question;
		}

		/// <summary>
		/// A child whose Question is $ALARMS or $TRIPS is replaced by one option per alarm or trip,
		/// and the parent becomes multichoice; other children are expanded recursively. Each option
		/// wraps one answer rule with Id _alarm_&lt;id&gt; or _trip_&lt;id&gt;, which goto rules
		/// can target. Options go after the existing children, and the placeholder is removed only
		/// when some option was generated.
		/// </summary>
		private static List<Rule> ExpandDynamicRules(Rule rule, DeviceHealthDataLoader diagData)
		{
			if (rule.Rules == null)
			{
				return null;
			}

			var newRules = new List<Rule>();
			Rule removeRule = null;

			foreach (var r in rule.Rules)
			{
				if (r.Question == "$ALARMS")
				{
					removeRule = r;
					rule.Multichoice = true;

					// Alarms are ordered by Id and captioned by Display and Caption; trips keep
					// their source order, may be null, and are captioned by Display and Summary.
					foreach (var alarm in diagData.AlarmFlags.OrderBy(a => a.Id))
					{
						var id = alarm.Id;
						var a = alarm;

						var newRule = new Rule
						{
							Question = a.Display + " - " + a.Caption,
							Rules = new List<Rule>
								{
									new Rule
									{
										Id = "_alarm_" + id,
										Summary = a.Display + " - " + a.Caption + Environment.NewLine + Environment.NewLine + a.Summary,
										Suggestions = a.Suggestions?.ToList()
                                    }
								}
						};

						newRules.Add(newRule);
					}
				}
				else if (r.Question == "$TRIPS")
				{
					removeRule = r;
					rule.Multichoice = true;

					if (diagData.TripFlags != null)
					{
						foreach (var trip in diagData.TripFlags)
						{
							var newRule = new Rule
							{
								Question = trip.Display + " - " + trip.Summary,
								Rules = new List<Rule>
								{
									new Rule
									{
										Id = "_trip_" + trip.Id,
										Summary = trip.Display + " - " + trip.Caption + Environment.NewLine + Environment.NewLine + trip.Summary,
										Suggestions = trip.Suggestions?.ToList()
                                    }
								}
							};

							newRules.Add(newRule);
						}
					}
				}
				else
				{
					ExpandDynamicRules(r, diagData);
				}
			}

			if (newRules.Count > 0)
			{
				rule.Rules.AddRange(newRules);

				if (removeRule != null)
				{
					rule.Rules.Remove(removeRule);
				}
			}

			return newRules;
		}

		internal ITroubleshooterResult AnswerDiagnosticsQuestion(TroubleshooterQuestion question, bool answer, ref ITroubleshooterResult result)
		{
			return null;
		}

		/// <summary>
		/// Handles only multichoice questions with children. A one-based answer n evaluates option
		/// n - 1, re-checking its condition; a generated alarm option is a group whose single child
		/// yields the alarm's answer. Out-of-range answers such as 0 or Count + 1 return result
		/// unchanged.
		/// </summary>
		internal ITroubleshooterResult AnswerDiagnosticsQuestion(TroubleshooterQuestion question, int answer, ref ITroubleshooterResult result)
		{
			if (question.Rule != null && question.Rule.Multichoice && question.Rule.HasChildRules && answer >= 1 && answer <= question.AnswerRules.Count)
			{
				var rule = question.AnswerRules[answer - 1];
				EvaluateRule(rule, ref result);
			}

			return result;
		}

		/// <summary>
		/// Conditions are DynamicExpresso expressions over P, PD, IntValueIn, device and the
		/// variables. An expression that throws or is not boolean fails the cast and counts as
		/// false after a warning.
		/// </summary>
		internal bool EvaluateRuleCondition(Rule r)
		{
			if (string.IsNullOrEmpty(r.Condition))
			{
				//empty condition is considered as 'true'
				return true;
			}

			var result = false;

			try
			{
				result = (bool)_interpreter.Eval(r.Condition);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "Exception processing rule {0}. Rule ignored.", r);
			}

			return result;
		}

		/// <summary>
		/// The first file that parses is used, searched in the order full culture name, two-letter
		/// language, default language, e.g. Troubleshooter.en-GB.yaml then Troubleshooter.en.yaml.
		/// A plugin's diagnostics identifier can replace the device folder name.
		/// </summary>
		internal static TroubleshooterDataLoader Load(IDevice device)
		{
			if (device.Classifier == null)
			{
				throw new ArgumentNullException(nameof(device), "Device classifier cannot be null");
			}

			TroubleshooterDataLoader data = null;
			var languageList = new List<string> { DeviceSupportProvider.Language.Name, DeviceSupportProvider.Language.TwoLetterISOLanguageName, DeviceSupportProvider.DefaultLanguage.TwoLetterISOLanguageName };
			var deviceName = device.Classifier.DeviceName;

			if (DeviceSupportProvider.PluginProvider.MethodExists(nameof(IDeviceConfiguration.GetDiagnosticsIdentifier), device))
			{
				deviceName = (string)DeviceSupportProvider.PluginProvider.Method(nameof(IDeviceConfiguration.GetDiagnosticsIdentifier), device);
			}

			// Keys are camel-cased property names, e.g. confirmFailTarget; unknown keys are
			// ignored, and a single suggestion key fills Suggestions through the write-only
			// setter.
			var deserializer = new DeserializerBuilder()
				.WithNamingConvention(CamelCaseNamingConvention.Instance)
				.WithTypeConverter(new ParameterReferenceYamlTypeConverter())
				.IgnoreUnmatchedProperties()
				.Build();

			// Exceptions inside this callback are swallowed by YamlHelper and the next language is
			// tried; data stays null if no file parses.
			YamlHelper.ParseFile(languageList, deviceName, "Troubleshooter", reader =>
			{
				data = deserializer.Deserialize<TroubleshooterDataLoader>(reader);

				var diagData = DeviceHealthDataLoader.Load(device);

				foreach (var rule in data.Rules)
				{
					ExpandDynamicRules(rule, diagData);                    
				}

				return;
		});

			return data;
		}

		/// <summary>
		/// Run drive troubleshooter with optionally supplying variables
		/// </summary>
		/// <param name="variables">Optional variables</param>
		/// <returns>Result will be either a summary or a question</returns>
		public ITroubleshooterResult TroubleshootDrive(IDevice device, Dictionary<string, object> variables = null)
		{
			// Starts from the top-level rules; the result is the first question or answer found, a
			// summary-less answer, or null.
			ITroubleshooterResult result = null;
			_device = device;
			PrepareInterpreter(variables);
			EvaluateRules(Rules, ref result);

			return result;
		}

		/// <summary>
		/// Run drive troubleshooter with optionally supplying variables
		/// </summary>
		/// <param name="device"></param>
		/// <param name="variables">Optional variables</param>
		/// <param name="ruleId">Find specific rule by ID</param>
		/// <returns>Result will be either a summary or a question</returns>
		public ITroubleshooterResult TroubleshootDrive(IDevice device, Dictionary<string, object> variables = null, string ruleId = null)
		{
			// An empty ruleId runs the whole tree; otherwise only that rule is evaluated, and an
			// unknown id returns null.
			if (string.IsNullOrEmpty(ruleId))
			{
				return TroubleshootDrive(device, variables);
			}

			ITroubleshooterResult result = null;
			_device = device;
			PrepareInterpreter(variables);

			var rule = FindRule(ruleId);
			if (rule != null)
			{
				EvaluateRule(rule, ref result);
			}

			return result;
		}
	}
}
