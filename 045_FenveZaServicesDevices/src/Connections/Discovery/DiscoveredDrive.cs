/*
 * Records one drive found during discovery: its connection settings, drive type, derivative and
 * factory-fit option number, plus the option modules reported for it through AddOption. ToString
 * prints the drive and then each option.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Services.Devices.Strings;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    public class DiscoveredDrive : DiscoveredNode
    {
        private readonly List<DiscoveredOption> _discoveredOptions;

	    public int DriveType { get; private set; }
        public int Derivative { get; private set; }
        public int FactoryFitOptionId { get; private set; }
        
	    /// <summary>
	    /// Returns the backing list itself, so options added later through AddOption also appear in
	    /// an enumeration obtained earlier.
	    /// </summary>
	    public IEnumerable<DiscoveredOption> OptionModules { get { return this._discoveredOptions; } }
	    
        public DiscoveredDrive(ConnectionSettings settings, int driveType, int derivative, int factoryFitOptionId) : base(settings)
        {
            this.DriveType = driveType;
            this.Derivative = derivative;
            _discoveredOptions = new List<DiscoveredOption>();
            this.FactoryFitOptionId = factoryFitOptionId;

        }
		public void AddOption (ConnectionSettings settings, int slotId, int optionId)
		{
			_discoveredOptions.Add (new DiscoveredOption (settings, slotId, optionId));
		}

	    public override string ToString()
	    {
	    	var result = string.Format(SR.DiscoveredDriveSettings, this.Settings, this.DriveType, this.Derivative, this.FactoryFitOptionId);
	    	
	    	foreach (var option in this._discoveredOptions)
	    	{
	    		// Each option is appended after a CRLF, so a drive with two options gives three
	    		// lines.
	    		result = result + "\r\n" + option.ToString();
	    	}
	    		return result;
	    }
    }
}
