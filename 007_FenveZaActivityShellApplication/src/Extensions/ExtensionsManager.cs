/*
 * Exposes the extension list through one static catalog shared by all instances.
 * InitaliseMefCatalog builds it once with API range 2 to 4, the host's name and version, and
 * safeMode as the signed-only switch. Later calls return the same catalog and ignore their
 * argument. Extensions is null until that first call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Internal;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Core;
using FenveZa.Core.OEM;
using FenveZa.ActivityShell.Application.Systems;
using NLog;

namespace FenveZa.ActivityShell.Application.Extensions
{
  [Export(typeof (IExtensionsManager))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ExtensionsManager : IExtensionsManager
  {
    private const int SDKPluginsMinVersion = 2;
    private const int SDKPluginsMaxVersion = 4;
    private static ExtensionsDirectoryCatalog _catalog = null;
    private static IEnumerable<IExtensionInfo> _extensions;

    internal static ExtensionsDirectoryCatalog InitaliseMefCatalog(bool safeMode)
    {
      if (_catalog != null)
      {
        return _catalog;
      }

      _catalog = new ExtensionsDirectoryCatalog(SDKPluginsMinVersion,
        SDKPluginsMaxVersion,
        safeMode,
        OEMInfo.InternalAppName,
        SystemInfo.ApplicationVersion);
      // Keeps the dictionary's live values view, so extensions loaded afterwards still appear.
      _extensions = _catalog.Extensions.Values;

      return _catalog;
    }

    public IEnumerable<IExtensionInfo> Extensions => _extensions;

    public void EnableExtension(Guid extension)
    {
      throw new NotSupportedException();
    }

    public void DisableExtension(Guid extension)
    {
      throw new NotSupportedException();
    }
  }
}
