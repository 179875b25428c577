/*
 * Configures and unconfigures the Teamcenter integration. It sets or clears a root environment
 * variable and creates or deletes the Teamcenter software XML in the registry folder. The
 * constructor fixes the install root from an explicit location, or else from TC_ROOT or IMAN_ROOT.
 * Every version lookup reads the version attribute from configuration.xml under that root; a
 * registry value can override where that file is. configProduct is the entry point: it checks the
 * plug-in folder and the version, and sets the variable whose name depends on whether the major
 * version counts as unified. It then calls MelvirenRegisterProduct to handle the XML.
 */
using Melmedex.Utilities.Registry;
using System;
using System.Xml;
using System.IO;

namespace CADConfigurationUtility
{
    public class TeamcenterConfig : CADConfig
    {
        private bool _bIsAdmin;
        private bool _bIsAdminInstall;
        private bool _bConfigForOnlyAdminUser;
        private bool _bIsNetworkInstall;
        private bool _bIsUnix;
        /// <summary>
        /// Teamcenter install root that every configuration path here is built from; configProduct
        /// fills it from TC_ROOT when it is empty.
        /// </summary>
        private string _TeamcenterRootDirectory;
        /// <summary>
        /// Passed unchanged to createMelvirenRegistryXML2 and written to the log.
        /// </summary>
        private string _tcDiscriminator;

        public TeamcenterConfig( bool bIsAdmin, bool bIsAdminInstall,
                                 bool bConfigForOnlyAdminUser, string teamcenterInstallLocation,
                                 bool bIsNetworkInstall, string tcDiscriminator, bool bIsUnix )
		{
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInstall;
            _bConfigForOnlyAdminUser = bConfigForOnlyAdminUser;
            _bIsNetworkInstall = bIsNetworkInstall;
            _tcDiscriminator = tcDiscriminator;
            _bIsUnix = bIsUnix;
            // set the teamcenter root
            try
            {
                // TC_ROOT is checked first, so IMAN_ROOT is used only when TC_ROOT is unset or
                // empty.
                if ( !string.IsNullOrEmpty( Environment.GetEnvironmentVariable( "TC_ROOT" ) ) )
                    _TeamcenterRootDirectory = Environment.GetEnvironmentVariable( "TC_ROOT" );
                else if ( !string.IsNullOrEmpty( Environment.GetEnvironmentVariable( "IMAN_ROOT" ) ) )
                    _TeamcenterRootDirectory = Environment.GetEnvironmentVariable( "IMAN_ROOT" );

                // An explicit install location overrides whatever the variables supplied.
                if ( teamcenterInstallLocation != null )
                    _TeamcenterRootDirectory = teamcenterInstallLocation;
                else
                {
                    // With no install location given, the version is read through the
                    // configuration.xml of whichever root was found first. Any exception, such as
                    // a missing root or file, is swallowed and leaves the root as it was. An unset
                    // variable also leaves the root that was found.
                    if ( IsTeamcenterUnified( GetVersion() ) )
                        teamcenterInstallLocation = _TeamcenterRootDirectory = Environment.GetEnvironmentVariable( "TC_ROOT" ) ?? _TeamcenterRootDirectory;
                    else
                        teamcenterInstallLocation = _TeamcenterRootDirectory = Environment.GetEnvironmentVariable( "IMAN_ROOT" ) ?? _TeamcenterRootDirectory;
                }
            }
            catch ( Exception err )
            {
                // Exceptions stop here and are not rethrown, so construction still succeeds with
                // the root as set so far, which may be null.
                err.ToString();
            }
		}

