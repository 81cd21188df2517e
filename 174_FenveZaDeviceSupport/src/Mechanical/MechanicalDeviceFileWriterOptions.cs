/*
 * Settings for one writer call: which of the system and custom files to write, where, and with
 * what header values.
 */
using System;

namespace FenveZa.DeviceSupport.Mechanical
{
   public class MechanicalDeviceFileWriterOptions
   {
      public bool WriteSystem { get; set; }

      public bool WriteCustom { get; set; }

      public string SystemPath { get; set; }

      public string CustomPath { get; set; }

      public string CustomFileNameIdentifier { get; set; }

      public Version DataVersion { get; set; }

      public int Scheme { get; set; }
   }
}
