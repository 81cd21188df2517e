using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FenveZa.Virgo.Project.Drives.Strings
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class CreateDriveTask
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal CreateDriveTask()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("FenveZa.Virgo.Project.Drives.Strings.CreateDriveTask",
                        typeof(CreateDriveTask).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CannotAddProjectReadOnly
        {
            get { return ResourceManager.GetString("CannotAddProjectReadOnly", resourceCulture); }
        }

        internal static string ProgressCreateDriveSubtitleFormat
        {
            get { return ResourceManager.GetString("ProgressCreateDriveSubtitleFormat", resourceCulture); }
        }

        internal static string ProgressCreateDriveTitleFormat
        {
            get { return ResourceManager.GetString("ProgressCreateDriveTitleFormat", resourceCulture); }
        }
    }
}
