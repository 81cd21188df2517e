/*
 * Presents one bit-field device parameter, the error detection level, as eight separate bool
 * properties for binding. Each getter reads the parameter's integer value as a flags enum and
 * tests one bit, while each setter reads the current value, sets or clears one bit and writes the
 * whole integer back. When the parameters are reloaded, the handler on the old parameter is
 * detached and the parameter is fetched again. A later change to its Value then raises
 * PropertyChanged for all eight bools together, so bound views refresh as one.
 */
using System;
using FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard;
using System.Linq;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.ComponentModel;

namespace FenveZa.FeedbackSetup.Models
{
	public class EncoderErrorDetectionConfigurationModel
		: EncoderConfigurationModelBase
	{
		
		public IParameter ErrorDetectionLevelParameter
		{
			get => Get<IParameter>();
			private set => Set(value);
		}

		public bool EnableWireBreakDetect
		{
			get => GetBit(ErrorDetectionBits.EnableWireBreak);
			set => SetBit(ErrorDetectionBits.EnableWireBreak, value);
		}

		public bool EnablePhaseErrorDetect
		{
			get => GetBit(ErrorDetectionBits.EnablePhaseBreak);
			set => SetBit(ErrorDetectionBits.EnablePhaseBreak, value);
		}

		public bool EnableSsiPowerSupplyAlarmBitMonitor
		{
			get => GetBit(ErrorDetectionBits.EnableSsiPowerSupply);
			set => SetBit(ErrorDetectionBits.EnableSsiPowerSupply, value);
		}

		public bool DisableTrips
		{
			get => GetBit(ErrorDetectionBits.DisableTrips);
			set => SetBit(ErrorDetectionBits.DisableTrips, value);
		}

		public bool DisableTrip7
		{
			get => GetBit(ErrorDetectionBits.DisableTrip7);
			set => SetBit(ErrorDetectionBits.DisableTrip7, value);
		}

		public bool EnableScScCommutatorWireBreak
		{
			get => GetBit(ErrorDetectionBits.EnableScScCommutatorWireBreak);
			set => SetBit(ErrorDetectionBits.EnableScScCommutatorWireBreak, value);
		}

		public bool EnableScScMarkerWireBreak
		{
			get => GetBit(ErrorDetectionBits.EnableScScMarkerWireBreak);
			set => SetBit(ErrorDetectionBits.EnableScScMarkerWireBreak, value);
		}

		public bool EnableSensitiveResolverWireBreak
		{
			get => GetBit(ErrorDetectionBits.EnableSensitiveResolverWireBreak);
			set => SetBit(ErrorDetectionBits.EnableSensitiveResolverWireBreak, value);
		}


		/// <summary>
		/// With no parameter loaded the field reads as None, so every bool getter returns false;
		/// for example a value of 5 reads as EnableWireBreak plus EnableSsiPowerSupply.
		/// </summary>
		private ErrorDetectionBits CurrentBitfield
		{
			get
			{
				if (ErrorDetectionLevelParameter == null)
				{
					return ErrorDetectionBits.None;
				}

				return (ErrorDetectionBits) ErrorDetectionLevelParameter.Value.AsInt;
			}
		}

		/// <summary>
		/// Extract the bool for a single <see cref="ErrorDetectionBits"/> field
		/// </summary>
		private bool GetBit(ErrorDetectionBits bit)
		{
			return CurrentBitfield.HasFlag(bit);
		}

		/// <summary>
		/// Sets a single bool on the <see cref="ErrorDetectionLevelParameter"/> bit field
		/// </summary>
		private void SetBit(ErrorDetectionBits bit, bool value)
		{
			// Read-modify-write keeps the other bits intact; for example, with a current value of
			// 5, setting EnablePhaseBreak gives 5 | 2 = 7, and clearing EnableSsiPowerSupply gives
			// 5 & ~4 = 1.
			var bits = value ? CurrentBitfield | bit : CurrentBitfield & ~bit;
			// With no parameter loaded the write is silently dropped, and the getters keep
			// returning false.
			ErrorDetectionLevelParameter?.SetValue((int)bits);
		}

		public EncoderErrorDetectionConfigurationModel(int slotNumber, int slotInterfaceNumber, bool isSiEncoder)
			: base(slotNumber, slotInterfaceNumber, isSiEncoder)
		{
		}

		protected override void UpdateParametersFromParameterSource()
		{
			if (ErrorDetectionLevelParameter != null)
			{
				// Detach from the previous parameter before replacing it, so that a stale
				// parameter no longer raises events on this model and the handler is never
				// attached twice.
				ErrorDetectionLevelParameter.PropertyChanged -= ErrorDetectionLevelPropertyChanged;
			}

			// Clear existing parameters from collection
			Parameters.Clear();

			// Fetch updated parameters from ParameterSource
			ErrorDetectionLevelParameter = this.AddParameterFromDefinition<ErrorDetectionLevelParameterDefinition>();
			// This runs only after the new parameter is in place, so the valid states are worked
			// out against the freshly fetched parameter.
			UpdateParameterValidStatesForCurrentConfiguration();

			if (ErrorDetectionLevelParameter != null)
			{
				// Listen for changes so we can update all of the bool properties
				ErrorDetectionLevelParameter.PropertyChanged += ErrorDetectionLevelPropertyChanged;
			}
		}

		private void ErrorDetectionLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The nameof expression yields just "Value", so changes to any other property of the
			// parameter are ignored here.
			if (e.PropertyName == nameof(ErrorDetectionLevelParameter.Value))
			{
				RaiseValueChangedEvents();
			}
		}

		private void RaiseValueChangedEvents()
		{
			// RaisePropertyChanged on all of the properties that may have changed as a result of ErrorDetectionLevel having been changed
			RaisePropertyChanged(nameof(EnableWireBreakDetect));
			RaisePropertyChanged(nameof(EnablePhaseErrorDetect));
			RaisePropertyChanged(nameof(EnableSsiPowerSupplyAlarmBitMonitor));
			RaisePropertyChanged(nameof(DisableTrips));
			RaisePropertyChanged(nameof(DisableTrip7));
			RaisePropertyChanged(nameof(EnableScScCommutatorWireBreak));
			RaisePropertyChanged(nameof(EnableScScMarkerWireBreak));
			RaisePropertyChanged(nameof(EnableSensitiveResolverWireBreak));
		}

		/// <summary>
		/// Sets the ErrorDetectionLevel parameter to zero, clearing all of its bits
		/// </summary>
		public void DisableAllErrorDetection()
		{
			// As in SetBit, with no parameter loaded the write is silently dropped.
			ErrorDetectionLevelParameter?.SetValue(0.0m);
		}

		/// <summary>
		/// Each member occupies one distinct bit in positions 0 to 7, so members combine with | and
		/// all eight fit in the int cast used by SetBit.
		/// </summary>
		[Flags]
		internal enum ErrorDetectionBits
		{
			None = 0,
			EnableWireBreak = 1 << 0,
			EnablePhaseBreak = 1 << 1,	
			EnableSsiPowerSupply = 1 << 2,
			DisableTrips = 1 << 3,
			DisableTrip7 = 1 << 4,
			EnableScScCommutatorWireBreak = 1 << 5,
			EnableScScMarkerWireBreak = 1 << 6,
			EnableSensitiveResolverWireBreak = 1 << 7
		}
	}
}
