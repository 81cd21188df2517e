/*
 * Finds extension assemblies in a directory tree, checks each one and collects the accepted ones
 * into a MEF catalog. LoadFromDirectory walks the folders and calls Load for each DLL. Load
 * records every assembly that carries the extension attribute in Extensions, along with a status.
 * Only assemblies that pass the signing, API-range and host-constraint checks get an
 * AssemblyCatalog in _cats. The first read of Catalog copies _cats into the aggregate and freezes
 * the set, so directory loading must happen before that read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Internal;
using NLog;

namespace FenveZa.ActivityShell.Application.Extensions
{
  internal class ExtensionsDirectoryCatalog
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly AggregateCatalog _aggregateCatalog = new AggregateCatalog();
    /// <summary>
    /// Holds only accepted extensions, keyed by ID; Extensions also keeps rejected ones, so the two
    /// can differ.
    /// </summary>
    private readonly Dictionary<Guid, AssemblyCatalog> _cats = new Dictionary<Guid, AssemblyCatalog>();
    /// <summary>
    /// Set by the first Catalog read; after that, LoadFromDirectory does nothing.
    /// </summary>
    private bool _finalised = false;
    private readonly int _minVer;
    private readonly int _maxVer;
    private readonly bool _signedOnly;
    private readonly string _appName;
    private readonly Version _appVersion;

    public Dictionary<Guid, ExtensionInfo> Extensions { get; private set; }

    public ExtensionsDirectoryCatalog(int minVer, int maxVer, bool signedOnly, string appName, Version appVersion)
    {
      this.Extensions = new Dictionary<Guid, ExtensionInfo>();
      this._minVer = minVer;
      this._maxVer = maxVer;
      this._signedOnly = signedOnly;
      this._appName = appName;
      this._appVersion = appVersion;
      Logger.Info("Extensions manager. Allowed version range for extensions: {0} - {1}. SignedOnly={2}", minVer, maxVer,
        signedOnly);
    }

    public bool HasAny => _cats.Count > 0;

    public ComposablePartCatalog Catalog
    {
      get
      {
        if (!_finalised)
        {
          foreach (var cat in _cats)
          {
            _aggregateCatalog.Catalogs.Add(cat.Value);
          }
          _finalised = true;
        }
        return _aggregateCatalog;
      }

    }

    public void LoadFromDirectory(string path, bool recursive)
    {
      if (!_finalised)
      {
        ProcessDirectory(path, recursive);
      }
    }

    public bool Load(string file)
    {
      bool loaded = false;
      Assembly asm;
      try
      {
        // A file that cannot be loaded is logged and skipped, so one bad DLL does not stop the
        // directory scan.
        asm = Assembly.LoadFrom(file);
      }
      catch (Exception ex)
      {
        Logger.Error(ex, "Cannot load extension file: " + file);
        return false;
      }

      // Assemblies without the extension attribute are neither recorded nor loaded, and Load
      // returns false for them.
      ConnectExtensionAttribute ea = ConnectExtensionAttribute.FromAssembly(asm);
      if (ea != null)
      {
        Logger.Info("Processing extension in file {0}. ID={1}", file, ea.Guid);
        ExtensionInfo ext = new ExtensionInfo(ea, asm);
        // On a repeated ID both copies are withdrawn: the earlier entry is marked DuplicateId and
        // its catalog removed, and the new one is never added.
        if (this.Extensions.ContainsKey(ea.Guid))
        {
          // this is a duplicate, to one already loaded.
          this.Extensions[ea.Guid].Status = ExtensionStatus.DuplicateId;
          _cats.Remove(ea.Guid);
          Logger.Error(
            "Extension in file {0} has a duplicate ID ({1}) to one already loaded. Marking this extension as bad.",
            ea.ExtensionName, ea.Guid);
          return false;
        }
        this.Extensions.Add(ea.Guid, ext);

        if (!ext.IsSigned && _signedOnly)
        {
          Logger.Warn("Not loading unsigned extension file {0}", file);
          ext.Status = ExtensionStatus.Unsigned;
          return false;
        }

        // The API level must lie inside the inclusive range; with 2 to 4, a level 4 extension
        // passes and a level 5 one is marked Incompatible.
        if (ea.ApiVersion < this._minVer || ea.ApiVersion > this._maxVer)
        {
          Logger.Error("Extension {0} in {1} is not compatible. It is V{2}.", ea.ExtensionName, file, ea.ApiVersion);
          ext.Status = ExtensionStatus.Incompatible;
          return false;
        }

        ConnectExtensionHostConstraintAttribute hc = ConnectExtensionHostConstraintAttribute.FromAssembly(asm,_appName);
        if (hc != null)
        {
          if (hc.Blocked)
          {
            Logger.Error("Extension {0} has a constraint blocking it from use in this application.", ea.ExtensionName);
            ext.Status = ExtensionStatus.Incompatible;
            return false;
          }

          Version detailsVer;
          // Constraint versions that are empty or fail to parse impose no limit.
          if (!string.IsNullOrEmpty(hc.MinVersion))
          {
            if (Version.TryParse(hc.MinVersion, out detailsVer))
            {
              if (detailsVer > _appVersion)
              {
                Logger.Error("Extension {0} can't be loaded as it has a minimum host app version constraint of V{1}",
                  ea.ExtensionName, hc.MinVersion);
                ext.Status = ExtensionStatus.Incompatible;
                return false;
              }
            }
          }
          if (!string.IsNullOrEmpty(hc.MaxVersion))
          {
            if (Version.TryParse(hc.MaxVersion, out detailsVer))
            {
              // Compare only as many version parts as the constraint specifies.
              Version appCmp = detailsVer.Build < 0
                ? new Version(_appVersion.Major, _appVersion.Minor)
                : detailsVer.Revision < 0
                  ? new Version(_appVersion.Major, _appVersion.Minor, Math.Max(_appVersion.Build, 0))
                  : _appVersion;
              if (detailsVer < appCmp)
              {
                Logger.Error("Extension {0} can't be loaded as it has a maximum host app version constraint of V{1}",
                  ea.ExtensionName, hc.MaxVersion);
                ext.Status = ExtensionStatus.Incompatible;
                return false;
              }
            }
          }
        }
        ext.Status = ExtensionStatus.Loaded;

        // An extension joins the catalog only here, after every check has passed.
        _cats.Add(ea.Guid, new AssemblyCatalog(asm));
        loaded = true;
      }
      return loaded;
    }

    private void ProcessDirectory(string path, bool recursive)
    {
      // Only the top level of each folder is searched here; subfolders are reached depth first by
      // the recursion below.
      string[] files = Directory.GetFiles(path, "*.dll");
      foreach (string f in files)
      {
        Load(f);
      }

      if (recursive)
      {
        string[] dirs = Directory.GetDirectories(path);
        foreach (string d in dirs)
        {
          ProcessDirectory(d, true);
        }
      }
    }
  }
}
