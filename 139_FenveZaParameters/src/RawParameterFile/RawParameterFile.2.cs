using System;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters.ParameterFile.Internal;

namespace FenveZa.Parameters.RawParameterFile
{
	/// <summary>
	/// Describes the file type for a raw parameter file.
	/// </summary>
	public enum RawParameterFileType
	{
		/// <summary>
		/// Type not known.
		/// </summary>
		Unknown = 0,
        
		/// <summary>
		/// A regular parameter file for this drive.
		/// </summary>
		Normal = 1,
        
		/// <summary>
		/// A file that specifies the difference between this drive and its firmware defaults.
		/// </summary>
		DifferenceFromDefault = 2,

		/// <summary>
		/// A file that contains a macro for this drive.
		/// </summary>
		Macro = 3
	}
    
	/// <summary>
	/// Describes what to do if a parameter filter is not met.
	/// </summary>
	[Flags]
	public enum ParameterFilter : int
	{
		/// <summary>
		/// Do not filter [default].
		/// </summary>
		None = 0xFF,
		/// <summary>
		/// Only include cloneable parameters.
		/// </summary>
		Cloneable = 1 << 0,
		/// <summary>
		/// Only include non-default parameters.
		/// </summary>
		NonDefault = 1 << 1,
		/// <summary>
		/// Only include parameters whose menu is zero.
		/// </summary>
		IncludeMenuZero = 1 << 6,
		/// <summary>
		/// Only include parameters without the NoDownload attribute.
		/// </summary>
		IncludeNoDownload = 1 << 7,
		/// <summary>
		/// Only include readonly parameters without the NonVisible attribute.
		/// </summary>
		IncludeNonVisible = 1 << 8,
		/// <summary>
		/// Only include readonly parameters without the NonZeroReadOnly attribute.
		/// </summary>
		IncludeNonZeroReadOnly = 1 << 9,
	}
    
	/// <summary>
	/// A flags enum that keeps track of the warnings generated during parameter file transfer
	/// </summary>
	[Flags]
	public enum TransferWarnings
	{
		/// <summary>
		/// Parameters have been mapped from parameter file with different watt range.
		/// </summary>
		RatingChange = 0x01,
        
		/// <summary>
		/// Parameters have been mapped from parameter file with different current scaling range.
		/// </summary>
		CurrentScalingChange = 0x02,
        
		/// <summary>
		/// Parameters have been mapped from parameter file with different option 1.
		/// </summary>
		Option1Change = 0x04,
        
		/// <summary>
		/// Parameters have been mapped from parameter file with different option 2.
		/// </summary>
		Option2Change = 0x08,
        
		/// <summary>
		/// Parameters have been mapped from parameter file with different option 3.
		/// </summary>
		Option3Change = 0x10,
        
		/// <summary>
		/// Parameters have been mapped from parameter file with different option 4.
		/// </summary>
		Option4Change = 0x20,
        
		/// <summary>
		/// Parameters have been mapped from parameter file with different Derivative code.
		/// </summary>
		DerivativeChange = 0x40
	}
}
