/*
 * Runs a multiple-choice question for picking an autotune test. Initialise stores the subtitle and
 * whether the drive is a pump drive. ChangeMode must run after Initialise, because the rebuild
 * reads that pump flag to choose one of two paths. Each path fills PossibleAnswers again and
 * resets SelectedAnswer. Every answer change raises a change notice for SafetyAdvice, which maps
 * the chosen test to an advice string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenveZa.Common;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using ConfigPageStrings = FenveZa.Virgo.UI.Views.GT8.Autotune.Strings.ConfigPage;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Questions
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "4 out of the 14 classes referenced are enumeration classes, the rest of the classes are manager classes. Necessary for this class's high responsibility.")]
	[SuppressMessage("Microsoft.Security", "CA2112:SecuredTypesShouldNotExposeFields", Justification = "Legacy code")]
	class AutotuneTestQuestion : MultipleChoiceQuestionBase<AutotuneTestType>
	{
		/// <summary>
		/// Set by Initialise and read on each rebuild. It stays false until Initialise runs, so
		/// until then the non-pump path is used.
		/// </summary>
		bool _isPumpDrive;

		#region Constructors

		public AutotuneTestQuestion()
		{
			IsVisible = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Every assignment raises a SafetyAdvice notice, including the resets made while
		/// rebuilding answers, because SafetyAdvice is computed on each read rather than stored.
		/// </summary>
		public override AutotuneTestType SelectedAnswer
		{
			get { return base.SelectedAnswer; }
			set
			{
				base.SelectedAnswer = value;
				// Answer Changes
				RaisePropertyChanged(() => SafetyAdvice);
			}
		}


		public string Subtitle { get; private set; }

		public string SafetyAdvice { get { return GetSafetyAdvice(SelectedAnswer); } }

		#endregion Properties

		#region Methods

		internal override AutotuneTestType UnspecifiedAnswer { get { return AutotuneTestType.Unspecified; } }

		#region Internal Methods

		internal void Initialise(ToolConfig config)
		{
			// The elevator check comes first, so a config flagged as both elevator and pump drive
			// gets the elevator subtitle. The pump flag is still stored below.
			Subtitle = config.IsElevatorDrive ? ConfigPageStrings.AutotuneTestSubtitleForElevatorDrives :
				config.IsPumpDrive ? ConfigPageStrings.AutotuneTestSubtitleForF600Drives :
				ConfigPageStrings.AutotuneTestSubtitleForNonElevatorDrives;
			_isPumpDrive = config.IsPumpDrive;
		}

		internal void ChangeMode(DriveModeType driveMode, Func<string, IToolParameter> getParameterFunc)
		{
			RebuildPossibleAnswers(driveMode, getParameterFunc);
		}

		#endregion Internal Methods

		#region Private Methods

		private void RebuildPossibleAnswers(DriveModeType driveMode, Func<string, IToolParameter> getParameterFunc)
		{
			if (_isPumpDrive)
			{
				IToolParameter rfcFeedbackMode = getParameterFunc("RfcFbckMode");

				IEnumerable<AutotuneTestType> relevantAutotuneTests = CreateRelevantAutotuneTestsPumpDrive(driveMode, rfcFeedbackMode);
				// The list is cleared before the AutoTune check, so answers from an earlier mode
				// are removed even when no new ones are added.
				PossibleAnswers.Clear();

				// Without an AutoTune parameter nothing is added, and the check below forces
				// Unspecified. Otherwise RFC_A offers Stationary and FullStationary, and every
				// other mode offers Basic and Improved.
				if (getParameterFunc("AutoTune") != null)
				{
					var enumMemberFactory = new EnumMemberFactory<AutotuneTestType>();
					foreach (AutotuneTestType availableOption in relevantAutotuneTests)
					{
						PossibleAnswers.Add(enumMemberFactory.CreateEnumMember(availableOption));
					}

					if (driveMode == DriveModeType.RFC_A)
					{
						// A feedback mode of 0 gives Stationary. Any other value, or a missing
						// parameter, gives FullStationary.
						SelectedAnswer = rfcFeedbackMode?.Value == 0M ? AutotuneTestType.Stationary : AutotuneTestType.FullStationary;
					}
					else
						SelectedAnswer = AutotuneTestType.Basic;
				}

				// The pump test list always has two entries, so this is reached only when the
				// AutoTune parameter was missing.
				if (!PossibleAnswers.Any())
				{
					//Force US to unspecified as other autotune test type not available
					SelectedAnswer = AutotuneTestType.Unspecified;
				}

				return;
			}

			// Non-pump drives get the filtered list for the mode and always end with Unspecified
			// selected, with no default answer.
			var autotuneTestParameter = CreateRelevantAutotuneTests(driveMode);
			PossibleAnswers.Clear();

			var autotuneTestFactory = new EnumMemberFactory<AutotuneTestType>();
			foreach (AutotuneTestType availableOption in autotuneTestParameter)
			{
				PossibleAnswers.Add(autotuneTestFactory.CreateEnumMember(availableOption));
			}

			SelectedAnswer = AutotuneTestType.Unspecified;
		}

		private IEnumerable<AutotuneTestType> CreateRelevantAutotuneTestsPumpDrive(DriveModeType driveMode,
			IToolParameter rfcFeedbackMode)
		{
			AutotuneTestType[] testTypes;
			if (driveMode == DriveModeType.RFC_A)
				testTypes = new[] { AutotuneTestType.Stationary, AutotuneTestType.FullStationary };
			else
				testTypes = new[] { AutotuneTestType.Basic, AutotuneTestType.Improved };

			return testTypes;
		}

		private string GetSafetyAdvice(AutotuneTestType autotuneTest)
		{
			switch (autotuneTest)
			{
				case AutotuneTestType.Basic:
					return ConfigPageStrings.SafetyAdviceForBasic;
				case AutotuneTestType.Improved:
					return ConfigPageStrings.SafetyAdviceForImproved;
				case AutotuneTestType.Stationary:
					return ConfigPageStrings.SafetyAdviceForStationary;
				case AutotuneTestType.Rotating:
					return ConfigPageStrings.SafetyAdviceForRotating;
				case AutotuneTestType.Mechanical:
					return ConfigPageStrings.SafetyAdviceForMechanical;
				case AutotuneTestType.Locked:
					return ConfigPageStrings.SafetyAdviceForLocked;
				case AutotuneTestType.FullStationary:
					return ConfigPageStrings.SafetyAdviceForFullStationary;
				// Unspecified, and any test without a case above, gives an empty string.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Each mode's list is narrowed to the tests also found in {Stationary, Rotating}, and
		/// Intersect keeps the first list's order. For example, Fixed_Boost gives Stationary then
		/// Rotating, RFC_S gives Stationary only, and a mode without a case gives nothing. The
		/// result is evaluated lazily, when the caller enumerates it.
		/// </summary>
		private static IEnumerable<AutotuneTestType> CreateRelevantAutotuneTests(DriveModeType driveMode)
		{
			var openLoopTests = new AutotuneTestType[0];
			switch (driveMode)
			{
				case DriveModeType.Closed_Loop:
					openLoopTests = new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating };
					break;
				case DriveModeType.Fixed_Boost:
					openLoopTests = new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating, AutotuneTestType.Mechanical };
					break;
				case DriveModeType.RFC_A:
					openLoopTests = new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating, AutotuneTestType.Mechanical, AutotuneTestType.Locked };
					break;
				case DriveModeType.RFC_S:
					openLoopTests = new[] { AutotuneTestType.Stationary };
					break;
			}

			var rfsSStaticTests = new[] { AutotuneTestType.Stationary, AutotuneTestType.Rotating };
			return openLoopTests.Intersect(rfsSStaticTests);
		}

		#endregion Private Methods

		#endregion Methods
	}
}