        /// <summary>
        /// Unconfigure deletes the Teamcenter software XML. Configure creates it only when the root
        /// holds a configuration.xml file. Returns false when either step fails.
        /// </summary>
        public bool MelvirenRegisterProduct( bool bUnconfigure, ref bool bNoSoftwareFilePresent)
        {
            if (bUnconfigure)
            {
                if (!deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser, ref bNoSoftwareFilePresent))
                    return false;
            }
            else
            {
                if ( IsValidRootDirectory() )
                {
                    // Teamcenter is passed twice, together with the TeamCenter type and the stored
                    // admin, install, network, discriminator and Unix values.
                    if ( !createMelvirenRegistryXML2( null, _bConfigForOnlyAdminUser, "Teamcenter", eSupportedCADTypes.TeamCenter, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Teamcenter", _tcDiscriminator, _bIsUnix ) )
                        return false;
                }
            	else
				{
					return false;
				}
            }
        	
			return true;    		
        }

        /// <summary>
        /// Chooses the folder by the same rule as the SolidWorks version: the shared registry
        /// folder under the install root for the admin cases, and the per-user folder otherwise. It
        /// then deletes append\Teamcenter.Software.XML there.
        /// </summary>
        public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser, ref bool bNoSoftwareFilePresent)
        {
            string XMLDir;
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
            {
                XMLDir = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else if (_bIsAdmin && _bIsAdminInstall && !bConfigForOnlyAdminUser && !_bIsNetworkInstall)
            {
                XMLDir = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else
            {
                XMLDir = Registry.UserFileFolder;
            }

            bool IsSuccess = true;
            string SoftwareXMLpath = XMLDir + "\\append\\Teamcenter.Software.XML";


            try
            {
                // Unlike the SolidWorks version, a missing file returns false and sets
                // bNoSoftwareFilePresent, which configProduct reports as nothing to remove. An
                // exception also sets the flag and returns false.
                if (File.Exists(SoftwareXMLpath))
                {
                    File.Delete(SoftwareXMLpath);
                }
                else
                {
                    IsSuccess = false;
                    bNoSoftwareFilePresent = true;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML Teamcenter failed, file " + SoftwareXMLpath + " does not exist");
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML " + ex.ToString());
                bNoSoftwareFilePresent = true;
                return false;
            }
            if (IsSuccess) MessageLogger.WriteMessageLineToLog("Successfully Removed: \r\n\t" + SoftwareXMLpath);
            return true;
        }

        #region Teamcenter install config functions

        /// <summary>
        /// Runs its checks in order and returns false at the first one that fails. The plug-in
        /// folder must exist and the version must be readable; then the environment variable is set
        /// or cleared and the software XML is handled. bPlugInNotInstalled and
        /// bNoSoftwareFilePresent tell the caller which check failed. bSilentInstall only
        /// suppresses the invalid-location log line.
        /// </summary>
        public bool configProduct(bool bUnconfigure, ref bool bNoSoftwareFilePresent, ref bool bPlugInNotInstalled, bool bSilentInstall)
        {
            bool bChangedEnvVariable = false;

            // confirm plug-ins are present in the installation
            string awpRootDirectory = ReleaseValues.GetAWPRoot();
            // Without the Teamcenter plug-in folder under the install root, the method sets
            // bPlugInNotInstalled and stops before any variable or XML is touched.
            string expandedPluginDirectory = awpRootDirectory + "\\aisol\\CADIntegration\\Teamcenter";
            if (!System.IO.Directory.Exists(expandedPluginDirectory))
            { 
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("Teamcenter WorkBench");
                MessageLogger.WriteMessageLineToLog("Plug-In package not installed");
                bPlugInNotInstalled = true;
                return false;

			}
            
            Version TCVersion;
        	try
            {
                // An empty root falls back to TC_ROOT here, but not to IMAN_ROOT.
                if (string.IsNullOrEmpty(_TeamcenterRootDirectory))
                {
                    if (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("TC_ROOT")))
                        _TeamcenterRootDirectory = Environment.GetEnvironmentVariable("TC_ROOT");
                }

                // GetVersion throws when the root is null, when the XML file is missing or
                // malformed, or when the version node is absent; the catch below logs each of
                // these as an invalid install location.
                TCVersion = GetVersion();
        	}
        	catch
			{
				MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("Teamcenter WorkBench");
                if (!bUnconfigure && !bSilentInstall)
					MessageLogger.WriteMessageLineToLog("Invalid Teamcenter installation location -- unable to configure"); 
				else if (!bSilentInstall)
					MessageLogger.WriteMessageLineToLog("Invalid Teamcenter installation location -- unable to unconfigure");

				return false;
        	}

        	if (TCVersion == null)
        	{
				MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("Teamcenter WorkBench");
                if (!bUnconfigure && !bSilentInstall)
					MessageLogger.WriteMessageLineToLog("Invalid Teamcenter installation location -- unable to configure");
				else if (!bSilentInstall)
					MessageLogger.WriteMessageLineToLog("Invalid Teamcenter installation location -- unable to unconfigure");

				return false;
			}

            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("Teamcenter WorkBench");
            MessageLogger.WriteMessageLineToLog("Version: " + TCVersion);
            // Reads configuration.xml again to log whether the version is unified.
            MessageLogger.WriteMessageLineToLog("TC Unifed: " + IsTeamcenterUnified(GetVersion()));
            MessageLogger.WriteMessageLineToLog("TC Discriminator: " + _tcDiscriminator);

            // Machine scope is used for an admin install by an admin who is not configuring for
            // the admin user only, or for an admin running a non-admin install; every other case
            // sets the user variable.
            EnvironmentVariableTarget targetType = EnvironmentVariableTarget.User;
            if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                targetType = EnvironmentVariableTarget.Machine;
            else if (_bIsAdmin && !_bIsAdminInstall)
                targetType = EnvironmentVariableTarget.Machine;


            if (bUnconfigure)
            {
                // The version decides which variable is cleared: a major of 8000 or higher clears
                // TC_ROOT, a lower one clears IMAN_ROOT. Passing null to SetEnvironmentVariable
                // deletes the variable in the chosen scope.
                if (IsTeamcenterUnified(TCVersion))
                {
                    //set TC_ROOT environment variable
                    Environment.SetEnvironmentVariable("TC_ROOT", null, targetType);
                    bChangedEnvVariable = true;
                }
                else
                {
                    //set IMAN_ROOT environment variable
                    Environment.SetEnvironmentVariable("IMAN_ROOT", null, targetType);
                    bChangedEnvVariable = true;
                }
            }
            else
            {
                // The return value is ignored here. An invalid root is caught again inside
                // MelvirenRegisterProduct, which then returns false.
                IsValidRootDirectory();
                // Configure writes the current root into the variable chosen by version, so a
                // later constructor run with no explicit location finds it.
                if (IsTeamcenterUnified(GetVersion()))
                {
                    //set TC_ROOT environment variable
                    Environment.SetEnvironmentVariable("TC_ROOT", _TeamcenterRootDirectory, targetType);
                    bChangedEnvVariable = true;
                }
                else
                {
                    //set IMAN_ROOT environment variable
                    Environment.SetEnvironmentVariable("IMAN_ROOT", _TeamcenterRootDirectory, targetType);
                    bChangedEnvVariable = true;
                }
            }
            
            //Now work on Registry
            bool bSoftwareSuccess = MelvirenRegisterProduct(bUnconfigure, ref bNoSoftwareFilePresent);

            // On unconfigure, MelvirenRegisterProduct may have set bNoSoftwareFilePresent; that
            // case is logged in place of the success message.
            if (bUnconfigure)
            {
                if (bNoSoftwareFilePresent)
                {
                    MessageLogger.WriteMessageLineToLog("Unable to remove melmedex registry -- no software file to remove for unconfigure operation");
                }
                else if (bSoftwareSuccess)
                {
                    MessageLogger.WriteMessageLineToLog("Teamcenter unconfiguration action succeeded");
                }
            }
            else
            {
                if (!bChangedEnvVariable)
                {
                    MessageLogger.WriteMessageLineToLog("Root Directory may not be valid -- unable to properly set required environment variables");
                }
                if (bSoftwareSuccess)
                {
                    MessageLogger.WriteMessageLineToLog("Teamcenter configuration action succeeded");
                }
            }

            // Unconfigure succeeds only when the XML was deleted, a file was present and the
            // variable was cleared. Configure succeeds only when the XML was created and the
            // variable was set.
            if (bUnconfigure)
            {
                if (!bSoftwareSuccess || bNoSoftwareFilePresent || !bChangedEnvVariable)
                    return false;
                else
                    return true;
            }
            else
            {
                if (bSoftwareSuccess)
                    if (bChangedEnvVariable)
                        return true;
            }
            return false;
        }
        
        #endregion

        /// <summary>
        /// Reads a string value from the Teamcenter plug-in key for the current release. Returns an
        /// empty string when the key cannot be opened or when reading the value throws
        /// RegistryException.
        /// </summary>
        public static string GetFromRegistry(string configName)
        {
            string retVal = "";

            RegistryKey srcConfigKey = Registry.TryOpenKey("SOFTWARE\\MELMEDEX, Inc.\\" + ReleaseValues.GetReleaseNumberV() + "\\CADIntegration\\PlugIns\\Teamcenter");
            if (srcConfigKey != null)
            {
                try
                {
                    retVal = srcConfigKey.GetStringValue(configName);
                }
                catch (RegistryException)
                {
                }
            }
            return retVal;
        }

        public string GetConfigurationXMLPath()
        {
            // A registry value is treated as relative to the root; Path.Combine returns it
            // unchanged when it is already a rooted path.
            string retVal = GetFromRegistry("ConfigurationXMLPath");
            if (retVal != string.Empty)
            {
                retVal = Path.Combine(_TeamcenterRootDirectory, retVal);
            }
            else
            {
                // Default path: a root of C:\TC gives C:\TC\install\configuration.xml.
                // Path.Combine throws ArgumentNullException when the root is null.
                retVal = _TeamcenterRootDirectory;
                retVal = Path.Combine(retVal, "install");
                retVal = Path.Combine(retVal, "configuration.xml");
            }
            return retVal;
        }

        /// <summary>
        /// True only when the root is set and the path from GetConfigurationXMLPath exists as a
        /// file; a directory at that path does not count.
        /// </summary>
        public bool IsValidRootDirectory()
        {
            if (_TeamcenterRootDirectory == null || _TeamcenterRootDirectory == string.Empty)
                return false;

            string path = GetConfigurationXMLPath();
            FileInfo info = new FileInfo(path);
            if (!info.Exists)
                return false;

            return true;
        }

        /// <summary>
        /// Version that indicates when a unified architecture was adopted
        /// </summary>
        public static Version TEAMCENTER_UNIFIED
        {
            // A new Version is built on each call; IsTeamcenterUnified uses only its Major part,
            // 8000.
            get { return new Version("8000.1.0.20091104"); }
        }

        /// <summary>
        ///  Is if the current TC Version is "Unified"?
        /// </summary>
        /// <param name="TeamcenterVersion"></param>
        /// <returns></returns>
        public static bool IsTeamcenterUnified(Version TeamcenterVersion)
        {
            // Compares major numbers only: 8000.0 or 9000.2 counts as unified, while 10.1 does
            // not. A null version throws NullReferenceException.
            if (TeamcenterVersion.Major >= TEAMCENTER_UNIFIED.Major)
                return true;
            else
                return false;
        }

        public Version GetVersion()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the file are not
            // fetched.
            doc.XmlResolver = null;
            doc.Load(GetConfigurationXMLPath());
            if (doc == null) return null;

            // Expects /root/settings/version with a value attribute. A missing node or attribute
            // throws NullReferenceException, and a value the Version constructor rejects, such as
            // a single number, throws to the caller.
            XmlNode node = doc.SelectSingleNode("/root/settings/version");
            return new Version(node.Attributes["value"].InnerText);
        }
    }
}
