/*
 * Read-only view of an encoder nameplate: raw bytes, version, validity flags, drive mode and
 * parameter values.
 */
using System;
using System.Collections.Generic;

using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Mechanical.Feedback
{
	/// <summary>
	/// Interface representing an encoder nameplate
	/// </summary>
	public interface IEncoderNameplate
	{
		byte Version { get; }
		string MotorInformation { get; }
		bool IsValidData { get; }
		bool AutoLoaded { get; }
		DriveModes SpecifiedMode { get; }
		byte[] Data { get; }

		/// <summary>
		/// Each parameter reference key maps to one value.
		/// </summary>
		IDictionary<IParameterReference,PValue> EncoderValues { get; }
	}
}
