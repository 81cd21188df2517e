using System;
using System.Collections.Generic;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders
{
	/// <summary>
	/// A class that is used to select a feedback encoder type that is selected through a parameter.
	/// </summary>
	public class VariableEncoderSelection : EncoderSelection
	{
		readonly ICachedToolParameter _deviceTypeParameter;
		readonly PositionInterfaceLocation _positionInterfaceLocation;
		/// <summary>
		/// Used only on position interface 2, where raw values 1 to 6 stand for these encoder types
		/// instead of the enum values themselves; any other value there maps to None.
		/// </summary>
		readonly Dictionary<int, EncoderType> _p2EncoderTypeCrossReference =
			new Dictionary<int, EncoderType>
				{
					{1, EncoderType.Ab},
					{2, EncoderType.Fd},
					{3, EncoderType.Fr },
					{4, EncoderType.EnDat},
					{5, EncoderType.Ssi},
					{6, EncoderType.BiSs}
				};

		/// <summary>
		/// Initializes a new instance of <see cref="VariableEncoderSelection"/>.
		/// </summary>
		/// <param name="deviceTypeParameter">The parameter that holds the encoder type for the drive.</param>
		/// <param name="positionInterface">The position interface whose <see cref="PositionInterfaceLocation"/> gives the position interface number.</param>
		internal VariableEncoderSelection(ICachedToolParameter deviceTypeParameter, PositionInterfaceViewModel positionInterface)
		{
			Requires.NotNull(deviceTypeParameter, "deviceTypeParameter");

			_deviceTypeParameter = deviceTypeParameter;
			// Only the location is kept; positionInterface is not null-checked, so a null view
			// model throws here after the parameter check passed.
			_positionInterfaceLocation = positionInterface.PositionInterfaceLocation;
			// The handler keeps this object reachable from the parameter for the parameter's
			// lifetime, since there is no unsubscribe.
			deviceTypeParameter.ParameterValueChanged += OnDeviceTypeParameter_ParameterValueChanged;
		}

		/// <summary>
		/// Fires when the encoder has been changed.
		/// </summary>
		internal event EventHandler EncoderChanged;

		/// <summary>
		/// Gets which <see cref="EncoderType"/> is selected.
		/// </summary>
		public override EncoderType SelectedEncoder
		{
			get
			{
				// On other interfaces the raw value is cast straight to EncoderType, so it must
				// already be an enum value; e.g. interface 2 with value 4 gives EnDat, interface 1
				// with value 4 gives (EncoderType)4.
				EncoderType result = (EncoderType)DeviceTypeParameter.Value.AsInt;
				if (_positionInterfaceLocation.InterfaceNumber == 2)
				{
					if (_p2EncoderTypeCrossReference.ContainsKey((int)result))
					{
						result = _p2EncoderTypeCrossReference[(int)result];
					}
					else result = EncoderType.None;
				}

				return result;
			}
		}

		/// <summary>
		/// Gets whether the encoder type can be changed.  Generally this will be <see langword="false"/> when
		/// the encoder is fixed for the device.
		/// </summary>
		public override bool CanChangeEncoder
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the parameter that contains the selected encoder type.
		/// </summary>
		internal ICachedToolParameter DeviceTypeParameter
		{
			get { return _deviceTypeParameter; }
		}

		/// <summary>
		/// Gets the name of the selected encoder.
		/// </summary>
		internal override string EncoderName
		{
			// Uses the parameter's caption, so the name follows the drive's text rather than the
			// mapped EncoderType.
			get { return DeviceTypeParameter.MnemonicCaption; }
		}

		/// <summary>
		/// Fires when the encoder has been changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">Arguments describing when the parameter has changed.</param>
		void OnDeviceTypeParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
		{
			// Copied to a local so an unsubscribe on another thread between the null test and the
			// call cannot cause a null invocation.
			EventHandler encoderChanged = EncoderChanged;
			if (encoderChanged != null)
			{
				encoderChanged(this, new EventArgs());
			}
		}
	}
}
