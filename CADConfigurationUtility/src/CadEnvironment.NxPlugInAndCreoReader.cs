/*
 * Configures or unconfigures the NX and Creo Parametric workbench integrations on this machine.
 * Flags held as fields of the partial CadEnvironment class, such as _bUnconfigure, _bIsUNIX and
 * _bConfigureUGSpatial, drive the choices. configureWBUnigraphicsProducts chooses between the NX
 * plug-in routine and the NX spatial routine, and configureWBCreoSpatial registers or unregisters
 * the Creo reader through ProEConfig. NXConfig and ProEConfig do the actual registration work,
 * while these methods fix the order of checks and turn each outcome into messages. Outcomes go to
 * some of four channels (the log, the console, the _configurationResultsStr summary and, for
 * failures, _errorsString), and successes update the shared packageConfigState flags.
 */
using System;
using System.IO;


#region CADConfigurationUtility

namespace CADConfigurationUtility
{
    /// <summary>
    /// 
    /// CadEnvironment: Class that reads the CAD environment and configures 
    ///                 this machine accordingly
    /// 
    /// </summary>
    public partial class CadEnvironment
    {

        /***** Routine to Configure for NX as a Plug With Workbench*****/
        private void configureNxForPlugIn(bool bIsAdminInstall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {

            /* CONFIGURE NX******************************************/
            if (_bUnconfigure == false)
            {
                // Configure path. The checks run in a fixed order and each can return early:
                // schema file present, install location non-null, NX version detectable, custom
                // directories file updated (Windows only), then DLL registration. Only when all of
                // them pass is the plug-in marked configured. A check that fails before
                // registration is reported as not configured and leaves _errorsString untouched.
                // Only a registration failure is added to it.
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("<<NX Workbench PlugIn Configuration>>");

                // 
                // Verify the schema file is installed!
                // 
                if (validateNxSchemaPath() == false)
                {
                    // When the schema file cannot be validated, NX is treated as not installed.
                    // The outcome goes only to the summary and the console, and nothing is written
                    // to the log.
                    NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters

                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("NO_INSTALL") + Environment.NewLine;
                    Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("NO_INSTALL"));
                    return;
                }

                // A null location is reported with the not-installed text. An empty string skips
                // this block and falls to the else branch below, where it is reported only as not
                // configured, with no not-installed text and no console output.
                if (_UGInstallLocation == null)
                {
                    NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                    MessageLogger.WriteMessageLineToLog("UG_BASE_DIR is null");
                    MessageLogger.WriteMessageLineToLog("NX  Workbench PlugIn " + nxConfig.getLocalizedString("NOT_CONFIG"));
                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("NO_INSTALL") + Environment.NewLine;
                    Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("NO_INSTALL"));
                    return; // no plug-in if UG_BASE_DIR is not defined
                }

                if (_UGInstallLocation.Length > 0)
                {

                    NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                    if (_bDebug)
                    {
                        // Only the debug flag enables this extra log line. It has no effect on the
                        // configuration itself.
                        MessageLogger.WriteMessageLineToLog("TEMP is " + Environment.GetEnvironmentVariable("TEMP"));
                    }
                    // Get the Major NX version.
                    if (nxConfig.detectUGVersion(_UGInstallLocation, _bIsUNIX, _bDebug) == false)
                    {
                        // If no version can be detected, only the summary gets a line. Nothing
                        // goes to the console, the log or _errorsString.
                        _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + " -- " + nxConfig.getLocalizedString("INVALID_NX_VER") + Environment.NewLine;
                        return;
                    }
                    else
                    {
                        // The detected version string is logged before the numeric check below, so
                        // the log shows it even for unsupported versions.
                        MessageLogger.WriteMessageLineToLog("NX version detected: " + nxConfig.getUGDetectedVersion());

                        // Check for support version.
                        if (nxConfig.getUGVersion() < 9.0)
                        {
                            // A version below 9.0 only adds a warning, framed by blank lines, and
                            // configuration continues. For example, a detected version of 8
                            // appends the unsupported-version text followed by " NX 8".
                            _configurationResultsStr = _configurationResultsStr + Environment.NewLine;
                            _configurationResultsStr = _configurationResultsStr + nxConfig.getLocalizedString("UNSUPPORTED_VERSION_WARN") + " NX " + nxConfig.getUGVersion().ToString() + Environment.NewLine;
                            _configurationResultsStr = _configurationResultsStr + Environment.NewLine;
                        }
                    }

                    MessageLogger.WriteMessageLineToLog("UG_BASE_DIR is " + _UGInstallLocation);

                    // Only Windows updates the custom directories file, and on UNIX registration
                    // follows directly. A failure here is logged and reported with the
                    // invalid-version text, and configuration stops before any DLL registration.
                    if (_bIsUNIX == false)
                    {
                        if (nxConfig.updateCustomDirsFile(_bIsUNIX, _bIsAdminInstall, _bIsAdmin, ref _configurationResultsStr) == false)
                        {
                            MessageLogger.WriteMessageLineToLog("");
                            MessageLogger.WriteMessageLineToLog("NX\t\t\tNot Configured   -----   Invalid NX Version detected");
                            Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("INVALID_NX_VER"));
                            _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("INVALID_NX_VER") + Environment.NewLine;
                            return;
                        }
                    }

                    bool bFailedToDeleteFiles = false;
                    // bFailedToDeleteFiles is only looked at in the unconfigure path; during
                    // configure any registration failure is treated as a registration error.
                    if (nxConfig.registerDll_NX(_bUnconfigure, _bConfigForOnlyAdminUser, _bConfigureUGSpatial, ref bFailedToDeleteFiles) == false)
                    {
                        // A registration failure is the only configure outcome written to the
                        // console, the summary and _errorsString together.
                        Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_FAIL") + " -- " + nxConfig.getLocalizedString("REG_ERR"));
                        _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_FAIL") + " -- " + nxConfig.getLocalizedString("REG_ERR") + Environment.NewLine;
                        _errorsString = _errorsString + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_FAIL") + " -- " + nxConfig.getLocalizedString("REG_ERR") + Environment.NewLine;
                        return;
                    }

                    MessageLogger.WriteMessageLineToLog("");
                    // Success is logged only after registration has returned true. Every earlier
                    // check has already passed at this point.
                    MessageLogger.WriteMessageLineToLog("NX\t\t\tConfigure Success");
                    Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_SUCCESS"));
                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;
                    // Success marks the workbench plug-in as configured and clears NxReader, so
                    // this path never leaves both NX states set.
                    packageConfigState.NXConfiguredWB = true;
                    packageConfigState.NxReader = false;

                }
                else
                {
                    // Reached only when _UGInstallLocation is an empty string, since the null case
                    // returned above.
                    MessageLogger.WriteMessageLineToLog("");
                    NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                    MessageLogger.WriteMessageLineToLog("NX  Workbench PlugIn " + nxConfig.getLocalizedString("NOT_CONFIG"));
                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                }
            }




