// Stand-in for ApplicationConfiguration of the maker's utilities library (Melviren.Utilities.dll):
// the release, platform and locale values of this install, with only the members the programs call.
using System;

namespace Melmedex.Utilities
{
    public class ApplicationConfiguration
    {
        public class VersionInformation
        {
            public string VersionString { get { return "231"; } }
            public string DirectoryString { get { return "v" + VersionString; } }
            public string DottedVersionString { get { return "23.1"; } }
        }

        public class ReleaseInfo
        {
            public string ExternalVersionString { get { return "MELMEDEX 2023 R1"; } }
        }

        private static readonly ApplicationConfiguration defaultConfiguration = new ApplicationConfiguration();

        public static ApplicationConfiguration DefaultConfiguration { get { return defaultConfiguration; } }

        public VersionInformation VersionInfo { get; } = new VersionInformation();
        public ReleaseInfo ReleaseInformation { get; } = new ReleaseInfo();

        public string AwpRootEnvironmentVariableName { get { return "AWP_ROOT" + VersionInfo.VersionString; } }

        public string MelmedexPlatform
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix ? "linx64" : "winx64"; }
        }

        /// <summary>The install root, as the installer records it in the AWP_ROOT variable of the release.</summary>
        public string WorkbenchInstallRootDirectoryPath
        {
            get { return Environment.GetEnvironmentVariable(AwpRootEnvironmentVariableName); }
        }

        /// <summary>The locale named by the environment, or null when none is set.</summary>
        public static string GetMelmedexLocaleEnvironment()
        {
            return Environment.GetEnvironmentVariable("MELMEDEX_LOCALE");
        }
    }
}
