/*
 * Builds the read-only description of one extension assembly from its extension attribute and its
 * version attributes. The constructor copies ID and API level from the attribute, then
 * GetVersionInfo fills the version fields. Status keeps its default until the directory catalog
 * sets it.
 */
using System;
using System.IO;
using System.Reflection;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Internal;
using NLog;

namespace FenveZa.ActivityShell.Application.Extensions
{
  public class ExtensionInfo : IExtensionInfo
  {
    private readonly Assembly _asm;

    public ExtensionInfo(ConnectExtensionAttribute ea, Assembly asm)
    {
      _asm = asm;
      this.Guid = ea.Guid;
      this.ApiVersion = ea.ApiVersion;
      this.Name = ea.ExtensionName;
      if (string.IsNullOrEmpty(this.Name))
      {
        // An empty attribute name falls back to the last segment of the assembly's code base
        // location, e.g. Foo.dll.
        this.Name = Path.GetFileName(asm.CodeBase);
      }
      this.IsSigned = false;
      GetVersionInfo();
    }

    public ExtensionStatus Status { get; internal set; }

    public string Name { get; private set; }

    public string Description { get; private set; }

    public string Company { get; private set; }

    public string Version { get; private set; }
    public Version FileVersion { get; private set; }

    public Guid Guid { get; private set; }

    public bool IsSigned { get; private set; }

    public int ApiVersion { get; private set; }

    public Uri InfoUri { get; private set; }



    private void GetVersionInfo()
    {
      object[] objs = this._asm.GetCustomAttributes(typeof (AssemblyFileVersionAttribute), false);
      // With no file version attribute FileVersion stays null; an unparseable one falls back to
      // the assembly name version.
      if (objs.Length == 1)
      {
        Version ver;
        if (System.Version.TryParse((objs[0] as AssemblyFileVersionAttribute).Version, out ver))
        {
          FileVersion = ver;
        }
        else
        {
          FileVersion = _asm.GetName().Version;
        }
      }

      // The informational version wins over the file version; with neither, Version is the empty
      // string.
      objs = this._asm.GetCustomAttributes(typeof (AssemblyInformationalVersionAttribute), false);
      if (objs.Length == 1)
      {
        Version = (objs[0] as AssemblyInformationalVersionAttribute).InformationalVersion;
        return;
      }

      if (FileVersion != null)
      {
        Version = FileVersion.ToString();
      }
      else
      {
        Version = "";
      }
    }
  }
}
