using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
  /// <summary>
  /// Tool factory
  /// </summary>
  public abstract class ToolFactory : IToolFactory
  {
    #region Properties

    /// <summary>
    /// Gets the GUID used to uniquely identify driveTools of this type.
    /// </summary>
    /// <value>
    /// The unique identifier of the driveTools.
    /// </value>
    public Guid Guid { get; private set; }

    public virtual Guid ParentFactoryGuid => Guid.Empty;

    #endregion

    /// <summary>
    /// Initialises a new instance of the <see cref="ToolFactory" /> class.
    /// </summary>
    /// <param name="guid">The GUID.</param>
    protected ToolFactory(Guid guid)
    {
      Guid = guid;
    }

    /// <summary>
    /// Gets if the driveTools is supported by the device specified.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>True, if the device is supported.</returns>
    public virtual bool IsToolSupported(IDevice device)
    {
      // By default any device classified as a drive is supported; the device and its classifier
      // must be non-null.
      return device.Classifier.DeviceType == DeviceType.Drive;
    }

    /// <summary>
    /// Creates the tool information used to display the tool in the user interface.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>The driveTools information.</returns>
    public virtual IToolInfo CreateToolInfo(IWorkspaceDrive device)
    {
      // ToolInfoBase.PopulateChildren skips a null tool info, so a factory that does not override
      // this adds nothing.
      return null;
    }

    /// <summary>
    /// Creates the tool information used to display the tool in the user interface.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="option">The option device (i.e. feedback or comms module).</param>
    /// <returns>The driveTools information.</returns>
    public virtual IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
    {
      return null;
    }

    /// <summary>
    /// Gets the tool commands provided by this driveTools.
    /// </summary>
    /// <returns>The driveTools commands.</returns>
    public virtual IEnumerable<IToolCommand> GetToolCommands()
    {
      // Empty rather than null, so callers can enumerate the result without a check.
      return Enumerable.Empty<IToolCommand>();
    }
  }
}
