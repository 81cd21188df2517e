/*
 * Base mapping from a motor category to the parameter names the setup views show. By default the
 * summary and autotune names come from a drive-mode alias built for the drive, and the advanced
 * list is empty. Subclasses override whichever lists differ.
 */
using FenveZa.Common.Devices;
using FenveZa.Devices;
using System.Collections.Generic;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class MotorAlias
    {
        /// <summary>
        /// Set only when the device is an IDrive, and otherwise null; the default summary and
        /// autotune lists and some subclasses read it.
        /// </summary>
        internal DriveModeAlias driveModeAlias;
        public MotorAlias(IDevice device)
        {
            if (device is IDrive drive)
            {
                driveModeAlias = DriveModeAliasFactory.CreateDriveModeAlias(drive);
            }
        }

        public virtual List<string> GetSummaryParameters()
        {
            return driveModeAlias.GetSummaryParameters();                        
        }
        public virtual List<string> GetAdvancedParameters()
        {
            return new List<string>();
        }

        public virtual List<string> GetAutotuneParameters()
        {
            return driveModeAlias.GetAutotuneParameters();
        }
    }
}
