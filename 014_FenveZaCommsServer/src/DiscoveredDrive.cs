namespace FenveZa.CommsServer
{
	#region using directives
	using System;
	using System.Collections.Generic;
	using FenveZa.Connection;
	#endregion using directives

	/// <summary>
	/// This class manages a record of a discovered drive.
	/// </summary>
	public class DiscoveredDrive
		: DiscoveredNode,
		  IDriveNode,
		  IEquatable<DiscoveredDrive>
	{                               
		#region Constructors and destructor
		/// <summary>
		/// Creates an instance of a DiscoveredDrive with a protocol and address.
		/// </summary>
		/// <param name="TheProtocol">protocol for discovery</param>
		/// <param name="TheAddress">address for node for discovery</param>
		public DiscoveredDrive(Protocol TheProtocol, CommsAddress TheAddress)
			: base((Protocol)TheProtocol.Clone(), (CommsAddress)TheAddress.Clone())
		{
			// The base gets the results of Clone, not the caller's protocol and address instances.
			// The option list starts empty rather than null.
			this.OptionModules = new List<IOptionNode>();
		}
		#endregion Constructors and destructors

	    #region Properties

	    /// <summary>
	    /// Get/Set the drive type
	    /// </summary>
	    public int DriveType { get; set; }

	    /// <summary>
	    /// Get/Set the drive derivative
	    /// </summary>
	    public int Derivative { get; set; }

	    /// <summary>
	    /// Get/Set the drive status
	    /// </summary>
	    public int Status { get; set; }

	    /// <summary>
	    /// Get/Set the Factory Fit Option
	    /// </summary>
	    public int FactoryFitOptionID { get; set; }

	    /// <summary>
	    /// Option Modules (including primary and aux)
	    /// </summary>
	    public List<IOptionNode> OptionModules { get; set; }

	    /// <summary>
	    /// Gets/Sets the drive serial number
	    /// </summary>
	    public string SerialNumber { get; set; }

	    /// <summary>
	    /// Gets/Sets the drive name
	    /// </summary>
	    public string DriveName { get; set; }

	    /// <summary>
	    /// Gets/Sets the entry slot number
	    /// </summary>
	    public int EntrySlotNumber { get; set; }

	    /// <summary>
	    /// Gets/Sets whether the drive is a duplicate
	    /// </summary>
	    public bool IsDuplicate { get; set; }

	    /// <summary>
	    /// Gets/Sets whether the drive is connected
	    /// </summary>
	    public bool IsConnected { get; set; }

	    /// <summary>
	    /// Gets/Sets whether the drive is paired
	    /// </summary>
	    public bool IsPaired { get; set; }

	    /// <summary>
	    /// Gets/Sets the BL strength
	    /// </summary>
	    public short BLStrength { get; set; }

	    #endregion

		#region IEquatable<DiscoveredDrive> Members

		/// <summary>
		/// Equality uses SerialNumber alone. Two records with the same serial are equal even if
		/// their addresses differ, and so are two with null serials. A null other is never equal.
		/// </summary>
		public bool Equals(DiscoveredDrive other)
		{
			if (other == null)
			{
				return false;
			}
			return other.SerialNumber == this.SerialNumber;
		}
		#endregion
	}

}
