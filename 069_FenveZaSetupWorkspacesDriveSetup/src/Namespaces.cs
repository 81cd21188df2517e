// Files of this part import these namespaces but use none of their types (no part declares them);
// declared here so the imports resolve.
namespace FenveZa.Common.Utils.Extensions { }
namespace FenveZa.Setup.Backups { }
namespace FenveZa.Setup.Services.Devices.Monitors.Encoders { }
namespace FenveZa.Setup.Services.Devices.Monitors.Feedback.Hiperface { }
namespace FenveZa.Setup.Services.Devices.Monitors.PowerStage { }
namespace FenveZa.Setup.Services.Devices.Monitors.Resolver { }
namespace FenveZa.Setup.Tools.MVVM.DeviceManagement.Feedback.Hiperface { }
namespace FenveZa.Setup.Tools.MVVM.DeviceManagement.Mode { }
namespace FenveZa.Setup.Tools.Scope { }
namespace FenveZa.Setup.Workspaces.DriveSetup.Helpers { }
