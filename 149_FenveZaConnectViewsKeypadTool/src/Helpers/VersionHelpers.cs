using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.KeypadTool.Helpers
{
    public static class VersionHelpers
    {
        public static readonly System.Version VersionZero = new System.Version(0, 0, 0, 0);

        public static System.Version ValueToVersion( PValue value )
        {
            if( !value.StatusOk || value == (PValue)0m )
            {
                return new System.Version( 0, 0, 0, 0 );
            }

            int intValue = value.AsInt;
            int maximum = intValue / 1000000 % 100;
            int minor = intValue / 10000 % 100;
            int build = intValue / 100 % 100;
            int revision = intValue % 100;

            return new System.Version( maximum, minor, build, revision );
        }

        public static System.Version IntToVersion(int value)
        {
            // One byte per component, most significant byte first: 0x01020008 gives 1.2.0.8.
            int maximum = value >> 24;
            int minor = value >> 16 & 0xFF;
            int build = value >> 8 & 0xFF;
            int revision = value & 0xFF;

            return new System.Version( maximum, minor, build, revision );
        }

        public static System.Version IncrementVersion(System.Version version)
        {
            int major = version.Major;
            int minor = version.Minor;
            int build = version.Build;
            int revision = version.Revision;
            if (revision < 0 || (revision = revision + 1) > 99)
            {
                revision = 0;
         
                if (build < 0 || (build = build + 1) > 99)
                {
                    build = 0;
         
                    if ((minor = minor + 1) > 99)
                    {
                        minor = 0;
                        major++;
                    }
                }
            }
            
            return new System.Version(major, minor, build, revision);
        }

        public static bool IsZero(System.Version version)
        {
            return version == VersionZero;
        }
    }
}
