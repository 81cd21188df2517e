/*
 * Adds helpers for devices and parameters: building a parameter file from a device by file type,
 * and finding functional groups (names starting with "_func_") and the visible parameters in them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;


namespace FenveZa.DeviceSupport.Devices
{
  public static class ExtensionMethods
  {
    public static IParameterFile CreateParameterFile(this IDevice device, ParameterFileType type)
    {
      switch (type)
      {
        // The enum's zero value wraps the device directly. Project and Snapshot both serialize the
        // device into a new file and differ only in the last flag passed to SerializeDevice. Any
        // other type throws NotSupportedException.
        case default(ParameterFileType):
          {
            return new ParameterFile(device);
          }
        case ParameterFileType.Project:
          {
            ParameterFile file = new ParameterFile();
            file.SerializeDevice(device, true, false);
            return file;
          }
        case ParameterFileType.Snapshot:
          {
            ParameterFile file = new ParameterFile();
            file.SerializeDevice(device, true, true);
            return file;
          }
        default:
          throw new NotSupportedException();
      }
    }

    /// <summary>
    /// StartsWith is called without a comparison argument, so the prefix match is culture-sensitive
    /// and case-sensitive.
    /// </summary>
    public static IEnumerable<IGroup> GetParameterFunctionalGroups(this IParameter parameter)
    {
      return parameter.Groups.Where(g => g.Name.StartsWith("_func_"));
    }
    public static IEnumerable<IGroup> GetParameterFunctionalGroups(this IParameters source)
    {
      List<IGroup> groups = new List<IGroup>();
      // Only visible parameters are considered, and only the "_func_" groups of such a parameter
      // are collected. Duplicates are dropped and the first-seen order is kept.
      foreach (IParameter parameter in source.ParameterSearch(@"Group==_func_*").Where(p => p.Visible))
      {
        foreach (IGroup group in parameter.GetParameterFunctionalGroups())
        {
          if (!groups.Contains(group))
          {
            groups.Add(group);
          }
        }
      }
      return groups;
    }
    /// <summary>
    /// The group name is added to the search expression without escaping. Hidden parameters are
    /// filtered out, the same as in the group collection above.
    /// </summary>
    public static IEnumerable<IParameter> GetParametersInGroup(this IParameters source, IGroup group)
    {
      return source.ParameterSearch(@"Group==" + group.Name).Where(p => p.Visible);
    }
  }
}
