/*
 * Decides which CAD integration packages to set up or take down, then drives each tool's configure
 * step in turn. The uninstall helpers read the recorded state in InstalledConfiguredPackages and
 * turn it into the class's _bConfigure* flags, with one helper per eSupportedCADTypes value picked
 * by setUninstallFlagsForCAD. configureCadTools is the main entry. It registers the Windows
 * prerequisites through winRegisterCADIntegrationDLLs, settles the CatiaV5 reader/plug-in choice,
 * and calls the per-tool methods whose flags are set, sharing one Readers instance among several
 * of them. State passes through instance fields, so the flag-setting steps must run before the
 * configure calls that read those flags.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using RgyAccess = Melmedex.Utilities;
using Melmedex.Utilities;
using System.Runtime.InteropServices;

namespace CADConfigurationUtility
{
    public partial class CadEnvironment
    {
        #region Uninstall Logic

        // Mapping to each keyvalue
        private void setUninstallFlagsForCAD(eSupportedCADTypes CAD, ref InstalledConfiguredPackages packageConfigState )
        {
            // Dispatches on the CAD type to its helper. An unlisted value goes to default and
            // leaves every flag unchanged. The helpers only read packageConfigState and write the
            // class's _bConfigure* fields, so the ref parameter is never modified here.
            switch (CAD)
            {
                case eSupportedCADTypes.AutoCAD:
                    setUninstallFlagsForAutoCAD(ref packageConfigState );
                    break;

                case eSupportedCADTypes.CatiaV4:
                    setUninstallFlagsForCatiaV4( ref packageConfigState );
                    break;

                case eSupportedCADTypes.CatiaV5:
                    setUninstallFlagsForCatiaV5( ref packageConfigState );
                    break;

                case eSupportedCADTypes.CatiaV6:
                    setUninstallFlagsForCatiaV6( ref packageConfigState );
                    break;

                case eSupportedCADTypes.CreoElementsDirect:
                    setUninstallFlagsForCreoElementsDirect( ref packageConfigState );
                    break;

                case eSupportedCADTypes.CreoParametric:
                    setUninstallFlagsForCreoParametric( ref packageConfigState );
                    break;

                case eSupportedCADTypes.Inventor:
                    setUninstallFlagsForInventor(ref packageConfigState);
                    break;

                case eSupportedCADTypes.JTOpen:
                    setUninstallFlagsForJTOpen(ref packageConfigState);
                    break;

                case eSupportedCADTypes.NX:
                    setUninstallFlagsForNX(ref packageConfigState);
                    break;

                case eSupportedCADTypes.SolidEdge:
                    setUninstallFlagsForSolidEdge(ref packageConfigState);
                    break;

                case eSupportedCADTypes.SolidWorks:
                    setUninstallFlagsForSolidWorks(ref packageConfigState);
                    break;

                case eSupportedCADTypes.TeamCenter:
                    setUninstallFlagsForTeamcenter(ref packageConfigState);
                    break;

                case eSupportedCADTypes.SpaceClaim:
                    setUninstallFlagsForSpaceClaim(ref packageConfigState);
                    break;

                default:
                    break;
            }

        }

        // AutoCAD :
        // - "Products" installed for Workbench integration
        // - "Spatial" for Spatial Connection
        private void setUninstallFlagsForAutoCAD( ref InstalledConfiguredPackages packageConfigState )
        {
            // Tools with two modes follow the same pattern. A configured tool selects the spatial
            // (reader) flag or the products flag, and an unconfigured tool clears both.
            if (packageConfigState.AutoCADConfigured == true)
            {
                if (packageConfigState.AutoCADReader == true)
                {
                    // In the reader case only the spatial flag is written; _bConfigureACADProducts
                    // keeps whatever value it already had from earlier in the run.
                    _bConfigureACADSpatial = true;
                }
                else
                {
                    // The non-reader branch sets products and explicitly clears spatial, so a
                    // stale spatial flag cannot survive alongside it.
                    _bConfigureACADProducts = true;
                    _bConfigureACADSpatial = false;
                }
            }
            else
            {
                // When the tool is not recorded as configured, both flags are cleared, so nothing
                // for this tool is taken down later.
                _bConfigureACADSpatial = false;
                _bConfigureACADProducts = false;
            }

        }

        // CatiaV4 : no product/spatial
        private void setUninstallFlagsForCatiaV4( ref InstalledConfiguredPackages packageConfigState )
        {
            // Single-mode tools copy the recorded state straight into one flag. Both branches
            // overwrite it, so an earlier value never carries over.
            if (packageConfigState.Catia4Configured == true)
            {
                _bConfigureCatia4 = true;
            }
            else
            {
                _bConfigureCatia4 = false;
            }
        }
        
        // CatiaV5 :
        // - "CapRi" for Workbench integration
        // - "Reader" for Spatial Connection
        private void setUninstallFlagsForCatiaV5( ref InstalledConfiguredPackages packageConfigState )
        {
            // Same two-mode rule as AutoCAD, but the pair of flags is Capri and Reader, and they
            // feed the CatiaV5 resolution in configureCadTools.
            if (packageConfigState.Catia5Configured == true)
            {
                if (packageConfigState.Catia5Reader == true)
                {
                    // As with the other reader cases, Capri is not cleared here; it keeps its
                    // prior value.
                    _bConfigureCatiaV5Reader = true;
                }
                else
                {
                    _bConfigureCatiaV5Capri = true;
                    _bConfigureCatiaV5Reader = false;
                }
            }
            else
            {
                _bConfigureCatiaV5Capri = false;
                _bConfigureCatiaV5Reader = false;
            }
        }

        // CatiaV6 : no product/spatial
        private void setUninstallFlagsForCatiaV6( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.Catia6Configured == true)
            {
                _bConfigureCatia6 = true;
            }
            else
            {
                _bConfigureCatia6 = false;
            }
        }

        // Creo Elements/Direct (CoCreate) : no product/spatial
        private void setUninstallFlagsForCreoElementsDirect( ref InstalledConfiguredPackages packageConfigState )
        {
            // The recorded CoCreateConfigured state maps onto _bConfigureOSDMProducts, the flag
            // configureCadTools checks before calling configureCreoElementsDirect.
            if (packageConfigState.CoCreateConfigured == true)
            {
                _bConfigureOSDMProducts = true;
            }
            else
            {
                _bConfigureOSDMProducts = false;
            }
        }

        // CreoParametric (Pro-E) : 
        // - "Products" installed for Workbench integration
        // - "Spatial" for Spatial Connection
        private void setUninstallFlagsForCreoParametric( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.CreoParametricConfigured == true)
            {
                // A configured tool recorded as reader selects _bConfigureProeSpatial; otherwise
                // _bConfigurePEProducts is used. Either flag, or _bConfigureWbPePlugIn, later
                // triggers configureCreoParametric.
                if (packageConfigState.CreoParametricReader == true)
                {
                    _bConfigureProeSpatial = true;
                }
                else
                {
                    _bConfigurePEProducts = true;
                    _bConfigureProeSpatial = false;
                }
            }
            else
            {
                _bConfigureProeSpatial = false;
                _bConfigurePEProducts = false;
            }
        }

        // Inventor :
        // - "Products" installed for Workbench integration
        // - "Spatial" for Spatial Connection
        private void setUninstallFlagsForInventor( ref InstalledConfiguredPackages packageConfigState)
        {
            if (packageConfigState.InventorConfigured == true)
            {
                // The reader case sets only the spatial flag and leaves _bConfigureAIProducts
                // untouched.
                if (packageConfigState.InventorReader == true)
                {
                    _bConfigureAISpatial = true;
                }
                else
                {
                    _bConfigureAIProducts = true;
                    _bConfigureAISpatial = false;
                }
            }
            else
            {
                _bConfigureAISpatial = false;
                _bConfigureAIProducts = false;
            }
        }

        // JTOpen : no product/spatial
        private void setUninstallFlagsForJTOpen( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.JTOpenConfigured == true)
            {
                _bConfigureJTOpen = true;
            }
            else
            {
                _bConfigureJTOpen = false;
            }
        }

        // NX
        // - "UGProducts" installed for Workbench integration
        // - "UGSpatial" for Spatial Connection
        private void setUninstallFlagsForNX( ref InstalledConfiguredPackages packageConfigState)
        {
            // NX is gated on NXConfiguredWB rather than a plain configured property. The missing
            // "== true" has the same meaning for a bool.
            if (packageConfigState.NXConfiguredWB)
            {
                if (packageConfigState.NxReader == true)
                {
                    // The UG spatial and products flags chosen here are the ones configureCadTools
                    // tests before calling configureNX.
                    _bConfigureUGSpatial = true;
                }
                else
                {
                    _bConfigureUGProducts = true;
                    _bConfigureUGSpatial = false;
                }
            }
            else
            {
                _bConfigureUGSpatial = false;
                _bConfigureUGProducts = false;
            }
        }

        // Solid Edge :
        // - "Products" installed for Workbench integration
        // - "Spatial" for Spatial Connection
        private void setUninstallFlagsForSolidEdge( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.SolidEdgeConfigured == true)
            {
                // Same reader/products split as the other two-mode tools, applied to the SE flags.
                if (packageConfigState.SolidEdgeReader == true)
                {
                    _bConfigureSESpatial = true;
                }
                else
                {
                    _bConfigureSEProducts = true;
                    _bConfigureSESpatial = false;
                }
            }
            else
            {
                _bConfigureSEProducts = false;
                _bConfigureSESpatial = false;
            }
        }

        // SolidWorks :
        // - "Products" installed for Workbench integration
        // - "Spatial" for Spatial Connection
        private void setUninstallFlagsForSolidWorks( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.SolidWorksConfigured == true)
            {
                // Same reader/products split, applied to the SW flags.
                if (packageConfigState.SolidWorksReader == true)
                {
                    _bConfigureSWSpatial = true;
                }
                else
                {
                    _bConfigureSWProducts = true;
                    _bConfigureSWSpatial = false;
                }
            }
            else
            {
                _bConfigureSWSpatial = false;
                _bConfigureSWProducts = false;
            }
        }

        // Teamcenter : no product/spatial
        private void setUninstallFlagsForTeamcenter( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.TeamcenterConfigured == true)
            {
                // Teamcenter has a single flag, which later gates configureTeamcenterConnection.
                _bConfigureTeamcenter = true;
            }
            else
            {
                _bConfigureTeamcenter = false;
            }
        }

        // SpaceClaim : no product/spatial
        private void setUninstallFlagsForSpaceClaim( ref InstalledConfiguredPackages packageConfigState )
        {
            if (packageConfigState.SpaceClaimConfigured == true)
            {
                // This flag only affects whether SpaceClaimType is written back to the state;
                // configureSpaceClaim itself is called without checking it.
                _bConfigureSpaceClaim = true;
            }
            else
            {
                _bConfigureSpaceClaim = false;
            }
        }
        #endregion

        #region Configure Logic

        /// <summary>
        /// Registers the shared type libraries and host DLL when bUnconfigure is false, and
        /// unregisters them when it is true. It returns false if any step failed. Every step is
        /// still attempted after a failure, so one bad file does not stop the others from being
        /// processed.
        /// </summary>
        public Boolean winRegisterCADIntegrationDLLs(Boolean bUnconfigure, Boolean bNetworkInstall)
        {
            // index for cadIntegrationDLL filename array
            int num_dll = 0;

            string systemDir = ReleaseValues.GetSystemDir();
            // A null system directory falls back to winx64, so the path is still built. With root
            // R this gives R\aisol\bin\winx64\ReaderHostU.dll.
            if (systemDir == null)
            {
                systemDir = "winx64";
            }

            // Get the location of CADIntegration
            string CADIntegrationDir = ReleaseValues.GetAWPRoot() + @"\aisol\bin\" + systemDir + @"\";

            // the number of locations, starts at 0
            string[] cadIntegrationDLL = new string[2];
            // num_dll++ stores at index 0 and leaves num_dll at 1. The registration loop is
            // bounded by num_dll rather than the array length, so it only visits filled entries.
            cadIntegrationDLL[num_dll++] = CADIntegrationDir + "ReaderHostU.dll";

            // Starts true and is only ever set to false. A single failure anywhere makes the whole
            // call report failure.
            Boolean bSuccess = true;

            CADConfig cadConfig = new CADConfig();

            // Both type libraries are handled by winRegisterFrameworkAsm with a label used for
            // messages. The DLLs in the loop go through winRegister instead.
            string filepath = CADIntegrationDir + "MelvirenCoreObjects.tlb";
            string msg = "<<MelvirenCoreObjects Register TLB>>";

            // Need MelvirenCoreObjects TLB for ALL configurations NX/PE/etc
            if (!(cadConfig.winRegisterFrameworkAsm(msg, filepath, bUnconfigure)))
            {
                // A type-library failure is recorded, but execution continues on to the next
                // library and the DLLs.
                bSuccess = false;
            }

            // filepath and msg are reused for the second library. Each pair must be set before its
            // own winRegisterFrameworkAsm call.
            filepath = CADIntegrationDir + "DSPartMgr.tlb";
            msg = "<<Part Manager Register TLB>>";

            // Need DSPartMgr TLB for ALL configurations NX/PE/etc
            if (!(cadConfig.winRegisterFrameworkAsm(msg, filepath, bUnconfigure)))
            {
                bSuccess = false;
            }
                        
            // ReaderHostU and Internal NET required by ALL configurations NX/PE/etc
            // Register them
            for (int i = 0; i < num_dll; i++)
            {   
                // A missing file is treated as a failure and logged. It is never passed to
                // winRegister.
                if (File.Exists(cadIntegrationDLL[i]))
                {
                    // winRegister also receives the network-install flag. Its failure is handled
                    // by index, per the existing note below.
                    if (!(cadConfig.winRegister(cadIntegrationDLL[i], bUnconfigure, bNetworkInstall)))
                    {
                        // i>0        ==> Internal/.NET, functionally not required unless running from CAD; warn user
                        // i==0       ==> ReaderHost, absolutely required
                        //
                        if (i > 0)
                        {
                            bSuccess = false;
                        }
                        else
                        {
                            // The try only guards the log write. If logging throws, the exception
                            // is swallowed and bSuccess has already been set to false, so the
                            // return value is unaffected.
                            try
                            {
                                // In some cases the registration may actually fail even the package is installed and registered,
                                // ex. a successful install user config install for all users, then X... 
                                // Based on configuration Status, can be reconfigured just ignore
                                bSuccess = false;
                                MessageLogger.WriteMessageLineToLog("Warning:  " + cadIntegrationDLL[i] + " failed windows registration");
                            }
                            catch
                            {
                            }
                        }

                    }
                }
                else
                {
                    bSuccess = false;

                    // The log line carries the full path, so the absent file can be identified
                    // from CADConfigurationMgr's log.
                    MessageLogger.WriteMessageLineToLog(cadIntegrationDLL[i] + " is missing, unable to register.");

                }
            }
            // Callers use this to choose between the PREREQUISITES success and failure messages.
            return bSuccess;

        }       //winRegisterCADIntegrationDLLs

        /// <summary>
        /// Main entry for one run. It returns at once on a help request, before the result strings
        /// are reset or anything is logged. Results build up in _configurationResultsStr and errors
        /// in _errorsString through string concatenation. Setup, registration and per-tool steps
        /// happen only inside the Workbench-products block. Error logging and the package-state
        /// refresh at the end run in every non-help case.
        /// </summary>
        public void configureCadTools(ref InstalledConfiguredPackages packageConfigState)
        {
            if (_bHelpRequest == true)
            {
                return;
            }

            // These are reset so text from an earlier call on the same instance is not repeated.
            // In C#, concatenating onto null yields just the appended text, so null is a valid
            // empty start.
            _configurationResultsStr = null;
            _errorsString = null;

            // This path uses DirectorySeparatorChar so the existence check below works on both
            // Windows and Linux. It is a different folder from the aisol\bin path used for DLL
            // registration.
            string cadIntegrationDir = ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + "aisol" +
                Path.DirectorySeparatorChar + "CADIntegration";

            //get current (startup) directory
            String curDir = Directory.GetCurrentDirectory();

            // curDir, awProot and appDirStr are only passed to writeLogFileHeader, which records
            // them.
            String awProot = ReleaseValues.GetAWPRoot();
            // This is the folder of the running assembly, which may differ from the current
            // directory captured above.
            string appDirStr = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // This instance supplies localized message text for the whole method and is passed to
            // the warning helpers.
            CADConfig cadConfig = new CADConfig();

            // The argument file (when MELVIREN_GENERATE_CCM_ARGSFILE is set) and log header are
            // written before the Workbench check, even when nothing else is configured.
            writeArgsFile();

            // packageConfigState is passed by ref. The header is written before any flag is
            // changed, so it reflects the incoming state.
            writeLogFileHeader(_bIsUNIX, curDir, awProot, appDirStr, _bIsAdmin, _userName, _bUnconfigure, _bIsAdminInstall, ref packageConfigState);

            // The whole configuration block needs both a Workbench-products request and an
            // existing CADIntegration folder. If either is missing, the method goes straight to
            // error logging and the state refresh.
            if ((_bConfigureWBProducts == true) && (Directory.Exists(cadIntegrationDir) == true))
            {
                // Geometry Prereqs config or reconfigure

                // Determine if the process is running from a network location
                String networkMachineName = "";
                // networkMachineName may be filled in by the call, but only the returned bool is
                // used later, for the admin warning and the final re-registration.
                Boolean bIsNetworkExecution = IsProcessRunFromNetworkLocation(ref networkMachineName);

                // AdminInstallNetworkWarning

                if ((_bIsAdmin == true) && (_bIsAdminInstall == true))
                {
                    if (bIsNetworkExecution == true)
                    {
                        // This is only considered for an admin running an admin install from a
                        // network location. The helper then also checks _bConfigForOnlyAdminUser.
                        issueAdminNetworkInstallLimintationsWarning(cadConfig);
                    }
                }

                // Non-admin Windows users skip DLL registration entirely. Only admins on Windows
                // reach the registration below, and a UNIX run falls into the else and does
                // nothing there.
                if (_bIsAdmin == false && _bIsUNIX == false)
                {
                    performNonAdminWindowsAccounting(cadConfig);

                }
                else
                {
                    if (_bIsUNIX == false)
                    {
                        
                        // Registration runs for a normal configure, and for an unconfigure only
                        // when it is part of an uninstall. A plain unconfigure (uninstall false)
                        // leaves registrations alone.
                        if ((_bUnconfigure == false) || ((_bUnconfigure == true) && (_bUninstall == true))) 
                        {
                            // Register Geometry Integration tools for windows.                            
                            if (winRegisterCADIntegrationDLLs(_bUnconfigure, _bIsNetworkInstall ) == true)
                            {
                                // On success, the same localized line goes to both the results
                                // text and the console. Nothing is added to _errorsString.
                                if (_bUnconfigure == false)
                                {
                                    this._configurationResultsStr = this._configurationResultsStr +
                                        cadConfig.getLocalizedString("PREREQUISITES") +
                                        cadConfig.getLocalizedString("CONFIG_SUCCESS") +
                                        System.Environment.NewLine;

                                    Console.WriteLine(cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("CONFIG_SUCCESS"));
                                }
                                else
                                {
                                    this._configurationResultsStr = this._configurationResultsStr +
                                        cadConfig.getLocalizedString("PREREQUISITES") +
                                        cadConfig.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                    Console.WriteLine(cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("UNCONFIG_SUCCESS"));
                                }
                            }
                            else
                            {
                                // On failure, the line is added to the results, to _errorsString
                                // (which later triggers the error-log block) and to the console.
                                if (_bUnconfigure == false)
                                {
                                    Console.WriteLine(cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("CONFIG_FAIL"));
                                    this._configurationResultsStr = this._configurationResultsStr + cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                    this._errorsString = this._errorsString + cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                }
                                else
                                {
                                    // The unconfigure failure text uses the literal "Geometry
                                    // Prerequisites" label in the stored strings, while the
                                    // console line uses the localized PREREQUISITES text.
                                    Console.WriteLine(cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("UNCONFIG_FAIL"));
                                    this._configurationResultsStr = this._configurationResultsStr +
                                        "Geometry Prerequisites" +
                                        cadConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                                    this._errorsString = this._errorsString + "Geometry Prerequisites" +
                                        cadConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                                }


                            }
                        }
                    }

                }


                // During an uninstall-unconfigure, setUninstallFlags rebuilds the _bConfigure*
                // flags before any per-tool step reads them.
                if ((_bUninstall == true) && (_bUnconfigure == true))
                {
                    setUninstallFlags(ref packageConfigState);
                }
                //Manage uninstall flags
                if (_bUnconfigure && _bProductConfigurationInitiated)
                {
                    // When an unconfigure is started from a product configuration, the flags are
                    // adjusted further. This runs after setUninstallFlags, so it can override that
                    // step's results.
                    setUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                }

                // Linux handles only the CatiaV5 reader at this point. The Windows path handles
                // SpaceClaim and the full CatiaV5 reader/Capri resolution.
                if (_bIsUNIX == true)
                {
                    configureReadersForLinux();
                }
                else
                {
                    // configureSpaceClaim is called here whatever the value of
                    // _bConfigureSpaceClaim. That flag is only checked later, when the SpaceClaim
                    // type is written back to the state.
                    configureSpaceClaim(ref packageConfigState );
                    
                    //if user did not enter any input (both boolean are false) and silent install is true then by default CATIAv5 reader will be installed      
                    if (_bConfigureCatiaV5Capri == true && _bConfigureCatiaV5Reader == true)
                    {
                        // When both CatiaV5 modes are requested, they are narrowed to one. With
                        // the nexus installed, a product-initiated unconfigure drops Capri and any
                        // other case drops Reader. Without the nexus, Capri is dropped. For
                        // example, a configure with both flags set and determineCadNexusInstalled
                        // true keeps Capri only.
                        if (true == determineCadNexusInstalled())
                        {
                            if ((_bUnconfigure == true) && (_bProductConfigurationInitiated == true))
                            {
                                _bConfigureCatiaV5Capri = false;
                            }
                            else
                            {
                                _bConfigureCatiaV5Reader = false;
                            }
                        }
                        else
                        {
                            _bConfigureCatiaV5Capri = false;
                        }
                    }
                    else
                    {
                        // When neither mode is set, a default is chosen only for a silent install
                        // that was not started from product configuration. Capri is picked when
                        // the nexus is installed, otherwise Reader. Other runs leave both false,
                        // so CatiaV5 is skipped.
                        if ((_bConfigureCatiaV5Reader == false) && (_bConfigureCatiaV5Capri == false))
                        {
                            if (_bSilentInstall == true && _bProductConfigurationInitiated == false)
                            {
                                if (true == determineCadNexusInstalled())
                                {
                                    _bConfigureCatiaV5Reader = false;
                                    _bConfigureCatiaV5Capri = true;
                                }
                                else
                                {
                                    _bConfigureCatiaV5Reader = true;
                                    _bConfigureCatiaV5Capri = false;
                                }


                            }
                        }
                    }

                    // For a network client run from the command line without an explicit CatiaV5
                    // argument, and outside product configuration, the recorded Catia5Reader state
                    // overrides every choice made above and selects exactly one mode.
                    if (_bIsNetworkInstall == true && _bConfigIniatiedFromGUI == false && _bCommandArgCat5 == false)
                    {
                        if (_bProductConfigurationInitiated == false)
                        {
                            if (packageConfigState.Catia5Reader == true)
                            {
                                _bConfigureCatiaV5Reader = true;
                                _bConfigureCatiaV5Capri = false;
                            }
                            else
                            {
                                _bConfigureCatiaV5Reader = false;
                                _bConfigureCatiaV5Capri = true;
                            }
                        }
                    }

                    bool bConfigureOnlyCatiaV5 = packageConfigState.Catia5Installed;

                    // The separator line marks where the CatiaV5 step begins in the log.
                    MessageLogger.WriteMessageLineToLog("______________________________________________________________________");

                    // Because of the else-if, only one CatiaV5 mode is processed per run, and
                    // Reader takes precedence if both flags are somehow true.
                    if (_bConfigureCatiaV5Reader == true)
                    {
                        MessageLogger.WriteMessageLineToLog("<<CatiaV5 Reader>>");

                        if (_bIsUNIX == false)
                        {
                            // On Windows the reader is set up by registering the spatial DLLs.
                            // Admin, admin-install and network flags are passed through along with
                            // the shared state.
                            registerCatiaV5SpatialDlls(_bUnconfigure, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);
                        }
                        else    // Linux
                        {
                            try
                            {
                                Readers readers = new Readers(_bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall, _bIsUNIX);

                                String melvirenCatiaV5ReaderRegStr = readers.createOutputMessage("CATIAV5 Workbench Reader", readers.melvirenRegisterCatiaV5Linux(_bUnconfigure),
                                    _bUnconfigure, readers.bNotConfig);
                                this._configurationResultsStr = this._configurationResultsStr + melvirenCatiaV5ReaderRegStr + System.Environment.NewLine;
                                Console.WriteLine("{0}", melvirenCatiaV5ReaderRegStr);
                            }
                            catch (Exception exp)
                            {
                                Console.WriteLine("Exception: {0}", exp.ToString());
                            }
                        }
                    }
                    else if (_bConfigureCatiaV5Capri == true)
                    {
                        MessageLogger.WriteMessageLineToLog("<<CatiaV5 Plug-In>>");
                        // The plug-in path receives the same flags and state as the reader path,
                        // but through registerCatiaV5CapriDlls.
                        registerCatiaV5CapriDlls(_bUnconfigure, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);
                    }
                }

                // Creating cad product packages.
                Readers readers2 = new Readers(_bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall, _bIsUNIX);

                // STL can be attempted/configured regardless of "platform" or target CAD
                // Read only, and no addtl files needed (who won't have DLLs being read-only from install already)
                if (_bConfigureSTL == true)
                {
                    // STL is configured before the platform split, so it runs on Windows and Linux
                    // alike. Any exception inside configureSTL is swallowed.
                    configureSTL(readers2);
                }


                // The reader component is generated before processFlagsForSilentMode and the
                // per-tool calls, and it uses the same readers2 instance they receive.
                if (_bIsUNIX == false)
                {
                    // Generate reader config file for windows systems.
                    generateReaderComponentforWindows(readers2);

                    if (_bSilentInstall == true)
                    {
                        // In silent mode the flags are processed here, after the CatiaV5 and STL
                        // steps. Only the checks from this point on see any changes it makes.
                        processFlagsForSilentMode(ref packageConfigState);
                    }

                    // CatiaV4, CatiaV6 and JTOpen are Windows-only and use the shared Readers
                    // instance.
                    if (_bConfigureCatia4 == true)
                    {
                        configureCatiaV4(readers2, ref packageConfigState );
                    }

                    if (_bConfigureCatia6 == true)
                    {
                        configureCatiaV6(readers2, ref packageConfigState);
                    }
                    if (_bConfigureJTOpen == true)
                    {
                        configureJTOpen(readers2, ref packageConfigState);
                    }

                    if (_bConfigureSpaceClaim == true)
                    {
                        // This only records the SpaceClaim type in the package state. The actual
                        // setup happened earlier in configureSpaceClaim.
                        packageConfigState.SpaceClaimType = _spaceClaimType;
                    }
                }

                // configure creo
                if ((_bConfigurePEProducts == true) || (_bConfigureWbPePlugIn == true) || (_bConfigureProeSpatial == true))
                {
                    // Creo runs on both platforms when any of its three flags is set. Inside, the
                    // product step itself is skipped on UNIX.
                    configureCreoParametric(ref packageConfigState );
                }

                //configure nx
                if ((_bConfigureUGProducts == true) || (_bConfigureWbUgProducts == true) || (_bConfigureUGSpatial == true))
                {
                    // NX runs on both platforms when the products, Workbench products or spatial
                    // flag is set.
                    configureNX(ref packageConfigState );
                }

                if (_bIsUNIX == false)
                {
                    // configure solidworks
                    if ((_bConfigureSWProducts == true) || (_bConfigureSWSpatial == true))
                    {
                        // From here to the Teamcenter call, each tool runs only on Windows and
                        // only when at least one of its flags is set.
                        configureSolidWorks(readers2, ref packageConfigState );
                    }

                    // configure inventor
                    if ((_bConfigureAIProducts == true) || (_bConfigureAISpatial == true))
                    {
                        configureInventor(readers2, ref packageConfigState );
                    }

                    // configure AutoCAD
                    if ((_bConfigureACADProducts == true) || (_bConfigureACADSpatial == true))
                    {
                        configureAutoCAD(readers2, ref packageConfigState );
                    }

                    if (_bConfigureRevit == true)
                    {
                        // Revit is controlled by _bConfigureRevit alone. None of the uninstall
                        // helpers above set it.
                        configureRevit( ref packageConfigState );
                    }

                    // configure CoCreate
                    if (_bConfigureOSDMProducts == true)
                    {
                        configureCreoElementsDirect( ref packageConfigState );
                    }

                    // configure Solid Edge
                    if ((_bConfigureSEProducts == true) || (_bConfigureSESpatial == true))
                    {
                        configureSolidEdge(readers2, ref packageConfigState );
                    }
                   
                    if (_bConfigureTeamcenter == true)
                    {
                        configureTeamcenterConnection( ref packageConfigState );
                    }
                                                    
                    // After an unconfigure that touched any products flag, the integration DLLs
                    // are registered again, since false is passed for bUnconfigure. This uses
                    // bIsNetworkExecution rather than _bIsNetworkInstall. The return value is
                    // ignored and any exception is discarded.
                    if (_bUnconfigure == true)
                    {
                        if ((_bConfigureSWProducts == true) ||
                            (_bConfigureAIProducts == true) ||
                            (_bConfigureACADProducts == true) ||
                            (_bConfigureOSDMProducts == true) ||
                            (_bConfigureSEProducts == true))
                        {
                            try
                            {
                                winRegisterCADIntegrationDLLs(false, bIsNetworkExecution);

                            }
                            catch
                            {

                            }
                        }

                    }

                }

                if (_bIsUNIX == false)
                {
                    // The admin warning applies only when configuration is not limited to the
                    // admin user, the caller is an admin, the most recent install was an admin
                    // install, and the install is not a network one.
                    if (_bConfigForOnlyAdminUser == false)
                    {
                        if (_bIsAdmin == true)
                        {
                            if (determineMostRecentInstallIsAdmin() == true)
                            {
                                if (_bIsNetworkInstall == false)
                                {
                                    // If any per-user append file exists under UserFileFolder, the
                                    // warning header is added. The header appears even when none
                                    // of the tool names below match. For example, if only
                                    // STL.Software.XML exists and _bConfigureSTL is false, the
                                    // warning is added with no names after it.
                                    if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CreoElementsDirect.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CatiaV5.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Inventor.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\NX.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Creo.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\SolidWorks.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\SolidEdge.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\AutoCAD.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Teamcenter.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CatiaV4.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CatiaV6.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\IGES.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\ACIS.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\JTOpen.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Parasolid.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\STEP.Software.XML")
                                        || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\STL.Software.XML"))
                                    {
                                        _configurationResultsStr = _configurationResultsStr + cadConfig.getLocalizedString("ADMIN_USER_CONFIG_WARNING");
                                        // Each tool is listed only when its append file exists and
                                        // its configure flag is set. Each name is added on a new
                                        // tab-indented line.
                                        if (File.Exists( RgyAccess.Registry.Registry.UserFileFolder + @"\append\CreoElementsDirect.Software.XML")
                                            &&  _bConfigureOSDMProducts==true )
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tCoCreate ";
                                        }
                                        // CatiaV5 is listed when either the Reader or the Capri
                                        // flag is set.
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CatiaV5.Software.XML"))
                                        {
                                            if (_bConfigureCatiaV5Reader == true || _bConfigureCatiaV5Capri==true ) 
                                            
                                            {
                                                _configurationResultsStr = _configurationResultsStr + "\n\tCatiaV5 ";
                                            }
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Inventor.Software.XML") && _bConfigureAIProducts==true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tInventor ";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\NX.Software.XML") && _bConfigureUGProducts==true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tNX ";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Creo.Software.XML") && _bConfigurePEProducts == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tProEngineer ";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\SolidWorks.Software.XML") && _bConfigureSWProducts==true )
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tSolidWorks ";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\SolidEdge.Software.XML") && _bConfigureSEProducts==true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tSolidEdge ";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\AutoCAD.Software.XML") && _bConfigureACADProducts==true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tAutoCAD";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Teamcenter.Software.XML") && _bConfigureTeamcenter == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tTeamcenter";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CatiaV4.Software.XML") && _bConfigureCatia4 == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tCatiaV4";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\CatiaV6.Software.XML") && _bConfigureCatia6 == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tCatiaV6";
                                        }
                                        // The IGES, ACIS, STEP and Parasolid flags are read here
                                        // but not set anywhere in this file.
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\IGES.Software.XML") && _bConfigureIGES == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tIGES";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\ACIS.Software.XML") && _bConfigureACIS == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tACIS";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\STEP.Software.XML") && _bConfigureSTEP == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tSTEP";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\Parasolid.Software.XML") && _bConfigureParasolid == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tParasolid";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\JTOpen.Software.XML") && _bConfigureJTOpen == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tJTOpen";
                                        }
                                        if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"\append\STL.Software.XML") && _bConfigureSTL == true)
                                        {
                                            _configurationResultsStr = _configurationResultsStr + "\n\tSTL";
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The Linux variant checks only the NX and Creo append files before adding the
                    // header. Its paths use forward slashes.
                    if (_bConfigForOnlyAdminUser == false)
                    {
                        if (_bIsAdmin == true)
                        {
                            if (determineMostRecentInstallIsAdmin() == true)
                            {
                                if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"/append/NX.Software.XML")
                                    || File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"/append/Creo.Software.XML"))
                                {
                                    _configurationResultsStr = _configurationResultsStr + cadConfig.getLocalizedString("ADMIN_USER_CONFIG_WARNING");
                                    if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"/append/NX.Software.XML") && _bConfigureUGProducts == true)
                                    {
                                        _configurationResultsStr = _configurationResultsStr + "\n\tNX ";
                                    }
                                    if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"/append/Creo.Software.XML") && _bConfigurePEProducts == true)
                                    {
                                        _configurationResultsStr = _configurationResultsStr + "\n\tProEngineer ";
                                    }

                                    // CatiaV5 is listed on Linux only if the NX or Creo check
                                    // above already passed, and only for the Reader flag.
                                    if (File.Exists(RgyAccess.Registry.Registry.UserFileFolder + @"/append/CatiaV5.Software.XML") && _bConfigureCatiaV5Reader == true)
                                    {
                                        _configurationResultsStr = _configurationResultsStr + "\n\tCatiaV5 ";
                                    }
                                }
                            }
                        }
                    }
                }
            } // _bConfigureWBProducts==true
            
            // Output any errors to the error log
            if (_errorsString!=null && _errorsString.Length > 0)
            { 
                // A failure while writing the error log is swallowed, so the package-state refresh
                // below still runs.
                try
                {
                    DateTime currentTime = DateTime.Now;
                    // The timestamp uses local time in the current culture's default format.
                    String currentTimeStr = currentTime.ToString();

                    // The block is framed by marker lines and also records the release number, so
                    // one run's errors can be told apart from the next.
                    ErrorLogger.WriteMessageLineToErrorLog("");
                    ErrorLogger.WriteMessageLineToErrorLog(">>>>>>--------------------------------------->");
                    ErrorLogger.WriteMessageLineToErrorLog("CAD Configuration Manager: " + currentTimeStr);
                    ErrorLogger.WriteMessageLineToErrorLog("Revision: " + ReleaseValues.GetReleaseNumberFormatted());
                    ErrorLogger.WriteMessageLineToErrorLog("");
                    ErrorLogger.WriteMessageLineToErrorLog(_errorsString);
                    ErrorLogger.WriteMessageLineToErrorLog("For more details refer to CADConfigurationMgr.log");
                    ErrorLogger.WriteMessageLineToErrorLog("<<<<<<---------------------------------------<");
                }
                catch
                { }
            }

            MessageLogger.WriteMessageLineToLog("");
            MessageLogger.WriteMessageLineToLog("___________________________________________________________________________");
            // Package install data is reread after every non-help run, even when the configuration
            // block was skipped. If the read fails, the status file is not written.
            bool bSuccess = packageConfigState.ReadPackageInstallData();
            
            if (bSuccess == false)
            {
                MessageLogger.WriteMessageLineToLog("ReadPackageInstallData failed, CADConfigurationInfo.XML not updated.");
            }
            else
            {
                MessageLogger.WriteMessageLineToLog("");
                MessageLogger.WriteMessageLineToLog("ReadPackageInstallData succeeded.");
            }

            if (bSuccess == true)
            {
                // The status file is written to _logWriterPath. A false result on a network
                // install is logged as expected for a network client, and otherwise as a failure.
                bool bUpdateStatus = packageConfigState.WriteUpdateConfigurationStatusFile(_bIsUNIX, _logWriterPath);
                if (bUpdateStatus == false)
                {
                    if (_bIsNetworkInstall == true)
                    {
                        MessageLogger.WriteMessageLineToLog("Installed as Network Client, CADConfigurationInfo.XML not updated");
                    }
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("Failed update of CADConfigurationInfo.XML");
                    }

                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("WriteUpdateConfigurationStatusFile Update Success");
                }
            }

            return;
        }

        /// <summary>
        /// Issues the admin network-install warning to the console, the log and the results text.
        /// It does nothing when configuration is limited to the admin user.
        /// </summary>
        private void issueAdminNetworkInstallLimintationsWarning(CADConfig cadConfig)
        {
            // This ONLY first gets set (to be not null) when configuration happens
            // At which time, incoming NO user means Admin Only for coming and going
            // Therefore this warning statement should never be issued in that case.
            if (_bConfigForOnlyAdminUser == false)
            {
                // Client Local Admin configuring against Network Admin Build
                //
                String warnStr = cadConfig.getLocalizedString("WARNING") + ": " +
                    cadConfig.getLocalizedString("CLIENT_ADMIN_NETWORK_INSTALL_WARN");
                
                Console.WriteLine(warnStr);
                MessageLogger.WriteMessageLineToLog(warnStr);

                // Appending to the results puts the warning into the summary returned by this run
                // along with the per-tool lines.
                this._configurationResultsStr = this._configurationResultsStr + warnStr + System.Environment.NewLine;
            }
        }

        /// <summary>
        /// Records that DLL registration was skipped for a non-admin Windows user. Nothing is added
        /// to _configurationResultsStr or _errorsString, so the result appears only in the log and
        /// on the console.
        /// </summary>
        private void performNonAdminWindowsAccounting(CADConfig cadConfig)
        {
            MessageLogger.WriteMessageLineToLog("******************************** WARNING ********************************");
            MessageLogger.WriteMessageLineToLog("Bypassing 'winRegisterCADIntegrationDLLs; due to non-administator status");
            MessageLogger.WriteMessageLineToLog("Certain products will not run properly unless CAD Configuration Utility is rerun as Administrator");
            MessageLogger.WriteMessageLineToLog("*************************************************************************");

            if (_bUnconfigure == false)
            {
                Console.WriteLine(cadConfig.getLocalizedString("PREREQUISITES") + cadConfig.getLocalizedString("NOT_CONFIG"));
            }
            else
            {
                Console.WriteLine(cadConfig.getLocalizedString("PREREQUISITES") +cadConfig.getLocalizedString("NOT_CONFIG"));
            }

        }

        /// <summary>
        /// Handles the Linux CatiaV5 reader. There is no try here, so an exception from Readers
        /// propagates out of configureCadTools.
        /// </summary>
        private void configureReadersForLinux()
        {
            if (_bConfigureCatiaV5Reader == true)
            {
                Readers readers1 = new Readers(_bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall, _bIsUNIX);

                // createOutputMessage builds the status line from a label, the registration
                // result, the configure/unconfigure mode and the readers' bNotConfig value. The
                // result is added to the results and printed.
                String melvirenCatiaV5ReaderRegStr = readers1.createOutputMessage("CATIAV5 Workbench Reader", readers1.melvirenRegisterCatiaV5Linux(_bUnconfigure),
                   _bUnconfigure, readers1.bNotConfig);
                this._configurationResultsStr = this._configurationResultsStr + melvirenCatiaV5ReaderRegStr + System.Environment.NewLine;
                Console.WriteLine("{0}", melvirenCatiaV5ReaderRegStr);

            }
        }

        /// <summary>
        /// Creates the spatial reader component. Any exception is swallowed, so the Windows
        /// per-tool steps still run.
        /// </summary>
        private void generateReaderComponentforWindows(Readers readers)
        {
            try
            {
                readers.createSpatialComponent();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the STL component first, then registers it and reports the status line. An
        /// exception at any point discards the message, so a failed STL step leaves no trace in the
        /// results or errors.
        /// </summary>
        private void configureSTL(Readers readers)
        {
            try
            {
                readers.createSTLComponent();

                string response = readers.createOutputMessage("STL Workbench Reader", readers.melvirenRegisterSTL(_bUnconfigure), _bUnconfigure, readers.bNotConfig);
                this._configurationResultsStr = this._configurationResultsStr + response + System.Environment.NewLine;
                Console.WriteLine("{0}", response);

            }
            catch
            {
            }

        }//configureSTL

        /// <summary>
        /// The NX step follows the same network-client override as CatiaV5. For a command-line
        /// network client without an NX argument, the recorded NxReader state selects exactly one
        /// of spatial or the Workbench plug-in.
        /// </summary>
        private void configureNX(ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                bool bConfigureOnlyNX = packageConfigState.NXInstalled;

                // NX - added section to configure NX Spatial only if specified
                if ((_bIsNetworkInstall == true) && (_bConfigIniatiedFromGUI == false) && (_bCommandArgNX==false))
                {
                    if (packageConfigState.NxReader == true)
                    {
                        _bConfigureUGSpatial = true;
                        _bConfigureWbUgPlugIn = false;
                    }
                    else
                    {
                        _bConfigureUGSpatial = false;
                        _bConfigureWbUgPlugIn = true;
                    }
                }

                // configureWBUnigraphicsProducts runs for non-admin users, or for admins whose
                // most recent install was an admin install. Other admins skip it.
                if (determineMostRecentInstallIsAdmin() || (_bIsAdmin == false))
                {
                    configureWBUnigraphicsProducts(_bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);
                }
            }
            catch (Exception e)
            {
                // The label for the reported exception is chosen from _bConfigureUGSpatial after
                // any override above.
                reportConfigurationException(_bConfigureUGSpatial ? "NX  Workbench Reader" : "NX  Workbench PlugIn", e);
            }
        }

        /// <summary>
        /// Applies the same network-client override for Creo, keyed on CreoParametricReader and
        /// _bCommandArgPE, then calls the product step.
        /// </summary>
        private void configureCreoParametric(ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                // PE - added section to configure PE Spatial only if specified
                if ((_bIsNetworkInstall == true) && (_bConfigIniatiedFromGUI == false) && (_bCommandArgPE==false))
                {
                    if (packageConfigState.CreoParametricReader == true)
                    {
                        _bConfigureProeSpatial = true;
                        _bConfigureWbPePlugIn = false;
                    }
                    else
                    {
                        _bConfigureProeSpatial = false;
                        _bConfigureWbPePlugIn = true;
                    }
                }

                bool bConfigureOnlyPE = packageConfigState.CreoParametricInstalledWB;

                // Unlike NX, this gate uses _bIsAdminInstall rather than
                // determineMostRecentInstallIsAdmin. On UNIX the product step is skipped, so there
                // the method only adjusts flags.
                if ((_bIsAdminInstall == true) || (_bIsAdmin == false))
                {
                    if (!_bIsUNIX)
                        configureWBCreoProducts(_bIsAdminInstall, ref packageConfigState);

                }
            }
            catch (Exception e)
            {
                // The error label is chosen from _bConfigureProeSpatial after any override, so a
                // reader run reports as the reader.
                reportConfigurationException(_bConfigureProeSpatial ? "CP  Workbench Reader" : "CP  Workbench PlugIn", e);
            }
        }
       

        #endregion
    }
}
