/*
 * Supplies release-dependent strings and fixed identifiers to the configuration classes, which
 * build registry keys, file paths, ProgIDs and environment variable names from them. Most values
 * are read straight from ApplicationConfiguration.DefaultConfiguration. The name helpers append
 * GetReleaseNumber() so that each release gets its own names, and the GUID getters return
 * constants. GetAWPRoot() plus GetSystemDir() form the base of the shared registry folder and the
 * plug-in DLL paths used by RevitConfig, SEConfig and SpaceClaimConfigurationManager.
 */
using System;
using System.IO;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;

namespace CADConfigurationUtility
{    
    public static class ReleaseValues
    {
        /// <summary>
        /// Returns the directory form of the version. GetReleaseNumber returns VersionString
        /// instead, and that is the suffix appended to variable names, ProgIDs and the add-in file
        /// name.
        /// </summary>
        public static string GetReleaseNumberV()
        {
            return ApplicationConfiguration.DefaultConfiguration.VersionInfo.DirectoryString; 
        }

        /// <summary>
        /// The dotted form feeds the display text in the plug-in registration and the add-in folder
        /// and DLL names of the CAD controller.
        /// </summary>
        public static string GetReleaseNumberFormatted()
        {
            return ApplicationConfiguration.DefaultConfiguration.VersionInfo.DottedVersionString;
        }

        public static string GetReleaseNumberFormattedExternal()
        {
            return ApplicationConfiguration.DefaultConfiguration.ReleaseInformation.ExternalVersionString;
        }
        
        public static string GetReleaseNumber()
        {
            return ApplicationConfiguration.DefaultConfiguration.VersionInfo.VersionString;
        }

        public static string GetAwpRootVariableName()
        {
            return ApplicationConfiguration.DefaultConfiguration.AwpRootEnvironmentVariableName;
        }

        /// <summary>
        /// Any exception from the environment lookup, or a null result, falls back to "en-us", so
        /// callers get a non-null locale.
        /// </summary>
        public static string GetLocale()
        {
            string strLocale;
            try
            {
                strLocale = ApplicationConfiguration.GetMelmedexLocaleEnvironment();
            }
            catch
            {
                strLocale = "en-us";
            }
            if (strLocale == null)
                strLocale = "en-us";
            return strLocale;
        }

        /// <summary>
        /// These variable names carry the release number as a suffix so that several releases can
        /// coexist, for example "MELMEDEX_PROEWF_VER" + "231".
        /// </summary>
        public static string GetMelmedexPeWfVersionVariableName()
        {
            return "MELMEDEX_PROEWF_VER" + GetReleaseNumber();
        }

        /// <summary>
        /// Follows the same release-suffix pattern as the variable name above, and GetIcPEVerName
        /// below follows it too.
        /// </summary>
        public static string GetProeStartCmdVariableName()
        {
            return "PROE_START_CMD" + GetReleaseNumber();
        }

        public static string GetIcPEVerName()
        {
            return "MELMEDEX_ICPEVER" + GetReleaseNumber();
        }

        public static string GetNXMelvirenRegGuid()
        {
            return "AE6CEEEE-E412-41F9-8142-6108C8A6C910";
        }

	// get the typelib guid for product installed dwg reader
        public static string GetDWGTypeLibGuid()
        {
            return "E4C2A22A-5942-4F19-B6CB-C931086BD6AA";
        }

        public static string GetDWGMelvirenRegGuid()
        {
	    // get the melmedex registry xml key for the product installed dwg reader plugin
            return "8B76E8D6-C51F-402E-995F-61A763392726";		
        }

        /// <summary>
        /// Unlike the other GUID getters, this value already carries braces, and it is written
        /// as-is both as a registry key name and as a value.
        /// </summary>
        public static string GetCADControllerGuid()
        {
            return "{E6A586E8-3FFC-43DF-961E-58A3C6BE8A93}";
        }

        public static string GetDSSpatialMelvirenRegGuid()
        {
            return "16FC77B1-9285-46E8-BE0F-1B022BF7F677";
        }

        public static string GetDSDatakitMelvirenRegGuid()
        {
            return "C93FD93B-CDA5-403B-980F-7B1984C8CF12";
        }

        public static string GetSTLMelvirenRegGuid()
        {
            return "ef8fc845-5b3b-44b8-a78d-ecee84120096";
        }

        public static string GetSolidEdgeTypeLibGuid()
        {
            return "C90C42E5-16F2-4822-B8F1-F0A57F688802";
        }

        public static string GetSolidEdgePlugInLibGuid()
        {
            return "3E3C52AC-0E97-4FFC-AD7F-74DEAAF1E4E7";
        }

        public static string GetProEPlugInLibGuid()
        {
            return "23EEF8C2-700E-495C-BF77-6EE8254A9670";
        }

        public static string GetJtkReaderLibGuid()
        {
            return "126BF547-4076-45F9-A972-48292D6BB1F5";
        }

        /// <summary>
        /// On Unix the root is four directory levels above the executing assembly's folder, and the
        /// ".." segments are returned unresolved. Elsewhere it is the configured workbench install
        /// root.
        /// </summary>
        public static string GetAWPRoot()
        {
            PlatformID os = Environment.OSVersion.Platform;
            if (os == PlatformID.Unix)
            {
                string currentDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                return currentDir + "/../../../..";
            }
            else
            {
                return ApplicationConfiguration.DefaultConfiguration.WorkbenchInstallRootDirectoryPath;
            }
        }

        /// <summary>
        /// Builds macro text rather than a resolved path, so release "231" gives "$(AWP_ROOT231)".
        /// </summary>
        public static string GetAWPRootRelative()
        {
            return "$(AWP_ROOT" + GetReleaseNumber() + ")";
        }

        /// <summary>
        /// The platform directory name is appended after commonfiles\registry\ and after each
        /// plug-in folder to form the platform-specific paths.
        /// </summary>
        public static string GetSystemDir()
        {
            return ApplicationConfiguration.DefaultConfiguration.MelmedexPlatform;
        }
    }
}
