/*
 * Configures or unconfigures the Workbench plug-in for an installed CAD application, and sets file
 * permissions on Unix through chmod and chown. configureWBCreoProducts first chooses between the
 * plug-in and the spatial option by probing for a CAD version through ProEConfig. For the plug-in
 * it writes the dat file, then the config file, then registers the DLL on Windows. When
 * unconfiguring, it finds the existing dat file, removes the configuration and clears the version
 * and start-command environment variables. Every outcome is appended to the shared
 * _configurationResultsStr and, for non-silent runs, to _errorsString. Success or removal is
 * recorded in the caller's packageConfigState.
 */
using System;
using System.IO;
using System.Diagnostics;

using Melmedex.Utilities;

using Microsoft.Win32;


namespace CADConfigurationUtility
{
    public partial class CadEnvironment
    {
        /// <summary>
        /// Runs the whole configure or unconfigure flow for the plug-in. The ref packageConfigState
        /// is handed to every ProEConfig built here, and its configured and reader flags are set
        /// only after a full success or a successful unconfigure. Two paths return early and skip
        /// the closing log separator: the hand-off to configureWBCreoSpatial, and the debug-only
        /// version gate that rejects versions below 2.0.
        /// </summary>
        private void configureWBCreoProducts(bool bIsAdminInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            // This first block only logs the incoming install location and start command. Any
            // exception it raises is logged and swallowed, so the configuration below still runs.
            try
            {
                // The values are logged only on the plug-in path; when the spatial option is set,
                // this block writes nothing.
                if(!_bConfigureProeSpatial)
                {
                    MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                    MessageLogger.WriteMessageLineToLog("_PEInstallLocation "+_PEInstallLocation);
                    MessageLogger.WriteMessageLineToLog("_PEStartCmd "+_PEStartCmd);

                    // The backing field is compared with the PEInstallLocation property, and the
                    // property is logged only when the two differ.
                    if(_PEInstallLocation!=PEInstallLocation)
                    {
                        MessageLogger.WriteMessageLineToLog("PEInstallLocation "+PEInstallLocation);
                    }
                }
            }
            catch(System.Exception exc)
            {
                MessageLogger.WriteMessageLineToLog(exc.ToString());

            }
            try
            {
                // On Unix the whole body is skipped, so only the closing separator is written.
                if(!_bIsUNIX)
                {
                    // When both the plug-in and the spatial option are requested, one probe picks
                    // exactly one of them: a detected CAD install keeps the plug-in and drops
                    // spatial; otherwise the plug-in flag is cleared and spatial goes ahead.
                    if(_bConfigureWbPePlugIn && _bConfigureProeSpatial)
                    {
                        using(StreamWriter sw = new StreamWriter(_logWriterPath, true))
                        {
                            // This ProEConfig exists only to run the version probe and is
                            // discarded once the two flags are settled.
                            ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                             this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);

                            if(proE.detectPEVersion(true)) //if Creo Parametric is available, configure the Workbench plug-in instead of proe spatial
                                this._bConfigureProeSpatial = false;
                            else
                                this._bConfigureWbPePlugIn = false;
                        }
                    }

                    // Spatial configuration is delegated completely and the method returns at
                    // once, so none of the plug-in steps below run in that case.
                    if(this._bConfigureProeSpatial)
                    {
                        configureWBCreoSpatial(bIsAdminInstall, ref packageConfigState);
                        return;
                    }
                    else
                    {
                        // A trailing backslash is removed so that later joins such as
                        // _PEInstallLocation + "\\x86e_win64" give one separator. It also keeps
                        // the exact string comparison in getCommonFilesLocation from failing on a
                        // trailing backslash; for example, C:\CAD\ becomes C:\CAD.
                        if(!string.IsNullOrEmpty(_PEInstallLocation) && _PEInstallLocation[_PEInstallLocation.Length-1]=='\\')
                        {
                            _PEInstallLocation = _PEInstallLocation.Substring(0,_PEInstallLocation.Length-1);
                        }

                        MessageLogger.WriteMessageLineToLog("<<Creo Parametric Workbench Associative Plug-In Configuration>>");
                        MessageLogger.WriteMessageLineToLog("");
                    }

                    // This is the configure path; the matching else far below handles
                    // unconfiguring.
                    if(!this._bUnconfigure)
                    {
                        // With both an explicit start command and an install location, the version
                        // is checked and then the dat file, config file and DLL registration are
                        // applied in that order. Each step runs only if the previous one
                        // succeeded. If either value is null, the else branch detects them
                        // instead.
                        if(_PEStartCmd != null && _PEInstallLocation != null && !this._bConfigureProeSpatial)
                        {
                            ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                             this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);

                            // A false result means no recognized version was found. The plug-in is
                            // reported as not configured with an invalid-version reason, no file
                            // is written, and _errorsString is left as it is.
                            if(!proE.detectPEVersion(false))
                            {

                                System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + " -- " + proE.getLocalizedString("INVALID_PE_VER"));
                                _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + " -- " +
                                    proE.getLocalizedString("INVALID_PE_VER") + Environment.NewLine;
                            }
                            else
                            {
                                // The minimum-version gate and the platform-folder checks run only
                                // in debug mode. Without _bDebug the code goes straight to
                                // updating the dat file.
                                if(_bDebug)
                                {
                                    // A version below 2.0 is a hard failure. The results string
                                    // and, for non-silent runs, _errorsString record a
                                    // configuration failure, and the method returns before
                                    // touching any file.
                                    if(proE.getPEVersion() < 2.0)
                                    {
                                        MessageLogger.WriteMessageLineToLog("Wildfire is " + proE.getPEVersion() + " -- Unsupported version.  Creo Parametric 2.0 or higher is required");
                                        System.Console.WriteLine(proE.getLocalizedString("UNSUPPORTED_VERSION_WARN"));
                                        System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL"));
                                        _configurationResultsStr = _configurationResultsStr + proE.getLocalizedString("UNSUPPORTED_VERSION_WARN") + "  Wildfire " +
                       proE.getPEVersion().ToString() + " " + Environment.NewLine;
                                        _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        if(!this._bSilentInstall)
                                            _errorsString = _errorsString + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        return;
                                    }
                                    MessageLogger.WriteMessageLineToLog("     " + ReleaseValues.GetProeStartCmdVariableName() + " is " + _PEStartCmd);
                                    MessageLogger.WriteMessageLineToLog("     PROELOADPOINT is  " + _PEInstallLocation);

                                    // Each branch looks for an x86e_win64 folder in a
                                    // version-specific place and only logs a platform-conflict
                                    // warning when it is missing. Configuration continues either
                                    // way.
                                    if(!_bIsUNIX)
                                    {
                                        // Versions below 2.0 have already returned, so this branch
                                        // handles exactly 2.0. The folder is looked for under the
                                        // common-files location that getCommonFilesLocation reads
                                        // from the registry.
                                        if(proE.getPEVersion() <= 2.0)
                                        {
                                            string path = getCommonFilesLocation(proE.getPEVersion()) + "\\x86e_win64";
                                            if(!Directory.Exists(path))
                                            {
                                                string msg = proE.getLocalizedString("WARNING");
                                                msg = msg + "  Creo Parametric " + proE.getLocalizedString("PLATFORM_CONFLICT");
                                                MessageLogger.WriteMessageLineToLog("");
                                                MessageLogger.WriteMessageLineToLog(msg);
                                                MessageLogger.WriteMessageLineToLog("");
                                            }
                                        }
                                        else if(proE.getPEVersion() >= 5.0)
                                        {
                                            // same folder for PE32 and PE64
                                            string path = _PEInstallLocation + "\\x86e_win64";
                                            // From version 5.0 on, the folder is expected directly
                                            // under the install location.
                                            if(!Directory.Exists(path))
                                            {
                                                string msg = proE.getLocalizedString("WARNING");
                                                msg = msg + "  Creo Parametric " + proE.getLocalizedString("PLATFORM_CONFLICT");
                                                MessageLogger.WriteMessageLineToLog("");
                                                MessageLogger.WriteMessageLineToLog(msg);
                                                MessageLogger.WriteMessageLineToLog("");

                                            }
                                        }
                                        else
                                        {
                                            // Versions strictly between 2.0 and 5.0 accept either
                                            // of two places: ProEConfig's common-files location
                                            // for true joined with _CreoShipCode, or its location
                                            // for false. The warning appears only when both
                                            // folders are absent.
                                            string path = proE.getCommonFilesLocation(true) + "\\" + proE._CreoShipCode + "\\x86e_win64";
                                            string path2 = proE.getCommonFilesLocation(false) + "\\x86e_win64";
                                            if(!Directory.Exists(path) && !Directory.Exists(path2))
                                            {
                                                string msg = proE.getLocalizedString("WARNING");
                                                msg = msg + "  Creo Parametric " + proE.getLocalizedString("PLATFORM_CONFLICT");
                                                MessageLogger.WriteMessageLineToLog("");
                                                MessageLogger.WriteMessageLineToLog(msg);
                                                MessageLogger.WriteMessageLineToLog("");

                                            }
                                        }
                                    }
                                }
                                // On failure the log names WBPlugInPE<release>.dat for network
                                // installs and the plain WBPlugInPE.dat otherwise.
                                // _configurationResultsStr always gets the failure; the console
                                // line and the _errorsString entry are added only for non-silent
                                // installs.
                                if(!proE.updateDatFileWB(this._bDebug, bIsAdminInstall))
                                {
                                    MessageLogger.WriteMessageLineToLog("");
                                    if(this._bIsNetworkInstall)
                                        MessageLogger.WriteMessageLineToLog("CP  Workbench PlugIn" + "\t\t\t" + "Failed -- unable to update WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat");
                                    else
                                        MessageLogger.WriteMessageLineToLog("CP  Workbench PlugIn" + "\t\t\t" + "Failed -- unable to update WBPlugInPE.dat");

                                    _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                    if(!this._bSilentInstall)
                                    {
                                        System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL"));
                                        _errorsString = _errorsString + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                    }
                                }
                                else // CP  Associative and Workbench Plug-In dat file updation succeeded.. Since WBPlugInPE.dat file is valid, now try to update config file.
                                {

                                    // A config.pro failure leaves the dat file already updated. It
                                    // is reported the same way as a dat failure, and the DLL is
                                    // not registered.
                                    if(!proE.updateConfigFileWB())
                                    {
                                        MessageLogger.WriteMessageLineToLog("");
                                        MessageLogger.WriteMessageLineToLog(" CP  Workbench PlugIn" + "\t\t\t" + "Failed -- unable to update config.pro");
                                        _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        if(!this._bSilentInstall)
                                        {
                                            System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL"));
                                            _errorsString = _errorsString + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        }
                                    }
                                    else  // dat file and config file are configured successfully..proceed with  wbproeplugindll configuration
                                    {

                                        //Check if it is UNIX or NT.
                                        if(!_bIsUNIX)
                                        {
                                            proE.registerDLL_PE(this._bUnconfigure);
                                        }
                                        MessageLogger.WriteMessageLineToLog("");
                                        MessageLogger.WriteMessageLineToLog(" CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_SUCCESS"));
                                        System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_SUCCESS"));
                                        _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;

                                        // AddIn Install State Updation
                                        packageConfigState.CreoParametricConfigured = true;
                                        // The configured flag is set and the reader flag is
                                        // cleared in the same step, so this path never leaves both
                                        // set.
                                        packageConfigState.CreoParametricReader = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Fallback for when the start command or the install location is
                            // missing: both are detected automatically.
                            // bUsingCreoParametricStartCmd carries what detectProeInstallPoint
                            // learned into detectProeStartCommand. proE is built from the values
                            // the fields held before detection.
                            bool bUsingCreoParametricStartCmd = false;
                            ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                         this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);
                            MessageLogger.WriteMessageLineToLog("No Creo Parametric install specified, attempting to detect");

                            // Detection failures are logged but are not fatal. A null result sets
                            // _PEInstallLocation to null, while a thrown exception leaves its
                            // previous value in place.
                            try
                            {
                                _PEInstallLocation = this.detectProeInstallPoint(this._PEStartCmd, proE, ref bUsingCreoParametricStartCmd);
                                if(_PEInstallLocation == null)
                                {
                                    MessageLogger.WriteMessageLineToLog("detectProeInstallPoint failed to locate any Creo Parametric installations");
                                }
                                else
                                {
                                    MessageLogger.WriteMessageLineToLog("Found " + _PEInstallLocation);
                                }
                            }
                            catch(System.Exception exc)
                            {
                                exc.ToString();
                                MessageLogger.WriteMessageLineToLog("detectProeInstallPoint failed to locate any Creo Parametric installations.");
                            }

                            MessageLogger.WriteMessageLineToLog("No Creo Parametric start command specified, attempting to detect");
                            // The start command is detected from whatever install location the
                            // previous step left, which may be null.
                            try
                            {
                                _PEStartCmd = this.detectProeStartCommand(_PEInstallLocation, proE, bUsingCreoParametricStartCmd);
                                if(_PEStartCmd == null)
                                {
                                    MessageLogger.WriteMessageLineToLog("detectProeStartCommand failed to locate Creo Parametric start command");
                                }
                                else
                                {
                                    MessageLogger.WriteMessageLineToLog("Found " + _PEStartCmd);
                                }
                            }
                            catch(System.Exception exc)
                            {
                                exc.ToString();
                                MessageLogger.WriteMessageLineToLog("");
                                MessageLogger.WriteMessageLineToLog("detectProeStartCommand failed to locate Creo Parametric start command");
                            }

                            //Address CR#312010 - Detect Creo Parametric in standard location if user isn't detected
                            String generalLocation = null;
                            // A second detection with a null start command produces the general
                            // location and start command. Only these two values decide whether
                            // configuration goes on, and they overwrite the fields from the first
                            // pass when both are found.
                            String generalStartCmd = null;
                            try
                            {
                                generalLocation = detectProeInstallPoint(null, proE, ref bUsingCreoParametricStartCmd);
                                // The start command is detected only if the install-point
                                // detection did not throw. The inner catch keeps a start-command
                                // failure from losing the location already found.
                                try
                                {
                                    generalStartCmd = detectProeStartCommand(generalLocation, proE, bUsingCreoParametricStartCmd);

                                }
                                catch(Exception e)
                                {
                                    MessageLogger.WriteMessageLineToLog(e.ToString());

                                }
                            }
                            catch(Exception e)
                            {
                                MessageLogger.WriteMessageLineToLog(e.ToString());
                            }

                            // Both general values are required. If either is null the plug-in is
                            // reported as skipped, nothing is written, and the outcome counts as
                            // not configured rather than failed, so _errorsString is not touched.
                            if(generalLocation == null || generalStartCmd == null)
                            {
                                MessageLogger.WriteMessageLineToLog("");
                                MessageLogger.WriteMessageLineToLog("CP  Workbench PlugIn" + "\t\t\t" + "Skipped -- no arguments for update");
                                System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG"));
                                _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                            }
                            else
                            {
                                // Both fields are replaced by the general values, discarding what
                                // the first detection pass found.
                                _PEInstallLocation = generalLocation;
                                _PEStartCmd = generalStartCmd;
                                if(!proE.detectPEVersion(false))
                                {
                                    System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + " -- " + proE.getLocalizedString("INVALID_PE_VER"));
                                    _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + " -- " +
                                        proE.getLocalizedString("INVALID_PE_VER") + Environment.NewLine;
                                }
                                else
                                {
                                    // On this path the debug block only logs and checks for
                                    // x86e_win64 directly under the install location. It has no
                                    // minimum-version gate.
                                    if(_bDebug)
                                    {
                                        MessageLogger.WriteMessageLineToLog("CP  Version is " + proE.getPEVersion());
                                        MessageLogger.WriteMessageLineToLog("     " + ReleaseValues.GetProeStartCmdVariableName() + " is " + _PEStartCmd);
                                        MessageLogger.WriteMessageLineToLog("     PROELOADPOINT is  " + _PEInstallLocation);
                                        if(!_bIsUNIX)
                                        {
                                            if(!Directory.Exists(_PEInstallLocation + "\\x86e_win64"))
                                            {
                                                string msg = proE.getLocalizedString("WARNING");
                                                msg += "  Creo Parametric installation does not match required 64-bit version, Plug-In may not load";
                                                MessageLogger.WriteMessageLineToLog("");
                                                MessageLogger.WriteMessageLineToLog(msg);
                                                MessageLogger.WriteMessageLineToLog("");

                                            }
                                        }
                                    }
                                    // The same dat-file, config-file, DLL order as the
                                    // explicit-arguments path, with each step gated on the one
                                    // before it.
                                    if(!proE.updateDatFileWB(_bDebug, bIsAdminInstall))
                                    {
                                        MessageLogger.WriteMessageLineToLog("");
                                        if(this._bIsNetworkInstall)
                                            MessageLogger.WriteMessageLineToLog("CP  Workbench PlugIn" + "\t\t\t" + "Failed -- unable to update WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat");
                                        else
                                            MessageLogger.WriteMessageLineToLog("CP  Workbench PlugIn" + "\t\t\t" + "Failed -- unable to update WBPlugInPE.dat");
                                        System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL"));

                                        _configurationResultsStr = _configurationResultsStr + "CP   Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        if(!this._bSilentInstall)
                                        {
                                            System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL"));
                                            _errorsString = _errorsString + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        }

                                    }
                                    else if(!proE.updateConfigFileWB())  // CP and Workbench Plug-In dat file updation succeeded..Since WBPlugInPE.dat file is valid, now try to update config file
                                    {

                                        // Reached only when the dat file was updated but
                                        // config.pro could not be.
                                        MessageLogger.WriteMessageLineToLog("");
                                        MessageLogger.WriteMessageLineToLog(" CP  Workbench PlugIn" + "\t\t\t" + "Failed -- unable to update config.pro");
                                        _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        if(!this._bSilentInstall)
                                        {
                                            System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL"));
                                            _errorsString = _errorsString + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                        }
                                    }
                                    else  // dat file and config file are configured successfully..proceed with  wbproeplugindll configuration
                                    {
                                        //Check if it is UNIX or NT.
                                        if(!_bIsUNIX)
                                        {
                                            proE.registerDLL_PE(this._bUnconfigure);
                                        }
                                        // Else for UNIX, No need to update wbproeplugin.dll
                                        MessageLogger.WriteMessageLineToLog("");
                                        MessageLogger.WriteMessageLineToLog(" CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_SUCCESS"));
                                        System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_SUCCESS"));

                                        this._configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;

                                        // AddIn Install State Updation
                                        packageConfigState.CreoParametricConfigured = true;
                                        packageConfigState.CreoParametricReader = false;
                                    }
                                }// end of else for proE.detectPEVersion
                            }
                        }
                    }
                    else
                    {
                        // unconfigure...
                        // for Admin install,clean the local /HOME entries also, if any exists...
                        string wfVersion = Environment.GetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName());
                        // Unconfiguring is driven by the version environment variable. Without it
                        // no dat-file path can be built, so the plug-in is reported as not
                        // configured and the environment variables are still cleared below.
                        if(wfVersion != null)
                        {
                            // The dat-file path depends on platform and install type. A local
                            // Windows install uses the CADIntegration tree under the GetAWPRoot
                            // folder. A network install uses either the common-files text folder
                            // or the user's home. Unix uses the same tree as local Windows, with
                            // forward slashes.
                            String awpInstallRoot = ReleaseValues.GetAWPRoot();
                            String wbPath;
                            if(!_bIsUNIX)
                            {
                                if(!_bIsNetworkInstall)
                                    wbPath = awpInstallRoot + "\\aisol\\CADIntegration\\" + wfVersion + "\\ProEPages\\config\\WBPlugInPE.dat";
                                else
                                {
                                    // The shared common-files text folder is used only when an
                                    // admin runs an admin install for all users, and only if that
                                    // folder is writable; otherwise the per-user home path is
                                    // used. A failed version check is only reported here, and the
                                    // path is still derived from getPEVersion.
                                    if(_bIsAdminInstall && this._bIsAdmin && !_bConfigForOnlyAdminUser)
                                    {
                                        ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                                    this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);
                                        if(!proE.detectPEVersion(false))
                                        {
                                            System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + " -- " + proE.getLocalizedString("INVALID_PE_VER"));
                                            _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + " -- " +
                                                proE.getLocalizedString("INVALID_PE_VER") + Environment.NewLine;
                                        }

                                        // getCommonFilesLocation matches registry entries against
                                        // _PEInstallLocation, so this text folder belongs to the
                                        // install currently recorded in that field.
                                        string folderName = getCommonFilesLocation(proE.getPEVersion()) + "\\text";
                                        if(proE.PathIsWriteable(folderName))
                                        {
                                            wbPath = folderName + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                        }
                                        else
                                        {
                                            // HOME is preferred. Without it the path falls back to
                                            // HOMEDRIVE plus HOMEPATH; for example, C: and
                                            // \Users\name give
                                            // C:\Users\name\WBPlugInPE<release>.dat.
                                            String userHomePath = Environment.GetEnvironmentVariable("HOME");
                                            if(userHomePath != null)
                                            {
                                                wbPath = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                            }
                                            else
                                            {
                                                wbPath = Environment.GetEnvironmentVariable("HOMEDRIVE") +
                                                Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Non-admin users, non-admin installs and admin-only
                                        // configurations on a network install always use the
                                        // per-user home path.
                                        String userHomePath = Environment.GetEnvironmentVariable("HOME");
                                        if(userHomePath != null)
                                        {
                                            wbPath = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                        }
                                        else
                                        {
                                            wbPath = Environment.GetEnvironmentVariable("HOMEDRIVE") +
                                            Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                        }
                                    }
                                }
                            }
                            else
                                wbPath = awpInstallRoot + "/aisol/CADIntegration/" + wfVersion + "/ProEPages/config/WBPlugInPE.dat";
                            // FileInfo.Exists is false both for a missing path and for a path that
                            // names a directory, and either case is treated as not configured.
                            FileInfo wbDatFile = new FileInfo(wbPath);
                            if(wbDatFile.Exists)
                            {
                                // unconfigure CP Associative and Workbench Plug-In only if the CP Associative and Workbench Plug-In has been configured before
                                ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                                 this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);

                                // unconfigureWB is given _bIsAdminInstall. On success both package
                                // flags are cleared; on failure they are left as they were and the
                                // failure is recorded.
                                if(proE.unconfigureWB(_bIsAdminInstall))
                                {
                                    MessageLogger.WriteMessageLineToLog("");
                                    System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("UNCONFIG_SUCCESS"));
                                    _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;

                                    // AddIn Install State Updation
                                    packageConfigState.CreoParametricConfigured = false;
                                    packageConfigState.CreoParametricReader = false;
                                }
                                else
                                {
                                    MessageLogger.WriteMessageLineToLog("");
                                    _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                                    if(!this._bSilentInstall)
                                    {
                                        System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("UNCONFIG_FAIL"));
                                        _errorsString = _errorsString + "CP  Workbench PlugIn" + proE.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                                    }
                                }

                            }
                            else
                            {
                                // A missing dat file is reported as not configured rather than
                                // failed, so _errorsString is not touched.
                                MessageLogger.WriteMessageLineToLog("");
                                MessageLogger.WriteMessageLineToLog("Directory " + wbPath + " doesn't exist");
                                ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                                 this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);
                                System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG"));
                                _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                            }
                        }
                        else
                        {
                            MessageLogger.WriteMessageLineToLog("");
                            MessageLogger.WriteMessageLineToLog("wfVersion is null");
                            ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd,
                                                                 this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);
                            System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG"));
                            _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                        }

                        // The variables are cleared after every unconfigure attempt, whatever its
                        // outcome. Admins clear the machine-level values, unless they run an admin
                        // install limited to the admin user; everyone else clears the user-level
                        // values. The process-level copy is cleared in both cases, so the rest of
                        // this run sees the variables as unset.
                        if((this._bIsAdmin && !this._bIsAdminInstall) || (this._bIsAdmin && this._bIsAdminInstall && !this._bConfigForOnlyAdminUser))
                        {
                            Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null);
                            Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null, System.EnvironmentVariableTarget.Machine);
                            Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), null);
                            Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), null, System.EnvironmentVariableTarget.Machine);
                        }
                        else
                        {
                            // for very first time, nothing is there in USER level...set it to null
                            Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null);
                            Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null, System.EnvironmentVariableTarget.User);
                            Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), null);
                            Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), null, System.EnvironmentVariableTarget.User);
                        }
                    }

                }
            }
            catch(System.Exception exc)
            {

                // Any exception from the configure or unconfigure body is logged and reported as
                // not configured, never added to _errorsString. The ProEConfig below is built only
                // to get localized text, and an exception from it would leave this method.
                MessageLogger.WriteMessageLineToLog("");
                MessageLogger.WriteMessageLineToLog("CP  Workbench PlugIn" + "\t\t\t" + "Failed with exception " + exc.ToString());
                ProEConfig proE = new ProEConfig(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall, this._PEStartCmd, this._PEInstallLocation, this._bConfigForOnlyAdminUser, this._bConfigureProeSpatial, ref packageConfigState);
                System.Console.WriteLine("CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG"));
                _configurationResultsStr = _configurationResultsStr + "CP  Workbench PlugIn" + proE.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
            }
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");  // adding line after completing the configuration in log file.

        }
        /// <summary>
        /// Finds the CommonFilesLocation registry value for the installation whose InstallDir
        /// equals _PEInstallLocation. It searches under the Wow6432Node branch of HKLM, trying the
        /// second vendor key only when the first is missing. For each date-code subkey it reads
        /// only the highest-numbered instance subkey.
        /// </summary>
        public string getCommonFilesLocation(double cadVersion)
        {
            string strReturn = "";
            string strDir= "SOFTWARE\\Wow6432Node\\PTC\\Creo Parametric";
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(strDir, false);
            if (reg == null)
            {
                strDir = "SOFTWARE\\Wow6432Node\\PTC\\PTC Creo Parametric";
                reg = Registry.LocalMachine.OpenSubKey(strDir, false);
            }
            if (reg != null)
            {
                bool foundMatch = false;
                string[] dateCodeSubKeys = reg.GetSubKeyNames();
                foreach (string dateCode in dateCodeSubKeys)
                {
                    string dateCodeSubKey = strDir + "\\" + dateCode;
                    RegistryKey regDateCode = Registry.LocalMachine.OpenSubKey(dateCodeSubKey, false);
                    if (regDateCode != null)
                    {
                        // instNum starts at "000", so any numeric subkey above zero replaces it. A
                        // non-numeric name makes Convert.ToInt32 throw and is skipped. For
                        // example, subkeys 1, 3 and abc leave instNum at 3.
                        string instNum = "000";
                        string[] instancePEtcSubKeys = regDateCode.GetSubKeyNames();
                        foreach (string instancePEtcSubKey in instancePEtcSubKeys)
                        {
                            try
                            {
                                if (string.IsNullOrEmpty(instNum))
                                    instNum = instancePEtcSubKey;
                                else if (Convert.ToInt32(instNum) < Convert.ToInt32(instancePEtcSubKey))
                                    instNum = instancePEtcSubKey;
                            }
                            catch
                            {
                                continue;
                            }
                        }

                        // With no numeric subkey, instNum stays "000" and that subkey is opened.
                        // If it does not exist, regWFCurr is null and the date code is passed
                        // over.
                        string subKeyWithInstNum = dateCodeSubKey + "\\" + instNum;
                        RegistryKey regWFCurr = Registry.LocalMachine.OpenSubKey(subKeyWithInstNum, false);
                        if (regWFCurr != null)
                        {
                            string installDir = (string)regWFCurr.GetValue("InstallDir");
                            // The comparison is an exact, case-sensitive string match. A different
                            // InstallDir closes both keys and moves on to the next date code.
                            if (installDir != this._PEInstallLocation)
                            {
                                regWFCurr.Close();
                                regDateCode.Close();
                                continue;
                            }
                            else
                            {
                                foundMatch = true;
                                strReturn = (string)regWFCurr.GetValue("CommonFilesLocation");
                                MessageLogger.WriteMessageLineToLog("CommonFilesLocation: " + strReturn);
                            }
                            regWFCurr.Close();
                        }
                        regDateCode.Close();
                    }
                    // The outer loop stops at the first date code whose instance matches.
                    if (foundMatch)
                        break;
                }
                reg.Close();
                if (!foundMatch)
                {
                    MessageLogger.WriteMessageLineToLog("Install Directory for this date code doesn't match specified installation path.  Please confirm your install path is correct");
                    // Without a match, the path is built relative to the install location with the
                    // .. left unresolved; for example, C:\CAD gives C:\CAD\..\Common Files\.
                    strReturn = _PEInstallLocation + "\\..\\Common Files\\";
                }
             }
            else
                MessageLogger.WriteMessageLineToLog("");

            // The result is an empty string when neither vendor key exists. It is null if the
            // matching instance has no CommonFilesLocation value, because GetValue returns null
            // for a missing value.
            return strReturn;
        }

        /// <summary>
        /// Runs chmod 777 and then chown to the installer's user name on filePath, as two separate
        /// child processes. Each has a 30000 ms timeout, multiplied by 4 to 120000 ms for network
        /// installs. Exceptions from starting either process are caught and written to
        /// errorLogWriter. A chmod exception still lets chown run, while a chown exception ends the
        /// method.
        /// </summary>
        public void setFullPermissionsOnUnixFile(string filePath, StreamWriter errorLogWriter)
        {
            // Each tool is looked for in /usr/bin first, then /bin. If neither exists, the path
            // stays null and Process.Start throws, which lands in the catch below.
            string chmodPath = null;
            if(System.IO.File.Exists("/usr/bin/chmod"))
            {
                chmodPath = "/usr/bin/chmod";
            }
            else if(System.IO.File.Exists("/bin/chmod"))
            {
                chmodPath = "/bin/chmod";
            }
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = chmodPath;

                // UseShellExecute must be false for the redirection settings to be allowed, and
                // the process runs without a window.
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;

                // The path is wrapped in double quotes so that a path with spaces reaches chmod as
                // one argument, for example 777 "/opt/my dir/file".
                process.StartInfo.Arguments = "777 \"" + filePath + "\"";

                process.Start();
                int iTimeoutMilliseconds = 30000;
                if(this._bIsNetworkInstall)
                    iTimeoutMilliseconds = iTimeoutMilliseconds * 4;
                // WaitForExit returns false when the timeout elapses; that case is only written to
                // the log.
                if(!process.WaitForExit(iTimeoutMilliseconds))
                {
                    errorLogWriter.WriteLine("Unable to modify permissions, process timed out");
                }
            }
            catch(Exception e)
            {
                errorLogWriter.WriteLine("Unable to modify permissions, due to exception {0}", e.ToString());
            }
            errorLogWriter.WriteLine("Permissions successfully updated to 777");

            string chownPath = null;
            if(System.IO.File.Exists("/usr/bin/chown"))
            {
                chownPath = "/usr/bin/chown";
            }
            else if(System.IO.File.Exists("/bin/chown"))
            {
                chownPath = "/bin/chown";
            }

            try
            {
                Process process = new Process();
                process.StartInfo.FileName = chownPath;

                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                // The user name is trimmed so that any surrounding whitespace in
                // determineUsernameOfInstaller's result does not become part of the owner
                // argument.
                process.StartInfo.Arguments = determineUsernameOfInstaller().Trim() + " \"" + filePath + "\"";
                process.Start();
                int iTimeoutMilliseconds = 30000;
                if(this._bIsNetworkInstall)
                    iTimeoutMilliseconds = iTimeoutMilliseconds * 4;
                if(!process.WaitForExit(iTimeoutMilliseconds))
                {
                    errorLogWriter.WriteLine("Unable to modify owner, process timed out");
                    errorLogWriter.WriteLine("Arguments {0}", process.StartInfo.Arguments);
                }
            }
            catch(Exception e)
            {
                errorLogWriter.WriteLine("Unable to modify owner, due to exception {0}", e.ToString());
                // This return skips the owner success line; the chmod step above has no such
                // return.
                return;
            }
            // determineUsernameOfInstaller is called a second time, without trimming, just for
            // this log line.
            errorLogWriter.WriteLine("Owner successfully updated to {0}", determineUsernameOfInstaller());

        }

        /// <summary>
        /// Adds or removes write and execute bits on filePath with chmod. It uses the same tool
        /// lookup, path quoting and 30- or 120-second timeout as setFullPermissionsOnUnixFile. The
        /// flag pair chooses the mode: write only gives +w, neither gives -wx, execute only gives
        /// +x, and both give +wx.
        /// </summary>
        public void setPermissionsOnUnixFile(string filePath, bool bWrite, bool bExecute, StreamWriter errorLogWriter)
        {
            string chmodPath = null;
            if(System.IO.File.Exists("/usr/bin/chmod"))
            {
                chmodPath = "/usr/bin/chmod";
            }
            else if(System.IO.File.Exists("/bin/chmod"))
            {
                chmodPath = "/bin/chmod";
            }
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = chmodPath;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;

                // No who-letter is given, so under POSIX chmod rules the change covers owner,
                // group and others, except for bits masked by the process umask.
                if(bWrite && !bExecute)
                {
                    process.StartInfo.Arguments = "+w \"" + filePath + "\"";
                }
                else if(!bWrite && !bExecute)
                {
                    // Passing false for both flags actively removes write and execute, rather than
                    // leaving the file as it was.
                    process.StartInfo.Arguments = "-wx \"" + filePath + "\"";
                }
                else if(!bWrite && bExecute == true)
                {
                    process.StartInfo.Arguments = "+x \"" + filePath + "\"";
                }
                else
                {
                    process.StartInfo.Arguments = "+wx \"" + filePath + "\"";
                }

                process.Start();
                int iTimeoutMilliseconds = 30000;
                if(this._bIsNetworkInstall)
                    iTimeoutMilliseconds = iTimeoutMilliseconds * 4;
                if(!process.WaitForExit(iTimeoutMilliseconds))
                {
                    errorLogWriter.WriteLine("Unable to modify permissions, process timed out");
                }
            }
            catch(Exception e)
            {
                errorLogWriter.WriteLine("Unable to modify permissions, due to exception {0}", e.ToString());
            }
            errorLogWriter.WriteLine("Permissions successfully updated to WRITE=={0} for file {1}", bWrite, filePath);
        }



    }
}