            /* Unconfigure*******************************************/
            else
            {
                // Unconfigure path. The schema check still comes first, and after it UNIX and
                // Windows take different routes. UNIX deletes the NX append XML file directly.
                // Windows goes through the NX custom directories file, registerDll_NX and then
                // unconfigureWB.
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("<<NX Workbench PlugIn Unconfigure>>");

                // 
                // Verify the schema file is installed!
                // 
                if (validateNxSchemaPath() == false)
                {
                    NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters

                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("NO_INSTALL") + Environment.NewLine;
                    Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + nxConfig.getLocalizedString("NO_INSTALL"));
                    return;
                }

                // On UNIX, unlike the configure path, no install location or NX version is
                // consulted before the append file is removed.
                if (_bIsUNIX == true)
                {
                    NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                    

                    string sInstallDirectory = "";
                    // Admin installs that are not network installs use the shared registry tree
                    // under the AWP root, and every other case uses the per-user folder. For
                    // example, with '/' as separator, AWP root R and system dir S, the file
                    // becomes R/commonfiles/registry/S/append/NX.Software.XML.
                    if ((_bIsAdmin == true) && (_bIsAdminInstall == true) && (_bIsNetworkInstall == false))
                    {
                        sInstallDirectory = ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + "commonfiles" + Path.DirectorySeparatorChar + "registry" + Path.DirectorySeparatorChar + ReleaseValues.GetSystemDir() + Path.DirectorySeparatorChar + "append" + Path.DirectorySeparatorChar;
                    }
                    else
                    {
                        // The per-user folder value is joined to "append" as it is, with no
                        // separator inserted between them.
                        sInstallDirectory = Melmedex.Utilities.Registry.Registry.UserFileFolder + "append" + Path.DirectorySeparatorChar;
                    }


                    string sAppendFile = sInstallDirectory + "NX.Software.XML";


                    // delete the NX append file
                    if (File.Exists(sAppendFile))
                    {
                        // A failed delete is caught and reported as an unconfigure failure in the
                        // console, the summary and _errorsString. The exception text is not
                        // logged, and the package flags keep their previous values.
                        try
                        {
                            MessageLogger.WriteMessageLineToLog("Deleting " + sAppendFile);

                            File.Delete(sAppendFile);
                            Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_SUCCESS"));
                            _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                            packageConfigState.NXConfiguredWB = false;
                            packageConfigState.NxReader = false;

                        }
                        catch
                        {
                            Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_FAIL"));
                            _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                            _errorsString = _errorsString + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                        }
                    }
                    else
                    {
                        // A missing append file counts as an unconfigure failure rather than as
                        // already unconfigured. It is added to _errorsString and logged with the
                        // full path.
                        Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_FAIL"));
                        _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                        _errorsString = _errorsString + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                        MessageLogger.WriteMessageLineToLog("Unable to delete >" + sAppendFile + "<, does not exist ");

                        return; // after error, go to next piece of configuration.
                    }

                }
                else
                {
                    // The custom directories file name is taken from _UGCustomDirFileEnvVar. If
                    // that is null or empty, it comes from the process-level
                    // UGII_CUSTOM_DIRECTORY_FILE variable. If neither names an existing file, NX
                    // is reported as not configured and no error is recorded.
                    String CustomFile = _UGCustomDirFileEnvVar;
                    if (String.IsNullOrEmpty(CustomFile))
                        CustomFile = Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", EnvironmentVariableTarget.Process);
                    if (!String.IsNullOrEmpty(CustomFile))
                    {
                        FileInfo fi = new FileInfo(CustomFile);
                        if (fi.Exists == true)
                        {

                            NXConfig nxlocalConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                            // Get the Major NX version.
                            nxlocalConfig.detectUGVersion(_UGInstallLocation, _bIsUNIX, _bDebug);
                            // Unconfiguring continues whatever detectUGVersion returns. This log
                            // line uses getUGInspectVersion, whereas the configure path logs
                            // getUGDetectedVersion.
                            MessageLogger.WriteMessageLineToLog("NX version detected " + nxlocalConfig.getUGInspectVersion());

                            // Unregistration through registerDll_NX runs before unconfigureWB. Any
                            // failure there returns before unconfigureWB is attempted.
                            bool bFailedToDeleteFiles = false;
                            if (nxlocalConfig.registerDll_NX(_bUnconfigure, _bConfigForOnlyAdminUser, _bConfigureUGSpatial, ref bFailedToDeleteFiles) == false)
                            {
                                // If the registration call fails because the registry files could
                                // not be deleted, the plug-in is treated as never having been
                                // configured and no error is recorded; any other failure counts
                                // as an error.
                                if (bFailedToDeleteFiles == false)
                                {
                                    Console.WriteLine("NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_FAIL") + " -- " + nxlocalConfig.getLocalizedString("REG_ERR"));
                                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_FAIL") + " -- " + nxlocalConfig.getLocalizedString("REG_ERR") + Environment.NewLine;
                                    _errorsString = _errorsString + "NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_FAIL") + " -- " + nxlocalConfig.getLocalizedString("REG_ERR") + Environment.NewLine;
                                    return;
                                }
                                else
                                {
                                    Console.WriteLine("NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("NOT_CONFIG"));
                                    _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                                    return;
                                }

                            }

                            // The result of unconfigureWB, which receives only the debug flag,
                            // decides the final outcome. Success clears both NX package flags.
                            // Failure is added to _errorsString and leaves the flags as they were.
                            if (nxlocalConfig.unconfigureWB(_bDebug) == true)
                            {
                                Console.WriteLine("NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_SUCCESS"));
                                _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                                MessageLogger.WriteMessageLineToLog("NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_SUCCESS"));
                                packageConfigState.NXConfiguredWB = false;
                                packageConfigState.NxReader = false;

                            }
                            else
                            {
                                Console.WriteLine("NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_FAIL"));
                                _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                                _errorsString = _errorsString + "NX  Workbench PlugIn" + nxlocalConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                            }


                        }
                        else
                        {
                            // A custom directories file is named but does not exist on disk. This
                            // is reported as not configured, without an error entry.
                            NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                            Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG"));
                            _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + Environment.NewLine;

                        }
                    }
                    else
                    {
                        // Neither the field nor the environment variable supplies a file name, so
                        // NX is reported as not configured and no error is recorded.
                        NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                        Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG"));
                        _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("NOT_CONFIG") + Environment.NewLine;

                    }

                }

            }
        }


        /// <summary>
        /// Entry point for NX. Outside the GUI, a null or empty install location turns on
        /// _bConfigureUGSpatial, and because it is a field this choice stays set for later calls on
        /// the same instance. When started from the GUI, the flag keeps whatever value it already
        /// had. On UNIX the plug-in routine always runs whatever the flag says. On Windows the flag
        /// chooses configureNxForSpatial over configureNxForPlugIn.
        /// </summary>
        private void configureWBUnigraphicsProducts(bool bIsAdminInstall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            /***** BEGIN Execute the UNIGRAPHICS Configuratution routines ***/
            try
            {
                //************************************************************************
                // When the configuration is not initiated from the GUI and NX is not
                // installed, configure the Spatial Reader instead of the WB PlugIn.
                //************************************************************************
                
                if (_bConfigIniatiedFromGUI == false)
                {
                    
                    if (_UGInstallLocation == null || _UGInstallLocation == "")
                    {
                        _bConfigureUGSpatial = true;
                    }

                }

                // The UNIX test comes before the spatial flag is read, so a UNIX run with no NX
                // location still goes to the plug-in routine, which then reports NX as not
                // installed.
                if (_bIsUNIX == true)
                    configureNxForPlugIn(bIsAdminInstall, bIsNetworkInstall, ref packageConfigState);
                else
                {
                    if (_bConfigureUGSpatial == true)
                        configureNxForSpatial(bIsAdminInstall, bIsNetworkInstall, ref packageConfigState);
                    else
                        configureNxForPlugIn(bIsAdminInstall, bIsNetworkInstall, ref packageConfigState);
                }
            }
            catch (Exception e)
            {
                // Any exception from either routine, including during unconfigure, is logged with
                // its full text and summarized as a configure failure in the console and the
                // summary, but not in _errorsString. Any changes made to packageConfigState before
                // the throw are kept.
                NXConfig nxConfig = new NXConfig(_bIsUNIX, _bIsAdmin, _bIsAdminInstall, _UGCustomDirFileEnvVar, _bConfigForOnlyAdminUser, _bIsNetworkInstall, ref packageConfigState);  // To handle localized characters
                MessageLogger.WriteMessageLineToLog("NX  Workbench PlugIn\t\t\tSkipped due to exception " + e.ToString());
                Console.WriteLine("NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_FAIL"));
                _configurationResultsStr = _configurationResultsStr + "NX  Workbench PlugIn" + nxConfig.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;

            }

            /***** END  Execute the UNIGRAPHICS Configuratution routines ***/
        }
        /// <summary>
        /// Registers the Creo Parametric spatial reader, or unregisters it when _bUnconfigure is
        /// set, through a single registerDLL_PE call. The returned string is then classified by
        /// searching it for localized status texts taken from the same ProEConfig instance.
        /// </summary>
        private void configureWBCreoSpatial(bool bIsAdminInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register Creo Parametric Spatial Reader>>");

            ProEConfig peConfig = new ProEConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _PEStartCmd, _PEInstallLocation, _bConfigForOnlyAdminUser, _bConfigureProeSpatial, ref packageConfigState);  // To handle localized characters
            string result = peConfig.registerDLL_PE(_bUnconfigure);

            // The order of these tests matters. UNCONFIG_FAIL is tested first, then CONFIG_FAIL,
            // then NOT_CONFIG, so a result containing more than one of these texts is reported
            // under the first match. Unlike the NX routines, a NOT_CONFIG result here is also
            // added to _errorsString.
            if (result.Contains(peConfig.getLocalizedString("UNCONFIG_FAIL")))
            {
                MessageLogger.WriteMessageLineToLog("");
                MessageLogger.WriteMessageLineToLog("CP  Workbench Reader  " + peConfig.getLocalizedString("UNCONFIG_FAIL"));
                _errorsString += "CP  Workbench Reader" + peConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                Console.WriteLine("CP  Workbench Reader" + peConfig.getLocalizedString("UNCONFIG_FAIL"));
                _configurationResultsStr = _configurationResultsStr + "CP  WorkBench Reader" + peConfig.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
            }
            else if (result.Contains(peConfig.getLocalizedString("CONFIG_FAIL")))
            {
                MessageLogger.WriteMessageLineToLog("");
                MessageLogger.WriteMessageLineToLog("CP  Workbench Reader  " + peConfig.getLocalizedString("CONFIG_FAIL"));
                _errorsString += "CP  Workbench Reader" + peConfig.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                Console.WriteLine("CP  Workbench Reader" + peConfig.getLocalizedString("CONFIG_FAIL"));
                _configurationResultsStr = _configurationResultsStr + "CP  Workbench Reader" + peConfig.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
            }
            else if (result.Contains(peConfig.getLocalizedString("NOT_CONFIG")))
            {
                MessageLogger.WriteMessageLineToLog("");
                MessageLogger.WriteMessageLineToLog("CP  Workbench Reader " + peConfig.getLocalizedString("NOT_CONFIG"));
                _errorsString += "CP  Workbench Reader" + peConfig.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                Console.WriteLine("CP  Workbench Reader" + peConfig.getLocalizedString("NOT_CONFIG"));
                _configurationResultsStr = _configurationResultsStr + "CP   Workbench Reader" + peConfig.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
            }
            else
            {
                // Any result that matches none of the three texts counts as success, and
                // _bUnconfigure only selects the wording. Both branches set CreoParametricReader
                // to true, and only CreoParametricConfigured differs: false after unconfigure,
                // true after configure.
                if (_bUnconfigure == true)
                {
                    MessageLogger.WriteMessageLineToLog("");
                    MessageLogger.WriteMessageLineToLog("CP  Workbench Reader  " + peConfig.getLocalizedString("UNCONFIG_SUCCESS"));
                    Console.WriteLine("CP  Workbench Reader" + peConfig.getLocalizedString("UNCONFIG_SUCCESS"));
                    _configurationResultsStr = _configurationResultsStr + "CP  Workbench Reader" + peConfig.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                    packageConfigState.CreoParametricConfigured = false;
                    packageConfigState.CreoParametricReader = true;
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("");
                    MessageLogger.WriteMessageLineToLog("CP  Workbench Reader  " + peConfig.getLocalizedString("CONFIG_SUCCESS"));
                    Console.WriteLine("CP  Workbench Reader" + peConfig.getLocalizedString("CONFIG_SUCCESS"));
                    _configurationResultsStr = _configurationResultsStr + "CP  Workbench Reader" + peConfig.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;
                    packageConfigState.CreoParametricConfigured = true;
                    packageConfigState.CreoParametricReader = true;
                }
            }

        } /* Routine to Configure for ProE*/


    }
}
#endregion
