/*
 * Defines what discovery consumers see of a found device: identity and addressing data,
 * caller-settable selection, ignore and status values, reachability with its reason text, and the
 * identify and address-configuration actions. The remaining members, including Validity and
 * Warning, are read-only here.
 */
using System;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Utils;
using CommsAddress = FenveZa.Connection.CommsAddress;

namespace FenveZa.Comms.Discovery
{
  public interface IDiscoveredDevice
  {
    DiscoveredDrive CommsDiscoveredDrive { get; }
    DriveType   DriveType { get; }
    string      DriveTypeName { get; }
    CommsAddress Address { get; }
    FenveZa.Connection.CommsAddress Address2 { get; }
    int         BaudRate { get; }

    bool IsSelectable { set; get; }
    bool IsSelected { set; get; }
    
    bool Ignore { get; set; }

    NetworkInterfaceData PcNetworkInterface { get; }
    bool IsUnreachable { get; }
    string UnreachableReason { get; }
    string UnreachableReasonDetail { get; }
    bool InBootloader { get; }
    DeviceValidity Validity { get; }
    DiscoveryWarning Warning { get; }
    DiscoveryStatus DiscoveredStatus { get; set; }

    bool IsDriveUsingLinkLocalAddress { get; }

    string ConnectionAddress { get; }

    UInt64 SerialNumber { get; }
    void IdentifyFlash();
    bool ConfigureAddress();
  }

}
