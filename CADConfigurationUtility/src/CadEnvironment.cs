/*
 * Gathers the settings for configuring CAD-related components: the constructor reads environment
 * variables into boolean switches and path strings, logging each recognised variable in _argsList,
 * and property setters can override any of these afterwards. A privilege file under the
 * ReleaseValues.GetAWPRoot() folder is read by two methods: one takes its last space-separated
 * word, and the other checks it for the text Admin. Other helpers choose where the log, error and
 * argument files go by probing folders with a real test write, and backUpLogFile moves a non-empty
 * log aside to an old-log path. _bIsUNIX is set in the constructor, and most of these helpers
 * branch on it for separators, temp folders and search order, so it must be set before they run.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Threading;
using System.Security;
using System.Reflection;


namespace CADConfigurationUtility
{
    public partial class CadEnvironment
    {
        /// <summary>
        /// Switches that the constructor turns on from environment variables start false, so an
        /// unset variable leaves that product off unless a property setter enables it later.
        /// </summary>
        private bool _bSilentInstall = false;
        private bool _bConfigureWbUgProducts = false;
        private bool _bConfigureWbUgPlugIn = false;
        private bool _bConfigureWbPePlugIn = false;
        private bool _bConfigureIcemUgProducts = false;
        private bool _bConfigureIcemPeProducts = false;
        private bool _bConfigureUGProducts = false;
        private bool _bConfigureUGSpatial = false;
        private bool _bConfigurePEProducts = false;
        private bool _bConfigureProeSpatial = false;
        private bool _bConfigureCatiaV5Reader = false;
        private bool _bConfigureCatiaV5Capri = false;
        private bool _bConfigureSWProducts = false;
        private bool _bConfigureSWSpatial = false;
        private bool _bConfigureSEProducts = false;
        private bool _bConfigureSESpatial = false;
        private bool _bConfigureAIProducts = false;
        private bool _bConfigureAISpatial = false;
        private bool _bConfigureInventor2010 = false;
        private bool _bConfigureACADProducts = false;
        private bool _bConfigureACADSpatial = false;
        private bool _bConfigureOSDMProducts = false;
        private bool _bConfigureTeamcenter = false;
        private bool _bConfigureCatia4 = false;
        private bool _bConfigureCatia6 = false;
        /// <summary>
        /// Configured by default with the Engineering source; SCE_CONFIG and SCDM_CONFIG can only
        /// re-enable it and choose the source, and only the SpaceClaimProducts setter can turn it
        /// off.
        /// </summary>
        private bool _bConfigureSpaceClaim = true;
        private eSpaceClaimConfigurationSource _spaceClaimType = eSpaceClaimConfigurationSource.Engineering;
        private bool _bConfigureJTOpen = false;
        private bool _bConfigureRevit = false;
        private bool _bConfigureRhino = false;
        private bool _bConfigureSketchUp = false;
        
        
        private bool _bConfigureACIS = false;
        private bool _bConfigureParasolid = false;
        private bool _bConfigureSTL = false;
        /// <summary>
        /// These four start true. IGES_CONFIG and STEP_CONFIG therefore only add a log line, and
        /// only the property setters can turn any of the four off.
        /// </summary>
        private bool _bConfigureWBProducts = true;
        private bool _bConfigureIcemProducts = true;
        private bool _bConfigureIGES = true;
        private bool _bConfigureSTEP = true;
        private bool _bHelpRequest = false;
        private bool _bDebug = true;
        private bool _bIsWindowsXP = false;
        private bool _bIsAdmin = false;
        /// <summary>
        /// The constructor sets this from ADMIN_INSTALL or from the privilege file, and the
        /// AdminInstall property can replace it afterwards.
        /// </summary>
        private bool _bIsAdminInstall = false;
        private bool _bConfigForOnlyAdminUser = false;
        /// <summary>
        /// Set in the constructor when the executing assembly's folder counts as a network
        /// location; the host name found along the way is not kept.
        /// </summary>
        private bool _bIsNetworkInstall = false;
        private bool _bConfigIniatiedFromGUI = false;
        private bool _bUnconfigure = false;
        private bool _bUnconfigureSpecified = false;
        private bool _bUninstall = false;
        private bool _bCmdLineUnconfigure = false;
        /// <summary>
        /// The constructor sets this before the privilege-file check, and every path-building
        /// method below branches on it.
        /// </summary>
        private bool _bIsUNIX = false;
        private bool _bProductConfigurationInitiated = false;
        private bool _bCommandArgPE = false;
        private bool _bCommandArgNX = false;
        private bool _bCommandArgCat5 = false;
        private bool _bCommandArgAI = false;
        private bool _bCommandArgSW = false;
        private bool _bCommandArgSE = false;
        private bool _bCommandArgACAD = false;
        private bool _bCommandArgSCDM = false;

        private string _PEInstallLocation = null;
        private string _PEStartCmd = null;
        private string _UGInstallLocation = null;
        private string _UGCustomDirFileEnvVar = null;
        private string _UGSLicServer = null;
        private string _errorsString = null;
        private string _configurationResultsStr = null;
        /// <summary>
        /// These are default paths under TEMP with a backslash separator, used until
        /// setOutputFileLocations replaces all three.
        /// </summary>
        private string _logWriterPath = Environment.GetEnvironmentVariable("TEMP") + "\\CADConfigurationMgr.log";
        private string _argWriterPath = Environment.GetEnvironmentVariable("TEMP") + "\\CADConfigurationMgr_InputArguments.log";
        private string _errorWriterPath = Environment.GetEnvironmentVariable("TEMP") + "\\CADConfigurationMgr.err";
        private string _userName = null;
        private string _tcInstallLocation = null;
        private string _tcDiscriminator = null;
        /// <summary>
        /// Starts null. Each += treats null as empty, so the first recognised variable yields, for
        /// example, "Environment Variable: SILENT" followed by a newline.
        /// </summary>
        private string _argsList = null;

        

        /// <summary>
        /// Reads the process environment once. Path variables are copied as they are, and each
        /// recognised switch variable sets its flag and appends a line to _argsList. Nothing is
        /// re-read later, so values assigned through the properties after construction win.
        /// </summary>
        public CadEnvironment()
        {
            _PEInstallLocation = Environment.GetEnvironmentVariable("PROELOADPOINT");
            if (!string.IsNullOrEmpty(_PEInstallLocation))
            {
                _argsList += "Environment Variable: PROELOADPOINT: " + _PEInstallLocation + Environment.NewLine;
            }
            // The variable's name comes from ReleaseValues and is looked up a second time for the
            // log line, so both calls must return the same name.
            _PEStartCmd = Environment.GetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName());
            if (!string.IsNullOrEmpty(_PEStartCmd))
            {
                _argsList += "Environment Variable: " + ReleaseValues.GetProeStartCmdVariableName() + ": " + _PEStartCmd + Environment.NewLine;
            }

            // These three are copied even when unset, which leaves null, and unlike the two values
            // above they are not recorded in _argsList.
            _UGInstallLocation = Environment.GetEnvironmentVariable("UGII_BASE_DIR");
            _UGSLicServer = Environment.GetEnvironmentVariable("UGS_LICENSE_SERVER");
            _tcInstallLocation = Environment.GetEnvironmentVariable("TC_ROOT");
            // This default is replaced further down only when TC_DISCRIMINATOR is non-empty.
            _tcDiscriminator = "ANSYSWBPlugInTC";


            // The switch variables from here on follow one pattern: a non-empty value, whatever it
            // is (even 0), sets the flag and logs the variable's name, never its value.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SILENT")))
            {
                _argsList += "Environment Variable: SILENT" + Environment.NewLine;
                _bSilentInstall = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PE_CONFIG_WB")))
            {
                _argsList += "Environment Variable: PE_CONFIG_WB" + Environment.NewLine;
                _bConfigureWbPePlugIn = true;
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PE_CONFIG_ICEM")))
            {
                _argsList += "Environment Variable: PE_CONFIG_ICEM" + Environment.NewLine;
                _bConfigureIcemPeProducts = true;
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UG_CONFIG_WB")))
            {
                _argsList += "Environment Variable: UG_CONFIG_WB" + Environment.NewLine;
                _bConfigureWbUgProducts = true;
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UG_CONFIG_ICEM")))
            {
                _argsList += "Environment Variable: UG_CONFIG_ICEM" + Environment.NewLine;
                _bConfigureIcemUgProducts = true;
            }

            // The privilege-file check needs the platform's path form, so _bIsUNIX is set first.
            // The ADMIN_INSTALL line is logged even when only the privilege file made this an
            // admin install.
            _bIsUNIX = Environment.OSVersion.Platform == PlatformID.Unix;
            // A privilege file containing Admin makes this an admin install even without
            // ADMIN_INSTALL. The file is read again each time an instance is built.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ADMIN_INSTALL")) || determineMostRecentInstallIsAdmin())
            {
                _argsList += "Environment Variable: ADMIN_INSTALL" + Environment.NewLine;
                _bIsAdminInstall = true;
            }

            // Only the yes/no answer is used; the host name written back through the ref argument
            // is discarded.
            string dummy = "";
            if (IsProcessRunFromNetworkLocation(ref dummy))
            {
                _bIsNetworkInstall = true;
            }


            // CATIA_SPATIAL and CATIA_READER both set _bConfigureCatiaV5Reader, so setting both
            // only produces two log lines.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CATIA_SPATIAL")))
            {
                _argsList += "Environment Variable: CATIA_SPATIAL" + Environment.NewLine;
                _bConfigureCatiaV5Reader = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CATIA_READER")))
            {
                _argsList += "Environment Variable: CATIA_READER" + Environment.NewLine;
                _bConfigureCatiaV5Reader = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PE_CONFIG_WBSPATIAL")))
            {
                _argsList += "Environment Variable: PE_CONFIG_WBSPATIAL" + Environment.NewLine;
                _bConfigureProeSpatial = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UG_CONFIG_WBSPATIAL")))
            {
                _argsList += "Environment Variable: UG_CONFIG_WBSPATIAL" + Environment.NewLine;
                _bConfigureUGSpatial = true;
            }
            
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MELVIREN_PROD_CONFIG_INITIATED")))
            {
                _argsList += "Environment Variable: MELVIREN_PROD_CONFIG_INITIATED" + Environment.NewLine;
                _bProductConfigurationInitiated = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SW_CONFIG_WBSPATIAL")))
            {
                _argsList += "Environment Variable: SW_CONFIG_WBSPATIAL" + Environment.NewLine;
                _bConfigureSWSpatial = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SOLIDEDGE_CONFIG_SPATIAL")))
            {
                _argsList += "Environment Variable: SOLIDEDGE_CONFIG_SPATIAL" + Environment.NewLine;
                _bConfigureSESpatial = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ACAD_CONFIG_SPATIAL")))
            {
                _argsList += "Environment Variable: ACAD_CONFIG_SPATIAL " + Environment.NewLine;
                _bConfigureACADSpatial = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("INVENTOR_CONFIG_WBSPATIAL")))
            {
                _argsList += "Environment Variable: INVENTOR_CONFIG_WBSPATIAL" + Environment.NewLine;
                _bConfigureAISpatial = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CATIA_CAPRI")))
            {
                _argsList += "Environment Variable: CATIA_CAPRI" + Environment.NewLine;
                _bConfigureCatiaV5Capri = true;
            }


            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("OSDM_CONFIG")))
            {
                _argsList += "Environment Variable: OSDM_CONFIG" + Environment.NewLine;
                _bConfigureOSDMProducts = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("INVENTOR_CONFIG")))
            {
                _argsList += "Environment Variable: INVENTOR_CONFIG" + Environment.NewLine;
                _bConfigureAIProducts = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ACAD_CONFIG")))
            {
                _argsList += "Environment Variable: ACAD_CONFIG" + Environment.NewLine;
                _bConfigureACADProducts = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SOLIDWORKS_CONFIG")))
            {
                _argsList += "Environment Variable: SOLIDWORKS_CONFIG" + Environment.NewLine;
                _bConfigureSWProducts = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SOLIDEDGE_CONFIG")))
            {
                _argsList += "Environment Variable: SOLIDEDGE_CONFIG" + Environment.NewLine;
                _bConfigureSEProducts = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEAMCENTER_CONFIG")))
            {
                _argsList += "Environment Variable: TEAMCENTER_CONFIG" + Environment.NewLine;
                _bConfigureTeamcenter = true;
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CATIA4_CONFIG")))
            {
                _argsList += "Environment Variable: CATIA4_CONFIG" + Environment.NewLine;
                _bConfigureCatia4 = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CATIA6_CONFIG")))
            {
                _argsList += "Environment Variable: CATIA6_CONFIG" + Environment.NewLine;
                _bConfigureCatia6 = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("JTOPEN_CONFIG")))
            {
                _argsList += "Environment Variable: JTOPEN_CONFIG" + Environment.NewLine;
                _bConfigureJTOpen = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("REVIT_CONFIG")))
            {
                _argsList += "Environment Variable: REVIT_CONFIG" + Environment.NewLine;
                _bConfigureRevit = true;
            }
            // Here the variable's value, not just its presence, becomes the discriminator. It is
            // read twice, once for the test and once for the store.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TC_DISCRIMINATOR")))
            {
                _argsList += "Environment Variable: TC_DISCRIMINATOR" + Environment.NewLine;
                _tcDiscriminator = Environment.GetEnvironmentVariable("TC_DISCRIMINATOR");
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RHINO_CONFIG")))
            {
                _argsList += "Environment Variable: RHINO_CONFIG" + Environment.NewLine;
                _bConfigureRhino = true;
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SKETCHUP_CONFIG")))
            {
                _argsList += "Environment Variable: SKETCHUP_CONFIG" + Environment.NewLine;
                _bConfigureSketchUp = true;
            }

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ACIS_CONFIG")))
            {
                _argsList += "Environment Variable: ACIS_CONFIG" + Environment.NewLine;
                _bConfigureACIS = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PARASOLID_CONFIG")))
            {
                _argsList += "Environment Variable: PARASOLID_CONFIG" + Environment.NewLine;
                _bConfigureParasolid = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STL_CONFIG")))
            {
                _argsList += "Environment Variable: STL_CONFIG" + Environment.NewLine;
                _bConfigureSTL = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("IGES_CONFIG")))
            {
                _argsList += "Environment Variable: IGES_CONFIG" + Environment.NewLine;
                _bConfigureIGES = true;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STEP_CONFIG")))
            {
                _argsList += "Environment Variable: STEP_CONFIG" + Environment.NewLine;
                _bConfigureSTEP = true;
            }
            // SCE_CONFIG is tested before SCDM_CONFIG, so when both are set the later block wins
            // and _spaceClaimType ends as DirectModeler.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SCE_CONFIG")))
            {
                _argsList += "Environment Variable: SCE_CONFIG" + Environment.NewLine;
                _bConfigureSpaceClaim = true;
                _spaceClaimType = eSpaceClaimConfigurationSource.Engineering;
            }
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SCDM_CONFIG")))
            {
                _argsList += "Environment Variable: SCDM_CONFIG" + Environment.NewLine;
                _bConfigureSpaceClaim = true;
                _spaceClaimType = eSpaceClaimConfigurationSource.DirectModeler;
            }
        }

        /// <summary>
        /// Most switch properties here are write-only. A caller can turn a flag on or off after
        /// construction, overriding what the environment set, but cannot read it back through them.
        /// </summary>
        public bool Unconfigure
        {
            set { _bUnconfigure = value; }
        }
        public bool WBProducts
        {
            set { _bConfigureWBProducts = value; }
        }
        public bool IcemProducts
        {
            set { _bConfigureIcemProducts = value; }
        }
        public bool PEWbPlugIn
        {
            set { _bConfigureWbPePlugIn = value; }
        }
        public bool PEIcemProducts
        {
            set { _bConfigureIcemPeProducts = value; }
        }
        public bool UGWbProducts
        {
            set { _bConfigureWbUgProducts = value; }
        }
        public bool UGIcemProducts
        {
            set { _bConfigureIcemUgProducts = value; }
        }
        public bool PEProducts
        {
            set { _bConfigurePEProducts = value; }
        }
        /// <summary>
        /// Unlike most switches, the spatial ones and the two CatiaSpatial/CatiaCapri ones have
        /// getters as well as setters.
        /// </summary>
        public bool PEWBSpatial
        {
            get { return _bConfigureProeSpatial; }
            set { _bConfigureProeSpatial = value; }
        }
        public bool UGWbPlugIn
        {
            set { _bConfigureWbUgPlugIn = value; }
        }
        public bool UGWBSpatial
        {
            get { return _bConfigureUGSpatial; }
            set { _bConfigureUGSpatial = value; }
        }
        public bool AIWBSpatial
        {
            get { return _bConfigureAISpatial; }
            set { _bConfigureAISpatial = value; }
        }
        public bool SWWBSpatial
        {
            get { return _bConfigureSWSpatial; }
            set { _bConfigureSWSpatial = value; }
        }
        public bool SEWBSpatial
        {
            get { return _bConfigureSESpatial; }
            set { _bConfigureSESpatial = value; }
        }
        public bool ACADWBSpatial
        {
            get { return _bConfigureACADSpatial; }
            set { _bConfigureACADSpatial = value; }
        }
        public bool UGProducts
        {
            set { _bConfigureUGProducts = value; }
        }
        public bool SWProducts
        {
            set { _bConfigureSWProducts = value; }
        }
        public bool SEProducts
        {
            set { _bConfigureSEProducts = value; }
        }
        public bool AIProducts
        {
            set { _bConfigureAIProducts = value; }
        }
        /// <summary>
        /// DWGProducts writes _bConfigureACADProducts, the same flag that ACAD_CONFIG sets in the
        /// constructor.
        /// </summary>
        public bool DWGProducts
        {
            set { _bConfigureACADProducts = value; }
        }
        public bool OSDMProducts
        {
            set { _bConfigureOSDMProducts = value; }
        }
        public bool TeamcenterProducts
        {
            set { _bConfigureTeamcenter = value; }
        }
        public bool ACISProducts
        {
            set { _bConfigureACIS = value; }
        }
        public bool STEPProducts
        {
            set { _bConfigureSTEP = value; }
        }
        public bool IGESProducts
        {
            set { _bConfigureIGES = value; }
        }
        public bool JTOpenProducts
        {
            set { _bConfigureJTOpen = value; }
        }
        public bool RevitProducts
        {
            set { _bConfigureRevit = value; }
        }
        public bool RhinoProducts
        {
            set { _bConfigureRhino = value; }
        }
        public bool SketchUpProducts
        {
            set { _bConfigureSketchUp = value; }
        }
        public bool ParasolidProducts
        {
            set { _bConfigureParasolid = value; }
        }
        public bool STLProducts
        {
            set { _bConfigureSTL = value; }
        }
        public bool Catia4Products
        {
            set { _bConfigureCatia4 = value; }
        }
        public bool Catia6Products
        {
            set { _bConfigureCatia6 = value; }
        }
        public bool Inventor2010
        {
            set { _bConfigureInventor2010 = value; }
        }
        public bool CatiaSpatial
        {
            get { return _bConfigureCatiaV5Reader; }
            set { _bConfigureCatiaV5Reader = value; }
        }
        public bool CatiaCapri
        {
            get { return _bConfigureCatiaV5Capri; }
            set { _bConfigureCatiaV5Capri = value; }
        }
        public string PEInstallLocation
        {
            get { return _PEInstallLocation; }
            set { _PEInstallLocation = value; }
        }
        public string PEStartCmd
        {
            get { return _PEStartCmd; }
            set { _PEStartCmd = value; }
        }
        public string UGInstallLocation
        {
            get { return _UGInstallLocation; }
            set { _UGInstallLocation = value; }
        }
        public string UGCustomDirFileEnvVar
        {
            get { return _UGCustomDirFileEnvVar; }
            set { _UGCustomDirFileEnvVar = value; }
        }
        /// <summary>
        /// Read-only. Only the constructor's copy of UGS_LICENSE_SERVER fills it, which is null
        /// when that variable is unset.
        /// </summary>
        public string UGSLicServer
        {
            get { return _UGSLicServer; }
        }
        public string TcInstallLocation
        {
            get { return _tcInstallLocation; }
            set { _tcInstallLocation = value; }
        }
        public string TcDiscriminator
        {
            get { return _tcDiscriminator; }
            set { _tcDiscriminator = value; }
        }
        /// <summary>
        /// Read-only; the constructor leaves both this and ErrorString null.
        /// </summary>
        public string ConfigurationResults
        {
            get { return _configurationResultsStr; }
        }
        public string ErrorString
        {
            get { return _errorsString; }
        }
        /// <summary>
        /// Reads or replaces the flag the constructor derived from ADMIN_INSTALL or the privilege
        /// file.
        /// </summary>
        public bool AdminInstall
        {
            get { return _bIsAdminInstall; }
            set { _bIsAdminInstall = value; }
        }
        public bool AdminUser
        {
            get { return _bIsAdmin; }
        }
        public bool Uninstall
        {
            set { _bUninstall = value; }
        }
        public bool ConfigAdminUserOnly
        {
            set { _bConfigForOnlyAdminUser = value; }
        }
        public bool ConfigInitiatedFromGUI
        {
            set { _bConfigIniatiedFromGUI = value; }
        }
        public bool SpaceClaimProducts
        {
            set { _bConfigureSpaceClaim = value; }
        }
        /// <summary>
        /// Overrides the source chosen by SCE_CONFIG or SCDM_CONFIG, whichever was applied last in
        /// the constructor.
        /// </summary>
        public eSpaceClaimConfigurationSource SpaceClaimType
        {
            set { _spaceClaimType = value; }
        }

        /// <summary>
        /// Returns the last space-separated word of the privilege file with whitespace trimmed, or
        /// null when the file is missing or cannot be read. It reads the same file that
        /// determineMostRecentInstallIsAdmin checks for Admin.
        /// </summary>
        public string determineUsernameOfInstaller()
        {
            string uninstallPrivFile = "";
            // The path form follows _bIsUNIX, so the Unix path is used only once the constructor
            // has set that flag.
            if (_bIsUNIX)
            {
                uninstallPrivFile = ReleaseValues.GetAWPRoot() + "/commonfiles/tools/" + ReleaseValues.GetSystemDir() + "/uninstallPriv.txt";
            }
            else
            {
                uninstallPrivFile = ReleaseValues.GetAWPRoot() + "\\commonfiles\\tools\\" + ReleaseValues.GetSystemDir() + "\\uninstallPriv.txt";
            }

            string username;
            if (File.Exists(uninstallPrivFile))
            {
                try
                {
                    // create a reader and open the file
                    StreamReader tr = new StreamReader(uninstallPrivFile);
                    // read the whole file
                    string passFileContentStr = tr.ReadToEnd();
                    tr.Close();

                    // Splitting on space and carriage return leaves a Windows line ending's
                    // newline as an element of its own. For example, "Admin user1\r\n" splits into
                    // "Admin", "user1" and "\n".
                    char[] charSeparators = new char[] { ' ', '\r' };
                    string[] result;

                    // this will split on the char specified in the charSeparator array.
                    result = passFileContentStr.Split(charSeparators);

                    // When the last element is a lone "\n", the word before it is used, so
                    // "Admin", "user1", "\n" gives user1. Without a carriage return, as in "Admin
                    // user1\n", the last element is "user1\n" and Trim removes the newline.
                    if (result[result.Length - 1] == "\n")
                    {
                        username = result[result.Length - 2].Trim();
                    }
                    else
                    {
                        // An empty file splits into one empty element, which gives an empty string
                        // rather than null.
                        username = result[result.Length - 1].Trim();
                    }
                }
                catch
                {
                    // A read failure gives null. So does a file holding only a newline: it splits
                    // into just "\n", index Length - 2 is -1, and the resulting exception lands
                    // here.
                    username = null;
                }
            }
            else
            {
                // A missing file returns null straight away, the same value a read error gives.
                return null;
            }
            return username;
        }
        /// <summary>
        /// Reports whether the executing assembly's folder is on a network drive or a remote UNC
        /// path, writing a host name into NetworkMachineName when one is found. Otherwise the ref
        /// argument keeps the caller's value.
        /// </summary>
        public bool IsProcessRunFromNetworkLocation(ref string NetworkMachineName)
        {
            string AssemblyPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            try
            {
                // DriveInfo is built from the folder path; if that throws, the outer catch falls
                // back to parsing the path as a URI instead.
                DriveInfo drive = new DriveInfo(AssemblyPath);
                // A network drive yields true even when no host name can be extracted; the inner
                // catch only guards the name lookup.
                if (drive.DriveType == DriveType.Network)
                {
                    try
                    {
                        DirectoryInfo rootDir = drive.RootDirectory;
                        // For a drive-letter path the URI's Host is empty, so for a mapped drive
                        // NetworkMachineName may become an empty string.
                        Uri uncPath = new Uri(AssemblyPath);
                        NetworkMachineName = uncPath.Host;
                    }
                    catch
                    {
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // This is the fallback when DriveInfo rejects the path. A UNC path such as
                // \\server1\share\bin has Host server1, and it counts as remote only if that host
                // differs from this machine's name, compared in upper case. A UNC path back to the
                // local machine therefore returns false.
                Uri uncPath = new Uri(AssemblyPath);
                if (uncPath.IsUnc)
                {
                    if (uncPath.Host.ToUpper() != Environment.MachineName.ToUpper())
                    {
                        NetworkMachineName = uncPath.Host;
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Returns true only when the privilege file exists, can be read and contains the exact,
        /// case-sensitive text Admin. A missing file, a read error or any other content gives
        /// false.
        /// </summary>
        public bool determineMostRecentInstallIsAdmin()
        {
            string uninstallPrivFile = "";
            if (_bIsUNIX)
            {
                uninstallPrivFile = ReleaseValues.GetAWPRoot() + "/commonfiles/tools/" + ReleaseValues.GetSystemDir() + "/uninstallPriv.txt";
            }
            else
            {
                uninstallPrivFile = ReleaseValues.GetAWPRoot() + "\\commonfiles\\tools\\" + ReleaseValues.GetSystemDir() + "\\uninstallPriv.txt";
            }

            if (File.Exists(uninstallPrivFile))
            {
                try
                {
                    // create a reader and open the file
                    StreamReader tr = new StreamReader(uninstallPrivFile);
                    // read the whole file
                    string passFileContentStr = tr.ReadToEnd();
                    tr.Close();

                    // Admin is tested first. The Nonadmin branch and the final else both return
                    // false, so any content without Admin counts as non-admin.
                    if (passFileContentStr.Contains("Admin"))
                    {
                        return true;
                    }
                    else if (passFileContentStr.Contains("Nonadmin"))
                    {
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Chooses where backUpLogFile puts the previous log. On Unix the candidates are tried in
        /// order: TEMP if set, then /usr/tmp/, /tmp/ and the parent of the GetAWPRoot() folder,
        /// each only if a test write succeeds, and finally HOME without a test. On Windows the file
        /// always goes under TEMP.
        /// </summary>
        private string determineOldLogFilePath()
        {
            string logFileLocation = null;

            if (_bIsUNIX)
            {
                try
                {
                    // A non-empty TEMP is used without a write test, unlike the folders that
                    // follow it.
                    if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEMP")))
                    {
                        logFileLocation = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                        return logFileLocation;
                    }
                    else if (hasWriteAccessToFolder(Path.DirectorySeparatorChar + "usr" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar))
                    {
                        return Path.DirectorySeparatorChar + "usr" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                    }
                    else if (hasWriteAccessToFolder(Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar))
                    {
                        return Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                    }
                    else if (hasWriteAccessToFolder(ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + ".."))
                    {
                        return ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                    }
                    else
                    {
                        // If HOME is unset, the null concatenates as empty and the path lands at
                        // the file-system root, as /CADConfigurationMgr_old.log.
                        return Environment.GetEnvironmentVariable("HOME") + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                    }
                }
                catch
                {
                    // Any exception from the probes falls back to the GetAWPRoot() parent, which
                    // is not tested.
                    return ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                }
            }
            else
            {
                logFileLocation = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + "CADConfigurationMgr_old.log";
                return logFileLocation;
            }
        }
        /// <summary>
        /// Tests write access by actually creating Dummy.txt in the folder, writing one line and
        /// deleting it. Any exception from creating, writing or deleting makes the answer false.
        /// hasWriteAccessToFolder calls this on both platforms.
        /// </summary>
        private bool haveWriteAccessToLinuxDirectory(String folderPath)
        {
            try
            {
                // Callers pass folders that already end in a separator, so the result has a
                // doubled separator, e.g. /tmp//Dummy.txt.
                string tempFile = folderPath + Path.DirectorySeparatorChar + "Dummy.txt";
                using (StreamWriter writer = new StreamWriter(tempFile))
                {
                    writer.WriteLine("Test");
                    writer.Close();
                }

                // If the file is not found, the delete is skipped; true is returned either way
                // once the write succeeded.
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A real write test is made. On Windows the folder's access-control list must also be
        /// readable.
        /// </summary>
        private bool hasWriteAccessToFolder(string folderPath)
        {
            // On Unix only the write test is made.
            if (_bIsUNIX)
            {
                return haveWriteAccessToLinuxDirectory(folderPath);
            }
            else
            {
                try
                {
                    // Attempt to get a list of security permissions from the folder. 
                    // This will raise an exception if the path is read only or do not have access to view the permissions. 
                    Directory.GetAccessControl(folderPath);
                    // The write test still runs afterwards, because a readable access list alone
                    // does not show write permission.
                    return haveWriteAccessToLinuxDirectory(folderPath);
                }
                catch
                {
                    // Reached when the access list cannot be read, for example for a missing
                    // folder. The write test catches its own errors, so it does not throw into
                    // this catch.
                    return false;
                }
            }
        }
        /// <summary>
        /// Moves the log at _logWriterPath to the path from determineOldLogFilePath, keeping a
        /// single previous copy. It acts only when the log exists and is non-empty. It uses
        /// _logWriterPath as it currently stands, so it works on whichever location
        /// setOutputFileLocations last chose.
        /// </summary>
        private void backUpLogFile()
        {
            // Any exception in the steps below is caught and ignored, so the caller continues even
            // when the backup fails.
            try
            {
                FileInfo fi = new FileInfo(_logWriterPath);
                // File.Exists comes first in the condition, so Length, which throws for a missing
                // file, is read only for an existing one.
                if (File.Exists(_logWriterPath) && (fi.Length > 0))
                {
                    string oldLogFilePath = determineOldLogFilePath();

                    // The old copy is deleted first because File.Move does not replace an existing
                    // destination; it would throw instead.
                    if (File.Exists(oldLogFilePath))
                    {
                        File.Delete(oldLogFilePath);
                    }
                    File.Move(_logWriterPath, oldLogFilePath);
                    // A zero-length backup is removed rather than kept.
                    if (File.Exists(oldLogFilePath))
                    {
                        FileInfo fiOld = new FileInfo(oldLogFilePath);
                        if (fiOld.Length == 0)
                        {
                            File.Delete(oldLogFilePath);
                        }
                    }
                }
                else
                {
                    // Reached for an empty log as well as for a missing one.
                    Console.WriteLine("{0} does not exist, not backed-up.", _logWriterPath);
                }
            }
            catch (Exception Ex)
            {
                Ex.ToString();
            }
        }
        /// <summary>
        /// Sets the error, log and argument paths together, so all three always share one folder.
        /// The parent of the GetAWPRoot() folder is preferred if a test write there succeeds.
        /// Otherwise Unix uses /tmp/ if writable, else /usr/tmp/ untested, and Windows uses the
        /// TEMP folder, also untested.
        /// </summary>
        private void setOutputFileLocations()
        {
            // Ends in a separator, e.g. a root of /opt/x gives /opt/x/../, so file names are
            // appended directly.
            string logFileLocationGCM = ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar;
            string TempDirectory;
            if (_bIsUNIX)
            {
                TempDirectory = Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar;
            }
            else
            {
                // On Windows TEMP takes the place of the Unix /tmp/, with a trailing separator
                // added.
                TempDirectory = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar;
            }
            try
            {
                if (hasWriteAccessToFolder(logFileLocationGCM))
                {
                    _errorWriterPath = logFileLocationGCM + "CADConfigurationMgr.err";
                    _logWriterPath = logFileLocationGCM + "CADConfigurationMgr.log";
                    _errorWriterPath = logFileLocationGCM + "CADConfigurationMgr.err";
                    _argWriterPath = logFileLocationGCM + "CADConfigurationMgr_InputArguments.log";
                }
                else if (_bIsUNIX)
                {
                    if (hasWriteAccessToFolder(TempDirectory))
                    {
                        _errorWriterPath = TempDirectory + "CADConfigurationMgr.err";
                        _logWriterPath = TempDirectory + "CADConfigurationMgr.log";
                        _errorWriterPath = TempDirectory + "CADConfigurationMgr.err";
                        _argWriterPath = TempDirectory + "CADConfigurationMgr_InputArguments.log";
                    }
                    else
                    {
                        // /usr/tmp/ is the last Unix choice and is used without a write test.
                        string StarterAlternatePath = Path.DirectorySeparatorChar + "usr" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar;
                        _errorWriterPath = StarterAlternatePath + "CADConfigurationMgr.err";
                        _logWriterPath = StarterAlternatePath + "CADConfigurationMgr.log";
                        _errorWriterPath = StarterAlternatePath + "CADConfigurationMgr.err";
                        _argWriterPath = StarterAlternatePath + "CADConfigurationMgr_InputArguments.log";
                    }
                }
                else
                {
                    _errorWriterPath = TempDirectory + "CADConfigurationMgr.err";
                    _logWriterPath = TempDirectory + "CADConfigurationMgr.log";
                    _errorWriterPath = TempDirectory + "CADConfigurationMgr.err";
                    _argWriterPath = TempDirectory + "CADConfigurationMgr_InputArguments.log";
                }
            }
            catch (Exception e)
            {
                // After printing the exception, the same last-resort folders as above are applied:
                // /usr/tmp/ on Unix and TEMP on Windows.
                Console.WriteLine("{0}", e.ToString());
                if (_bIsUNIX)
                {
                    string StarterAlternatePath = Path.DirectorySeparatorChar + "usr" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar;
                    _errorWriterPath = StarterAlternatePath + "CADConfigurationMgr.err";
                    _logWriterPath = StarterAlternatePath + "CADConfigurationMgr.log";
                    _errorWriterPath = StarterAlternatePath + "CADConfigurationMgr.err";
                    _argWriterPath = StarterAlternatePath + "CADConfigurationMgr_InputArguments.log";
                }
                else
                {
                    _errorWriterPath = TempDirectory + "CADConfigurationMgr.err";
                    _logWriterPath = TempDirectory + "CADConfigurationMgr.log";
                    _errorWriterPath = TempDirectory + "CADConfigurationMgr.err";
                    _argWriterPath = TempDirectory + "CADConfigurationMgr_InputArguments.log";
                }
            }
        }
    }
}
