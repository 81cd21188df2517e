/*
 * Converts between three status types used for file commands: the comms server file status, the
 * command message result and the connection file status. The pairs OK/Success/Ok, ID session
 * incorrect/AlreadyIdentified/NetworkFileId, no drive/NoConnectedDrive/NetworkFileNoDrive and
 * incorrect request/IncorrectFile/NetworkFileFail map onto each other in both directions. Every
 * other value collapses to a generic error, so a round trip does not always return the starting
 * value.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using NLog;
using CommsFileStatus = FenveZa.CommsServer.T_FILE_STATUS;
using ConnectionFileStatus = FenveZa.Connection.FileStatus;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Extensions
{
  /// <summary>
  /// Conversions between file statuses and command message results
  /// </summary>
  internal static class ShowIdentityResultExtensions
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Every status except OK is logged as a warning before it is converted, so failed commands
    /// leave a trace even when the caller ignores the result.
    /// </summary>
    public static CommandMessageResult ToMessageResult(this CommsFileStatus fileStatus)
    {
      switch (fileStatus)
      {
        case CommsFileStatus.OK:
          return CommandMessageResult.Success;
        case CommsFileStatus.FS_ID_SESSION_INCORRECT:
          Logger.Warn("ToMessageResult: Failed file command {0}", fileStatus);
          return CommandMessageResult.AlreadyIdentified;
        case CommsFileStatus.FS_NO_DRIVE_CONNECTED:
          Logger.Warn("ToMessageResult: Failed file command {0}", fileStatus);
          return CommandMessageResult.NoConnectedDrive;
        case CommsFileStatus.FS_INCORRECT_REQUEST:
          Logger.Warn("ToMessageResult: Failed file command {0}", fileStatus);
          return CommandMessageResult.IncorrectFile;
        default:
          Logger.Warn("ToMessageResult: Failed file command {0}", fileStatus);
          return CommandMessageResult.FileCommandError;
      }
    }

    /// <summary>
    /// IncorrectSessionId has no comms status of its own and becomes FS_ERROR, so converting it
    /// back gives FileCommandError.
    /// </summary>
    public static CommsFileStatus ToCommsFileStatus(this CommandMessageResult messageResult)
    {
      switch (messageResult)
      {
        case CommandMessageResult.Success:
          return CommsFileStatus.OK;
        case CommandMessageResult.AlreadyIdentified:
          return CommsFileStatus.FS_ID_SESSION_INCORRECT;
        case CommandMessageResult.NoConnectedDrive:
          return CommsFileStatus.FS_NO_DRIVE_CONNECTED;
        case CommandMessageResult.IncorrectFile:
          return CommsFileStatus.FS_INCORRECT_REQUEST;
        case CommandMessageResult.IncorrectSessionId:
        default:
          return CommsFileStatus.FS_ERROR;
      }
    }

    /// <summary>
    /// Unlisted comms statuses, including FS_ERROR, become NetworkFileError. The reverse conversion
    /// below turns that into FS_ERROR.
    /// </summary>
    public static ConnectionFileStatus ToConnectionFileStatus(this CommsFileStatus fileStatus)
    {
      switch (fileStatus)
      {
        case CommsFileStatus.OK:
          return ConnectionFileStatus.Ok;
        case CommsFileStatus.FS_ID_SESSION_INCORRECT:
          return ConnectionFileStatus.NetworkFileId;
        case CommsFileStatus.FS_NO_DRIVE_CONNECTED:
          return ConnectionFileStatus.NetworkFileNoDrive;
        case CommsFileStatus.FS_INCORRECT_REQUEST:
          return ConnectionFileStatus.NetworkFileFail;
        default:
          return ConnectionFileStatus.NetworkFileError;
      }
    }

    public static CommsFileStatus ToCommsFileStatus(this ConnectionFileStatus fileStatus)
    {
      switch (fileStatus)
      {
        case ConnectionFileStatus.Ok:
          return CommsFileStatus.OK;
        case ConnectionFileStatus.NetworkFileId:
          return CommsFileStatus.FS_ID_SESSION_INCORRECT;
        case ConnectionFileStatus.NetworkFileNoDrive:
          return CommsFileStatus.FS_NO_DRIVE_CONNECTED;
        case ConnectionFileStatus.NetworkFileFail:
          return CommsFileStatus.FS_INCORRECT_REQUEST;
        default:
          return CommsFileStatus.FS_ERROR;
      }
    }
  }
}
