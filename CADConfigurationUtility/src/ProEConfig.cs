/*
 * Configures a CAD plug-in on Windows: it detects the installed CAD version, writes the plug-in's
 * .dat registration files, adds or removes a PROTKDAT line in config.pro, sets or clears process
 * and persistent environment variables, and writes or deletes XML registry append files. The
 * constructor stores the install flags and calls detectPEVersion, which fills _versionPE and
 * _CreoShipCode; these two fields decide which plug-in DLL path is written and help locate the
 * common-files folder. Three cases recur in most methods: a network install, an admin configuring
 * for every user, and a per-user setup that falls back to HOME or to HOMEDRIVE plus HOMEPATH. The
 * common-files lookup relies on detectPEVersion having run first, because the ship code it stores
 * is used to repair a stored path that does not exist. The configure and unconfigure methods
 * rebuild the same paths by the same branch rules, so a change on one side must be mirrored on the
 * other, or a later removal will not find what was written.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Melmedex.Utilities;
using System.Globalization;

namespace CADConfigurationUtility
{
    /// <summary>
    /// All Pro/E CAD configuration is handled here.
    /// </summary>
    public class ProEConfig : CADConfig
    {
        //fields
        private bool _bIsAdmin;
        /// <summary>
        /// Combined with _bIsAdmin and _bConfigForOnlyAdminUser, this picks Machine or User scope
        /// for environment variables and chooses between the shared install tree and the user's
        /// home folder for written files.
        /// </summary>
        private bool _bIsAdminInstall;
        /// <summary>
        /// When true, the branches that test it send an admin run to per-user locations (User
        /// environment scope, home-folder files, UserFileFolder) instead of the shared ones.
        /// </summary>
        private bool _bConfigForOnlyAdminUser;
        /// <summary>
        /// Chooses which DLL registerDLL_PE checks and registers, and which of two value sets
        /// createMelvirenRegistryXML writes into the .Software append file.
        /// </summary>
        private bool _bUseSpatialReader;
        /// <summary>
        /// On a network install the .dat file and config.pro go to the common-files text folder
        /// only when an admin configures for all users and PathIsWriteable succeeds there;
        /// otherwise they go to the user's home folder. The registry append files always use the
        /// per-user folder in this case.
        /// </summary>
        private bool _bIsNetworkInstall;
        //used for Workbench PluginP
        private string _PEStartPath;
        /// <summary>
        /// Root of the CAD installation. detectPEVersion builds its XML probe paths from it, and
        /// both registry readers accept an entry only when its InstallDir equals this string
        /// exactly, so "C:\App" and "C:\App\" do not match each other.
        /// </summary>
        private string _PEInstallLocation;
        private InstalledConfiguredPackages _packageConfigState;
        /// <summary>
        /// Stays 0 until a detection succeeds. Any value of 3 or more selects the newer plug-in DLL
        /// everywhere it is tested, and a value of exactly 5 selects the alternate ac4pro
        /// executable in updateDatFileWB.
        /// </summary>
        private double _versionPE;
        /// <summary>
        /// Set by detectPEVersion from the XML shipcode attribute or by readCreoRegistry from the
        /// Shipcode value. readCreoRegistryForCommonFiles uses it to trim a common-files path that
        /// does not exist, so detection has to run before that lookup.
        /// </summary>
        public string _CreoShipCode;
        //used for Geometry Interface
        private string _textDirStr;
        /// <summary>
        /// EXEC_FILE line of the first .dat block. It is fixed in the constructor from the version
        /// detected there, so later detectPEVersion calls change _versionPE but not this line.
        /// </summary>
        private string _execPathStr;
        /// <summary>
        /// NAME line of the first .dat block, built once per instance; the release number from
        /// ReleaseValues sits between "NAME WB" and "PluginProWF" with no spaces.
        /// </summary>
        private string _applicationNameStr = "NAME WB" + ReleaseValues.GetReleaseNumber() + "PluginProWF";

        /// <summary>
        /// Constructor for Pro/E Plugin configuration
        /// </summary>
        /// <param name="isAdminUser"></param>
        /// <param name="isAdminInstall"></param>
        /// <param name="bIsNetworkInstall"></param>
        /// <param name="PEStartPath"></param>
        /// <param name="PEInstallLocation"></param>
        /// <param name="bConfigForOnlyAdminUser"></param>
        /// <param name="bUseSpatialReader"></param>
        /// <param name="packageConfigState"></param>
        public ProEConfig(bool isAdminUser, bool isAdminInstall, bool bIsNetworkInstall, string PEStartPath, string PEInstallLocation, bool bConfigForOnlyAdminUser, bool bUseSpatialReader, ref InstalledConfiguredPackages packageConfigState)
        {
            //fields related to Geometry Interface configuration
            String locale = ReleaseValues.GetLocale();
            //fields related to Workbench Plugin configuration
            _PEStartPath = PEStartPath;
            _PEInstallLocation = PEInstallLocation;
            _bIsAdmin = isAdminUser;
            _bIsAdminInstall = isAdminInstall;
            _bConfigForOnlyAdminUser = bConfigForOnlyAdminUser;
            _bUseSpatialReader = bUseSpatialReader;
            _bIsNetworkInstall = bIsNetworkInstall;
            _packageConfigState = packageConfigState;
            // Must run after the assignments above, because detection reads _PEInstallLocation and
            // _bIsAdmin. Its return value is ignored: on failure _versionPE stays 0, which the
            // branch below treats as below 3. An empty or null install location throws inside
            // detectPEVersion and is caught there, ending in that same 0.
            detectPEVersion(false);
            
            //
            //Geometry Interface configuration:
            //
            String awpRoot = ReleaseValues.GetAWPRoot();
            String sysDir = ReleaseValues.GetSystemDir();
            // TEXT_DIR points at the language folder for the locale read from
            // ReleaseValues.GetLocale at the start of the constructor.
            _textDirStr = "TEXT_DIR " + awpRoot + "\\aisol\\CADIntegration\\ProE\\ProEPages\\Language\\" + locale;

            // Creo 3.0 and later use WBPlugInCreo3COM.dll. Anything below 3, including an
            // undetected 0, uses WBPlugInPECOM.dll. registerDLL_PE and createMelvirenRegistryXML
            // apply the same threshold.
            if (_versionPE >= 3)//Proe 3.0
            {
                _execPathStr = "EXEC_FILE " + awpRoot + "\\aisol\\CADIntegration\\ProE\\" + sysDir + "\\WBPlugInCreo3COM.dll";
            }
            else // < Proe 3.0
            {
                _execPathStr = "EXEC_FILE " + awpRoot + "\\aisol\\CADIntegration\\ProE\\" + sysDir + "\\WBPlugInPECOM.dll";
            }
        }

        /// <summary>
        /// Install location for Pro/E
        /// </summary>
        public string PEInstallPointLocation
        {
            get { return _PEInstallLocation; }
            // Changing the location after construction affects later detection and registry
            // matching, but not _execPathStr or _textDirStr, which the constructor already built.
            set { _PEInstallLocation = value; }
        }
        /// <summary>
        /// Getter for version of PE detected by the Config utility
        /// </summary>
        /// <returns></returns>
        public double getPEVersion()
        {
            // Returns the value last stored by detectPEVersion or readCreoRegistry without
            // detecting again; it is 0 while nothing has been stored.
            return _versionPE;
        }

        /// <summary>
        /// Create Registry for Pro/E
        /// </summary>
        /// <param name="_bUnconfigure"></param>
        /// <returns></returns>
        public string registerDLL_PE(bool _bUnconfigure)
        {
            // An empty return means success. Callers get text only when the spatial DLL check
            // fails, or when the create or delete step below returns false.
            String registerReturnMessage = "";
            String peDllPathStr;

            // To configure, the spatial reader DLL must already exist. If it does not, the
            // NOT_CONFIG text is returned without writing any registry file.
            if (_bUseSpatialReader)
            {
                // In the spatial branch this DLL is used whatever _versionPE holds, and its folder
                // is fixed rather than taken from GetSystemDir.
                peDllPathStr = ReleaseValues.GetAWPRoot() + "\\commonfiles\\CAD\\Spatial\\iop\\NT_VC11_64_DLL\\code\\bin\\DSSpatialImportCOM.dll";
                // The check is skipped on unconfigure, where peDllPathStr is not used at all.
                if (!_bUnconfigure && !System.IO.File.Exists(peDllPathStr))
                {
                    MessageLogger.WriteMessageLineToLog(peDllPathStr + " does not exists.");
                    MessageLogger.WriteMessageLineToLog("CP  Workbench Reader " + getLocalizedString("NOT_CONFIG"));
                    return getLocalizedString("NOT_CONFIG");
                }
            }
            else if (_versionPE >= 3)
            {
                peDllPathStr = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\ProE\\" + ReleaseValues.GetSystemDir() + "\\WBPlugInCreo3COM.dll";
            }
            else
            {
                peDllPathStr = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\ProE\\" + ReleaseValues.GetSystemDir() + "\\WBPlugInPECOM.dll";
            }

            //Registry files don't exist, create them:
            if (_bUnconfigure)
            {
                // deleteMelvirenRegistryXML returns false only when the existence check or the
                // delete throws; a file that is already missing still counts as success, so
                // UNCONFIG_FAIL appears only on an exception.
                if (!deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser))
                {
                    Console.WriteLine("CP  WorkBench" + getLocalizedString("UNCONFIG_FAIL"));                    
                    // The failure text is printed to the console and also returned; unconfigureWB
                    // does not look at the returned value.
                    registerReturnMessage = "CP  WorkBench" + getLocalizedString("UNCONFIG_FAIL");
                }
            }
            else
            {
                // createMelvirenRegistryXML checks the DLL's existence again, so for the two
                // non-spatial paths a missing plug-in DLL shows up here as CONFIG_FAIL with
                // REG_ERR appended, rather than as NOT_CONFIG.
                if (!createMelvirenRegistryXML(peDllPathStr, _bConfigForOnlyAdminUser))
                {
                    Console.WriteLine("CP  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"));                    
                    registerReturnMessage = "CP  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                }
            }
            return registerReturnMessage;
        }

        /// <summary>
        /// Reads Creo (ProE) registry for the common files directory
        /// </summary>
        /// <param name="proeRegistryPath"></param>
        /// <param name="cadVersion"></param>
        /// <param name="reportDetectionInLog"></param>
        /// <returns></returns>
        public String readCreoRegistryForCommonFiles(String proeRegistryPath, double cadVersion, bool reportDetectionInLog)
        {
            // Returns the CommonFilesLocation value of the first ship-code key whose newest
            // numeric subkey has an InstallDir equal to _PEInstallLocation. It returns null when
            // the key is missing or no entry matches, and getCommonFilesLocation treats null as a
            // reason to try the next path.
            String commonFilesDir = "";
            RegistryKey creoKey = Registry.LocalMachine.OpenSubKey(proeRegistryPath, false);
            if (creoKey != null)
            {
                bool installFound = false;
                //iterate through install directories under PTC Creo Parametric

                foreach (String shipCodeName in creoKey.GetSubKeyNames())
                {
                    // Each ship-code key is opened by its full path from LocalMachine rather than
                    // through creoKey; both ways reach the same key.
                    RegistryKey shipCodeSubkey = Registry.LocalMachine.OpenSubKey(proeRegistryPath + "\\" + shipCodeName, false);
                    if (shipCodeSubkey != null)
                    {
                        //iterate through datedates in each shipModules
                        String mostRecentDatedate = "000";
                        // The newest subkey is the one with the largest integer name. The seed
                        // "000" converts to 0, so the first numeric name above 0 replaces it, and
                        // names Convert.ToInt32 cannot read throw and are skipped by the empty
                        // catch. Example: subkeys "2015100", "ABC" and "2016050" leave "2016050".
                        // If no name parses, the path ends in "000" and the open below finds
                        // nothing unless a subkey of that name exists.
                        foreach (String subkeyName in shipCodeSubkey.GetSubKeyNames())
                        {
                            try
                            {
                                if (String.IsNullOrEmpty(mostRecentDatedate))
                                {
                                    mostRecentDatedate = subkeyName;
                                }
                                else if (Convert.ToInt32(mostRecentDatedate) < Convert.ToInt32(subkeyName))
                                {
                                    mostRecentDatedate = subkeyName;
                                }
                            }
                            catch { }
                        }
                        String shiCodeShipDateCreoSpecDir = proeRegistryPath + "\\" + shipCodeName + "\\" + mostRecentDatedate;

                        RegistryKey versionSubkey = Registry.LocalMachine.OpenSubKey(shiCodeShipDateCreoSpecDir, false);
                        if (versionSubkey != null)
                        {
                            //Check to see if this is in the Install Directory
                            String testDir = (String)versionSubkey.GetValue("InstallDir");
                            // String inequality here is ordinal and exact. A non-matching entry
                            // has both of its keys closed and the loop moves on to the next ship
                            // code.
                            if (testDir != this._PEInstallLocation)
                            {
                                versionSubkey.Close();
                                shipCodeSubkey.Close();
                                continue;
                            }
                            // Once set, the outer loop stops after this ship code, even if
                            // CommonFilesLocation later turns out to be absent or pointing at a
                            // missing folder.
                            installFound = true;

                            // The cast yields null when the value is absent; the null test on the
                            // next lines and Directory.Exists both handle that, and null is then
                            // returned.
                            commonFilesDir=  (String)versionSubkey.GetValue("CommonFilesLocation");

                            //Some users may have installed Creo into a folder named after the ShipCode (ex: /Creo/M106/)
                            //Check for that version and Common Files folder there if that's valid, otherwise
                            //use the default check above
                            if (!Directory.Exists(commonFilesDir))
                            {
                                // If the stored folder does not exist, everything from the last
                                // occurrence of the ship code onward is cut off. Example with ship
                                // code M106: "D:\App\Common Files\M106" becomes "D:\App\Common
                                // Files\", which is used only if that folder exists. With no ship
                                // code known, shipCodeIndex stays -1 and the stored value is
                                // returned unchanged.
                                int shipCodeIndex = (commonFilesDir != null && !String.IsNullOrEmpty(_CreoShipCode)) ? commonFilesDir.LastIndexOf(_CreoShipCode) : -1;
                                if (shipCodeIndex >= 0)
                                {
                                    String altCommonFilesDir = commonFilesDir.Remove(shipCodeIndex);
                                    if (Directory.Exists(altCommonFilesDir))
                                    {
                                        commonFilesDir=  altCommonFilesDir;
                                    }
                                }
                            }
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("CommonFilesLocation: " + commonFilesDir);
                            versionSubkey.Close();
                        }
                        shipCodeSubkey.Close();
                    }
                    if (installFound) { break; }
                }
                creoKey.Close();
                // A miss always returns null. The override check only decides whether a hint about
                // a mismatched install path is logged: for version 2 with the older registry path,
                // or version 3 and above with the newer one.
                if (!installFound)
                {
                    //attempt to locate overrides for older AWP Root versions
                    bool foundOverridePath = false;
                    if ((cadVersion == 2) && (proeRegistryPath == "SOFTWARE\\Wow6432Node\\PTC\\Creo Parametric"))
                    {
                        foundOverridePath = true;

                    }
                    else if ((cadVersion >= 3) && (proeRegistryPath == "SOFTWARE\\Wow6432Node\\PTC\\PTC Creo Parametric"))
                    {
                        foundOverridePath = true;
                    }
                    if (foundOverridePath)
                    {
                        MessageLogger.WriteMessageLineToLog("Install Directory for this date code doesn't match specified installation path.  Please confirm your install path is correct");
                    }
                    return null;
                }
                else
                {
                    return commonFilesDir;
                }
            }
            else
            {
                MessageLogger.WriteMessageLineToLog("");
                return null;
            }
        }

        /// <summary>
        /// Reads Creo (ProE) registry for the common files directory
        /// </summary>
        /// <param name="reportDetectionInLog"></param>
        /// <returns></returns>
        public String getCommonFilesLocation(bool reportDetectionInLog)
        {
            if (reportDetectionInLog)
            {
                MessageLogger.WriteMessageLineToLog("Attempting to locate version information from registry");
            }
            //Pro/E registry exists, read version

            //Version detection for Creo 3.0:
            String proeRegistryPath = "SOFTWARE\\Wow6432Node\\PTC\\PTC Creo Parametric";
            // The newer registry path is tried first and its answer wins. The version passed in
            // only decides whether the reader logs its mismatch hint.
            String commonFilesLocation = readCreoRegistryForCommonFiles(proeRegistryPath, getPEVersion(), reportDetectionInLog);
            if (!String.IsNullOrEmpty(commonFilesLocation))
            {
                return commonFilesLocation;
            }
            
            //Version detection for Creo 2.0:
            proeRegistryPath = "SOFTWARE\\Wow6432Node\\PTC\\Creo Parametric";
            commonFilesLocation = readCreoRegistryForCommonFiles(proeRegistryPath, getPEVersion(), reportDetectionInLog);
            if (!String.IsNullOrEmpty(commonFilesLocation))
            {
                return commonFilesLocation;
            }
            
            //default behavior
            commonFilesLocation = _PEInstallLocation + "\\..\\Common Files";

            // When neither registry path matches, the folder is assumed to sit beside the install
            // folder: "D:\App\Inst" gives "D:\App\Inst\..\Common Files", left unnormalized. The
            // result is never null here, though the folder may not exist.
            return commonFilesLocation;
        }


        /// <summary>
        /// Update the protk.dat file that will be installed to the config directory.
        /// </summary>
        /// <param name="_bDebug"></param>
        /// <param name="bIsAdminInstall"></param>
        /// <returns></returns>
        public bool updateDatFileWB(bool _bDebug, bool bIsAdminInstall)
        {
            //update PROE_START_CMD env var
            string prompifPROE_START_CMDVal = System.Environment.GetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName());
            // The process-level value is set only when the variable is missing, so a value already
            // present for this run is kept; the persistent value below is written on every call.
            if (prompifPROE_START_CMDVal == null)
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath);
            }
            // Machine scope is used for an admin who is not doing an admin install, or for an
            // admin install meant for all users. Every other combination, including any non-admin,
            // writes User scope.
            if (_bIsAdmin && !_bIsAdminInstall)
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath, EnvironmentVariableTarget.Machine);
            }
            else if (_bIsAdmin && _bIsAdminInstall && !_bConfigForOnlyAdminUser)
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath, EnvironmentVariableTarget.Machine);
            }
            else
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath, EnvironmentVariableTarget.User);
            }

            //update target env var
            string pewfInstalledVersion;
            // The version variable always receives the literal "ProE", and pewfInstalledVersion
            // copies it so it can name a folder in the local admin .dat path below.
            string releaseMelmedexPluginVersion = "ProE";
            Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), releaseMelmedexPluginVersion);
            if (_bIsAdmin && !_bIsAdminInstall)
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), releaseMelmedexPluginVersion, EnvironmentVariableTarget.Machine);
            }
            else if (_bIsAdmin && _bIsAdminInstall && !_bConfigForOnlyAdminUser)
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), releaseMelmedexPluginVersion, EnvironmentVariableTarget.Machine);
            }
            else
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), releaseMelmedexPluginVersion, EnvironmentVariableTarget.User);
            }
            pewfInstalledVersion = releaseMelmedexPluginVersion;


            //update protk.dat for Workbench
            string awpRoot = ReleaseValues.GetAWPRoot();
            String sysDir = ReleaseValues.GetSystemDir();
            string protkDatFilePathStr;
            if (_bIsNetworkInstall)
            {
                if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                {
                    // Detection refreshes _CreoShipCode before the common-files lookup, which may
                    // need it to repair a stored path. _execPathStr is not rebuilt, so only the
                    // lookup and the ac4pro choice below see the refreshed version.
                    detectPEVersion(false);
                    String prokDatDir = getCommonFilesLocation(false) + "\\text";
                    // PathIsWriteable probes the folder by creating and deleting test.txt; a
                    // failure sends the .dat file to the user's home folder instead.
                    if (PathIsWriteable(prokDatDir))
                    {
                        protkDatFilePathStr = prokDatDir + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                    }
                    else//launch from HOME because Common files must be on a read-only share
                    {
                        // HOME wins when it is set. Otherwise HOMEDRIVE and HOMEPATH are joined
                        // with no separator, e.g. "C:" and "\home" give "C:\home\WBPlugInPE"
                        // followed by the release number and ".dat".
                        if (Environment.GetEnvironmentVariable("HOME") != null)
                        {
                            protkDatFilePathStr = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                        }
                        else
                        {
                            protkDatFilePathStr = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                        }
                    }
                }
                else
                {
                    if (Environment.GetEnvironmentVariable("HOME") != null)
                    {
                        protkDatFilePathStr = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                    }
                    else
                    {
                        protkDatFilePathStr = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                    }
                }
            }
            else
            {
                if (_bIsAdmin && !_bConfigForOnlyAdminUser)// admin install, admin usage
                {
                    // Because pewfInstalledVersion is "ProE", this is the same file that
                    // updateConfigFileWB and unconfigureWB name in their PROTKDAT line for a local
                    // admin setup. Unlike the home-folder variants, its name carries no release
                    // number.
                    protkDatFilePathStr = awpRoot + "\\aisol\\CADIntegration\\" + pewfInstalledVersion + "\\ProEPages\\config\\WBPlugInPE.dat";
                }
                else//write to user's temp directory
                {
					if (Environment.GetEnvironmentVariable("HOME") != null)
					{
						protkDatFilePathStr = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
					}
					else
					{
						protkDatFilePathStr = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") +  "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
					}
                }
            }

            MessageLogger.WriteMessageLineToLog("ProTkDatFilePath " + protkDatFilePathStr);
            try
            {
                // A StreamWriter opened on a path replaces any existing file, so each run rewrites
                // the whole .dat. Two blocks are written: the plug-in block from the constructor's
                // fields, and a second block whose executable depends on _versionPE.
                using (StreamWriter outputFile = new StreamWriter(protkDatFilePathStr))
                {
                    outputFile.WriteLine(_applicationNameStr);
                    outputFile.WriteLine(_execPathStr);
                    outputFile.WriteLine(_textDirStr);
                    outputFile.WriteLine("STARTUP dll");
                    outputFile.WriteLine("delay_start FALSE");
                    outputFile.WriteLine("allow_stop TRUE");
                    outputFile.WriteLine("REVISION ProEWildfire");
                    outputFile.WriteLine("END");
                    outputFile.WriteLine("");
                    outputFile.WriteLine("");
                    outputFile.WriteLine("");
                    outputFile.WriteLine("NAME ac4pro" + ReleaseValues.GetReleaseNumber() + "dll");
                    // Double equality picks the alternate executable only for a version of exactly
                    // 5: "5.0" parses to 5 and matches, while 5.1 falls to the default executable.
                    if (_versionPE == 5)
                    {
                        outputFile.WriteLine("exec_path " + awpRoot + "\\MELMEDEX\\ac4\\bin\\pro\\" + sysDir + "\\ac4pro_wf5.exe");
                    }
                    else
                    {
                        outputFile.WriteLine("exec_path " + awpRoot + "\\MELMEDEX\\ac4\\bin\\pro\\" + sysDir + "\\ac4pro.exe");
                    }
                    outputFile.WriteLine("text_path " + awpRoot + "\\MELMEDEX\\ac4\\data\\pro\\text");
                    outputFile.WriteLine("STARTUP dll");
                    outputFile.WriteLine("delay_start FALSE");
                    outputFile.WriteLine("allow_stop TRUE");
                    outputFile.WriteLine("unicode_encoding FALSE");
                    outputFile.WriteLine("revision 24.0");
                    outputFile.WriteLine("end");
                    outputFile.Flush();
                    outputFile.Close();
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A permission failure is only logged and the method still returns true; any other
                // exception, such as a missing folder, returns false.
                MessageLogger.WriteMessageLineToLog("WARNING: " + protkDatFilePathStr.ToString() + " was not updated, user does not have write permission.");
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("caught exception " + e.ToString() + " when attempting to write to ProTkDatFilePath");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Update the protk.dat file that is in the "dif/pro" location.
        /// </summary>
        /// <param name="_bDebug"></param>
        /// <param name="bIsAdminInstall"></param>
        /// <returns></returns>
        public bool updateDatFileICEM(bool _bDebug, bool bIsAdminInstall)
        {
            //update PROE_START_CMD env var
            string prompifPROE_START_CMDVal = System.Environment.GetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName());
            // Same process-level rule as updateDatFileWB: the current process only gets the start
            // path when the variable is missing.
            if (prompifPROE_START_CMDVal == null)
            {
                System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath);
            }
            // Compared with the value read before the assignment above, so a missing variable
            // counts as different and the persistent write happens, while an unchanged value skips
            // it. The scope rules match updateDatFileWB.
            if (_PEStartPath != prompifPROE_START_CMDVal)
            {
                if (_bIsAdmin && !_bIsAdminInstall)
                {
                    System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath, EnvironmentVariableTarget.Machine);
                }
                else if (_bIsAdmin && _bIsAdminInstall && !_bConfigForOnlyAdminUser)
                {
                    System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath, EnvironmentVariableTarget.Machine);
                }
                else
                {
                    System.Environment.SetEnvironmentVariable(ReleaseValues.GetProeStartCmdVariableName(), _PEStartPath, EnvironmentVariableTarget.User);
                }
                MessageLogger.WriteMessageLineToLog("PROE_START_CMD set");
            }

            //update protk.dat for ICEM
            string awpRoot = ReleaseValues.GetAWPRoot();
            string dat_file = "name promif";
            string os_name = "win64_amd";
            string exec_file = ReleaseValues.GetAWPRoot();
            // The install root may end in a forward slash, and then no separator is added.
            // Example: "D:/root/" gives "D:/root/icemcfd\win64_amd\dif\pro", and "D:\root" gives
            // "D:\root\icemcfd\win64_amd\dif\pro". This indexing happens outside the try below, so
            // an empty root throws to the caller.
            if (exec_file[exec_file.Length - 1] == '/')
            {
                exec_file = exec_file + "icemcfd\\" + os_name + "\\dif\\pro";
            }
            else
            {
                exec_file = exec_file + "\\icemcfd\\" + os_name + "\\dif\\pro";
            }


            // TEXT_DIR and EXEC_FILE share the same base folder, so the DLL and its text folder
            // always sit side by side.
            string text_path = exec_file + "\\text";

            exec_file = exec_file + "\\promif.dll";
            MessageLogger.WriteMessageLineToLog("execFileStr is " + exec_file);
            MessageLogger.WriteMessageLineToLog("textDirStr is " + text_path);
            // The .dat path always uses the backslash form built from awpRoot, whatever the slash
            // test above chose for exec_file.
            string protkDatFilePathStr = awpRoot + "\\icemcfd\\" + os_name + "\\dif\\pro\\protk.dat";
            MessageLogger.WriteMessageLineToLog("ProTkDatFilePath " + protkDatFilePathStr);
            try
            {
                // Each run replaces the whole protk.dat, as in updateDatFileWB.
                using (StreamWriter outputFile = new StreamWriter(protkDatFilePathStr))
                {
                    outputFile.WriteLine(dat_file);
                    outputFile.WriteLine("EXEC_FILE " + exec_file);
                    outputFile.WriteLine("TEXT_DIR " + text_path);
                    outputFile.WriteLine("STARTUP dll");
                    outputFile.WriteLine("delay_start FALSE");
                    outputFile.WriteLine("allow_stop TRUE");
                    outputFile.WriteLine("unicode_encoding FALSE");
                    outputFile.WriteLine("REVISION ProEWildfire");
                    outputFile.WriteLine("END");
                    outputFile.WriteLine("");
                    outputFile.Flush();
                    outputFile.Close();
                }
            }
            catch (UnauthorizedAccessException)
            {
                // As in updateDatFileWB, a permission failure still returns true and any other
                // exception returns false.
                MessageLogger.WriteMessageLineToLog("WARNING: " + protkDatFilePathStr.ToString() + " was not updated, user does not have write permission.");
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("caught exception " + e.ToString() + " when attempting to write to ProTkDatFilePath");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Probes a folder by writing and then deleting a file named test.txt. Any exception,
        /// including a missing folder or a failed delete after a successful write, gives false. An
        /// existing test.txt in that folder is overwritten and then removed.
        /// </summary>
        public bool PathIsWriteable(String path)
        {
            bool pathIsWritable = true;
            String testfile = path + "\\" + "test.txt";


            try
            {
                using (StreamWriter outputFile = new StreamWriter(testfile))
                {
                    outputFile.WriteLine("test");
                }
                System.IO.File.Delete(testfile);
            }
            catch
            {
                pathIsWritable = false;
            }

            return pathIsWritable;

        }

        /// <summary>
        /// Get configuration file (config.pro) location.
        /// </summary>
        /// <returns></returns>
        private string getConfigFileLocationWB()
        {
            // Returns the config.pro path, or null if an exception occurs before one is set; both
            // callers read its Length inside try blocks that log and return false.
            string configFilePath = null;
            try
            {
                if (_bIsNetworkInstall)
                {
                    if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                    {
                        // Refreshes _CreoShipCode before the common-files lookup, as in
                        // updateDatFileWB.
                        detectPEVersion(false);
                        String configFileDir = getCommonFilesLocation(false) + "\\text";
                        configFilePath = getCommonFilesLocation(false) + "\\text\\config.pro";

                        // When the common-files text folder passes PathIsWriteable, control falls
                        // through to the final return with the common-files path set above;
                        // otherwise the home folder is used.
                        if (!PathIsWriteable(configFileDir))
                        {
                            if (Environment.GetEnvironmentVariable("HOME") != null)
                            {                                
                                configFilePath = Environment.GetEnvironmentVariable("HOME") + "\\config.pro";
                                MessageLogger.WriteMessageLineToLog("Using %HOME%, configFilePath is: " + configFilePath);
                                return configFilePath;
                            }
                            else
                            {
                                configFilePath = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\config.pro";
                                MessageLogger.WriteMessageLineToLog("Using %HOMEDRIVE% %HOMEPATH%, configFilePath is: " + configFilePath);
                                return configFilePath;
                            }
                        }
                    }
                    else
                    {
                        // Everyone else on a network install uses the home folder, with HOME
                        // preferred over HOMEDRIVE plus HOMEPATH.
                        if (Environment.GetEnvironmentVariable("HOME") != null)
                        {
                            configFilePath = Environment.GetEnvironmentVariable("HOME") + "\\config.pro";
                            MessageLogger.WriteMessageLineToLog("Using %HOME%, configFilePath is: " + configFilePath);
                            return configFilePath;
                        }
                        else
                        {
                            configFilePath = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\config.pro";
                            MessageLogger.WriteMessageLineToLog("Using %HOMEDRIVE% %HOMEPATH%, configFilePath is: " + configFilePath);
                            return configFilePath;
                        }
                    }
                }
                else if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                {
                    // A local admin install for all users keeps config.pro in the common-files
                    // text folder, with no writability probe in this branch.
                    detectPEVersion(false);
                    configFilePath = getCommonFilesLocation(false) + "\\text\\config.pro";
                }
                else
                {
                    // All other local setups, non-admins included, use the home folder.
                    if (Environment.GetEnvironmentVariable("HOME") != null)
                    {
                        configFilePath = Environment.GetEnvironmentVariable("HOME") + "\\config.pro";
                        MessageLogger.WriteMessageLineToLog("Using %HOME%, configFilePath is: " + configFilePath);
                        return configFilePath;
                    }
                    else
                    {
                        configFilePath = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\config.pro";
                        MessageLogger.WriteMessageLineToLog("Using %HOMEDRIVE% %HOMEPATH%, configFilePath is: " + configFilePath);
                        return configFilePath;
                    }
                }
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("Caught: " + e.ToString());
            }
            return configFilePath;
        }

        /// <summary>
        ///    update the config.pro file with the lines that are necessary to use the custom Pro/E features that come with Melmedex Workbench.
        /// </summary>
        public bool updateConfigFileWB()
        {
            // Makes sure config.pro holds a PROTKDAT line pointing at the .dat file that
            // updateDatFileWB writes. The path rules below must stay identical to those in
            // updateDatFileWB and unconfigureWB, or the line will name a different file than the
            // one written or removed.
            string awpRoot = ReleaseValues.GetAWPRoot();
            //1. read config file path in ProEngineer from env var
            //2. open that file and write config variables
            try
            {
                string configFilePath = getConfigFileLocationWB();
                MessageLogger.WriteMessageLineToLog("configFilePath is " + configFilePath);
                // A null path throws here and the outer catch returns false.
                if (configFilePath.Length > 0)
                {
                    if (File.Exists(configFilePath))
                    {
                        MessageLogger.WriteMessageLineToLog("configFilePath exists");
                        StreamReader configFileReader = new StreamReader(configFilePath);
                        //reads the file to end and copies the data starting at position 0 to the end of the file. 
                        string str = configFileReader.ReadToEnd();
                        configFileReader.Close();
                        string protkDatLocation;
                        if (!_bIsNetworkInstall)
                        {
                            if (_bIsAdmin && !_bConfigForOnlyAdminUser)// admin install, admin usage
                            {
                                protkDatLocation = awpRoot + "\\aisol\\CADIntegration\\ProE\\ProEPages\\config\\WBPlugInPE.dat";
                            }
                            else//write to user's temp directory
                            {
                                if (Environment.GetEnvironmentVariable("HOME") != null)
                                {
                                    protkDatLocation = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else
                                {
                                    protkDatLocation = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                            }
                        }
                        else
                        {
                            if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                            {
                                detectPEVersion(false);
                                String protkDatDir = getCommonFilesLocation(false) + "\\text";
                                if (PathIsWriteable(protkDatDir))
                                {
                                    protkDatLocation = protkDatDir + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else//launch from HOME because Common files must be on a read-only share
                                {
                                    if (Environment.GetEnvironmentVariable("HOME") != null)
                                    {
                                        protkDatLocation = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                    else
                                    {
                                        protkDatLocation = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                }
                            }
                            else
                            {
                                if (Environment.GetEnvironmentVariable("HOME") != null)
                                {
                                    protkDatLocation = Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else
                                {
                                    protkDatLocation = Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                            }
                        }

                        // Example: with release R, a config.pro that already holds "PROTKDAT
                        // C:\home\WBPlugInPE" followed by R and ".dat" contains this name, so
                        // nothing is appended in either install mode.
                        String keyStartFileName = "WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                        bool outKeyStartFileNameFound = str.Contains(keyStartFileName);
                        // For a local install, any existing line with the CADIntegration path or
                        // the release-specific .dat file name in HOME counts as an existing entry.
                        // For a network install, only the release-specific .dat file name counts.
                        // This keeps a second configure from adding a duplicate entry.
                        if ((!str.Contains(awpRoot + "\\aisol\\CADIntegration") && !outKeyStartFileNameFound && !_bIsNetworkInstall)
                            || (_bIsNetworkInstall && !outKeyStartFileNameFound))
                        {
                            MessageLogger.WriteMessageLineToLog("configFilePath does not contain previous entry, adding WB entry");
                            // Built by the same branch rules that choose the .dat path in
                            // updateDatFileWB, so the entry and the written file name one
                            // location.
                            String protkDatCmd;
                            if (!_bIsNetworkInstall)
                            {
                                if (_bIsAdmin && !_bConfigForOnlyAdminUser)// admin install, admin usage
                                {
                                    protkDatCmd = "PROTKDAT " + awpRoot + "\\aisol\\CADIntegration\\ProE\\ProEPages\\config\\WBPlugInPE.dat";
                                }
                                else//write to user's temp directory
                                {
                                    if (Environment.GetEnvironmentVariable("HOME") != null)
                                    {
                                        protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                    else
                                    {
                                        protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                }
                            }
                            else
                            {
                                if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                                {
                                    detectPEVersion(false);
                                    String protkDatDir = getCommonFilesLocation(false) + "\\text";
                                    if (PathIsWriteable(protkDatDir))
                                    {
                                        protkDatCmd = "PROTKDAT " + protkDatDir + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                    else//launch from HOME because Common files must be on a read-only share
                                    {
                                        if (Environment.GetEnvironmentVariable("HOME") != null)
                                        {
                                            protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                        }
                                        else
                                        {
                                            protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                        }
                                    }
                                }
                                else
                                {
                                    if (Environment.GetEnvironmentVariable("HOME") != null)
                                    {
                                        protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                    else
                                    {
                                        protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                }
                            }

                            try
                            {
                                // Opened in append mode. WriteLine("", true) formats an empty
                                // string and writes just a line break, so the new entry starts on
                                // its own line even if the file did not end with one.
                                using (StreamWriter outputFile = new StreamWriter(configFilePath, true))
                                {
                                    outputFile.WriteLine("", true);
                                    outputFile.WriteLine(protkDatCmd);
                                    outputFile.Flush();
                                    outputFile.Close();
                                }
                            }
                            catch (System.UnauthorizedAccessException)
                            {
                                // A permission failure on append returns false; any other
                                // exception reaches the outer catch, which also returns false.
                                MessageLogger.WriteMessageLineToLog("caught UnauthorizedAccessException when modifying " + configFilePath);

                                return false;
                            }
                        }
                        else
                        {
                            MessageLogger.WriteMessageLineToLog("configFilePath already contains WB entry, will not modify");
                        }
                    }
                    else
                    {
                        // The file does not exist, so it is created holding only the PROTKDAT
                        // line, built by the same rules as the append case.
                        MessageLogger.WriteMessageLineToLog("configFilePath does not exist, creating....");
                        string protkDatCmd;
                        if (!_bIsNetworkInstall)
                        {
                            if (_bIsAdmin && !_bConfigForOnlyAdminUser)// admin install, admin usage
                            {
                                protkDatCmd = "PROTKDAT " + awpRoot + "\\aisol\\CADIntegration\\ProE\\ProEPages\\config\\WBPlugInPE.dat";
                            }
                            else//write to user's temp directory
                            {
                                if (Environment.GetEnvironmentVariable("HOME") != null)
                                {
                                    protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else
                                {
                                    protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                            }
                        }
                        else
                        {
                            if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                            {
                                // This is the only place that refreshes detection with logging on;
                                // the other refreshes run silently.
                                detectPEVersion(true);
                                String protkDatDir = getCommonFilesLocation(false) + "\\text";
                                if (PathIsWriteable(protkDatDir))
                                {
                                    protkDatCmd = "PROTKDAT " + protkDatDir + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else//launch from HOME because Common files must be on a read-only share
                                {
                                    if (Environment.GetEnvironmentVariable("HOME") != null)
                                    {
                                        protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                    else
                                    {
                                        protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                }
                            }
                            else
                            {
                                if (Environment.GetEnvironmentVariable("HOME") != null)
                                {
                                    protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else
                                {
                                    protkDatCmd = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                            }
                        }

                        try
                        {
                            // A failure to create the file is logged, but the method still returns
                            // true.
                            using (StreamWriter outputFile = new StreamWriter(configFilePath))
                            {
                                outputFile.WriteLine(protkDatCmd);
                            }
                        }
                        catch
                        {
                            MessageLogger.WriteMessageLineToLog("Unable to write to " + configFilePath + ", aborting.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registry fallback for version detection. It walks the ship-code keys the same way
        /// readCreoRegistryForCommonFiles does, and for the first newest entry whose InstallDir
        /// matches _PEInstallLocation it stores _CreoShipCode and _versionPE and returns true; it
        /// returns false when the key is absent or nothing matches.
        /// </summary>
        private bool readCreoRegistry(String proeRegistryPath, double cadVersion, bool reportDetectionInLog)
        {
            // InvariantInfo always supplies "." here, so the check below turns a comma in the
            // Release value into a dot, e.g. "3,0" becomes "3.0" and parses to 3.
            String decimalSep = System.Globalization.NumberFormatInfo.InvariantInfo.NumberDecimalSeparator;


            RegistryKey creoKey = Registry.LocalMachine.OpenSubKey(proeRegistryPath, false);
            if (creoKey != null)
            {
                bool installFound = false;
                //iterate through install directories under PTC Creo Parametric

                foreach (String shipCodeName in creoKey.GetSubKeyNames())
                {
                    RegistryKey shipCodeSubkey = Registry.LocalMachine.OpenSubKey(proeRegistryPath + "\\" + shipCodeName, false);
                    if (shipCodeSubkey != null)
                    {

                        //iterate through datedates in each shipModules
                        String mostRecentDatedate = "000";
                        // Same newest-subkey rule as readCreoRegistryForCommonFiles: the largest
                        // integer name wins, and names that do not parse are skipped.
                        foreach (String subkeyName in shipCodeSubkey.GetSubKeyNames())
                        {
                            try
                            {
                                if (String.IsNullOrEmpty(mostRecentDatedate))
                                {
                                    mostRecentDatedate = subkeyName;
                                }
                                else if (Convert.ToInt32(mostRecentDatedate) < Convert.ToInt32(subkeyName))
                                {
                                    mostRecentDatedate = subkeyName;
                                }
                            }
                            catch { }
                        }
                        String shiCodeShipDateCreoSpecDir = proeRegistryPath + "\\" + shipCodeName + "\\" + mostRecentDatedate;

                        RegistryKey versionSubkey = Registry.LocalMachine.OpenSubKey(shiCodeShipDateCreoSpecDir, false);
                        if (versionSubkey != null)
                        {
                            //Check to see if this is in the Install Directory
                            String testDir = (String)versionSubkey.GetValue("InstallDir");
                            // Exact ordinal comparison again; non-matching entries are closed and
                            // skipped.
                            if (testDir != this._PEInstallLocation)
                            {
                                versionSubkey.Close();
                                shipCodeSubkey.Close();
                                continue;
                            }
                            installFound = true;
                            // Stored before the version is parsed, so if parsing throws below, the
                            // ship code is already updated while _versionPE keeps its old value.
                            _CreoShipCode = (String)versionSubkey.GetValue("Shipcode");

                            String currentCADVersion = (String)versionSubkey.GetValue("Release");

                            //Check for , and . in the version number based on regional settings
                            if (!currentCADVersion.Contains(decimalSep))
                            {
                                if (decimalSep == ".")
                                {
                                    currentCADVersion = currentCADVersion.Replace(',', '.');
                                }
                                else
                                {
                                    currentCADVersion = currentCADVersion.Replace('.', ',');
                                }
                            }

                            _versionPE = Convert.ToDouble(currentCADVersion, System.Globalization.CultureInfo.InvariantCulture);

                            Decimal currentCADVersionDecimal;
                            if (Decimal.TryParse(currentCADVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out currentCADVersionDecimal))
                            {
                                _versionPE = Decimal.ToDouble(currentCADVersionDecimal);
                            }
                            else
                            {
                                if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Problem encountered parsing version decimal");
                            }

                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Release Version is: " + currentCADVersion);
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Most Recent Datecode: " + mostRecentDatedate);
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("ShipCode is: " + (String)versionSubkey.GetValue("Shipcode"));
                            versionSubkey.Close();
                            shipCodeSubkey.Close();
                            creoKey.Close();

                            // All three keys are closed before the early return. The code after
                            // the loop therefore runs only when no entry matched.
                            return true;
                        }
                        shipCodeSubkey.Close();
                    }
                    if (installFound) { break; }
                }
                creoKey.Close();
                if (!installFound)
                {
                    if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Install Directory for this date code doesn't match specified installation path.  Please confirm your install path is correct");
                    return false;
                }
            }
            else
            {
                if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("");
                return false;
            }
            return true;
        }

        /// <summary>
		/// Detects Pro/Engineer version and updates the PEVersion variable.
		/// The version detection order: read creobase.xml, read creobase.p.xml, read creobase.p.xml in the common files folder, read creobase.xml in the common files folder, read the registry.
		/// </summary>
		/// <returns>true if the version of PE was detected</returns>
		public bool detectPEVersion(bool reportDetectionInLog)
        {
            // Each later probe runs only when every earlier one failed, so the first existing file
            // decides which XML is read.
            bool foundCreoBase = false;
            bool foundCreoBase_p = false;
            bool foundCreoBasePExtra = false;
            bool foundCreoBaseExtra = false;
            try
            {
                string xmlCreobaseFilename;
                // An empty or null install location throws on this line, and the outer catch
                // returns false with nothing changed. The trailing-backslash test applies only to
                // this first path; the creobase.p.xml path below always adds a backslash.
                if (_PEInstallLocation[_PEInstallLocation.Length-1] != '\\')
                {
                    xmlCreobaseFilename = _PEInstallLocation + "\\bin\\pim\\xml\\creobase.xml";
                }
                else
                {
                    xmlCreobaseFilename = _PEInstallLocation + "bin\\pim\\xml\\creobase.xml";
                }

                //creobase.p.xml detection
                string xmlCreoBase_pFilename = _PEInstallLocation + "\\bin\\pim\\xml\\creobase.p.xml";

                //Support for Creo3 M100
                string basePath = _PEInstallLocation + "\\..\\Common Files\\";

                // The common-files folder is looked for beside the install folder. If "Common
                // Files" is missing, "CommonFiles" and then "Common_Files" are tried; if none
                // exists, basePath keeps the first spelling and the probes that use it find
                // nothing.
                if (!Directory.Exists(basePath))
                {
                    if (Directory.Exists(_PEInstallLocation + "\\..\\CommonFiles\\"))
                    {
                        basePath = _PEInstallLocation + "\\..\\CommonFiles\\";
                    }
                    else if (Directory.Exists(_PEInstallLocation + "\\..\\Common_Files\\"))
                    {
                        basePath = _PEInstallLocation + "\\..\\Common_Files\\";
                    }
                }

                string xmlCreoBase_pPath = basePath + "\\bin\\pim\\xml\\creobase.p.xml";
                string xmlCreoBase_Path = basePath + "\\bin\\pim\\xml\\creobase.xml";
                DirectoryInfo dirInfo = new DirectoryInfo(basePath);

                System.IO.DirectoryInfo[] subDirsArr = null;
                Boolean subDirsUnreadable = false;

                // GetDirectories throws when basePath is missing or cannot be listed; the flag
                // then skips the subfolder scan and the install folder's own creobase.p.xml path
                // stays in place.
                try
                {
                    subDirsArr = dirInfo.GetDirectories();
                }
                catch
                {
                    subDirsUnreadable = true;
                }

                if (!subDirsUnreadable)
                {

                    // Every subfolder that holds a creobase.p.xml replaces the second probe's
                    // path, so the last match in GetDirectories order wins over the install
                    // folder's own creobase.p.xml.
                    foreach (System.IO.DirectoryInfo subDir in subDirsArr)
                    {
                        String extendedDataPath;
                        if (_PEInstallLocation[_PEInstallLocation.Length - 1] != '\\')
                        {
                            extendedDataPath = basePath + subDir.ToString() + "\\bin\\pim\\xml\\creobase.p.xml";
                        }
                        else
                        {
                            extendedDataPath = basePath + subDir.ToString() + "\\bin\\pim\\xml\\creobase.p.xml";
                        }

                        if (File.Exists(extendedDataPath))
                        {
                            xmlCreoBase_pFilename = extendedDataPath;
                        }
                    }
                }

                if (!System.IO.File.Exists(xmlCreobaseFilename))
                {
                    if(reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreobaseFilename + " ... Not Found");
                }
                else
                {
                    if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreobaseFilename + " ... Found");
                    foundCreoBase = true;
                }

                if (!foundCreoBase)
                {
                    if (!System.IO.File.Exists(xmlCreoBase_pFilename))
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreoBase_pFilename + " ... Not Found");
                    }
                    else
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreoBase_pFilename + " ... Found");
                        foundCreoBase_p = true;
                    }
                }

                if (!foundCreoBase && !foundCreoBase_p)
                {
                    if (!System.IO.File.Exists(xmlCreoBase_pPath))
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreoBase_pPath + " ... Not Found");
                    }
                    else
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreoBase_pPath + " ... Found");
                        foundCreoBasePExtra = true;
                    }
                }

                if (!foundCreoBase && !foundCreoBase_p && !foundCreoBasePExtra)
                {
                    if (!System.IO.File.Exists(xmlCreoBase_Path))
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreoBase_Path + " ... Not Found");
                    }
                    else
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for file " + xmlCreoBase_Path + " ... Found");
                        foundCreoBaseExtra = true;
                    }
                }

                // None of the four files exists. A non-admin skips the registry and gets version
                // 2, which selects the older DLL. An admin reads the registry under the newer path
                // first, then the older one.
                if (!foundCreoBase && !foundCreoBase_p && !foundCreoBasePExtra && !foundCreoBaseExtra)
                {
                    if (!_bIsAdmin)
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Unable to detect Creo version number from registry for non-admin user, assume 2.");
                        _versionPE = 2;
                        return true;
                    }
                    if (reportDetectionInLog)
                    {
                        MessageLogger.WriteMessageLineToLog("Attempting to locate version information from registry");
                    }
                    //Pro/E registry exists, read version

                    //Version detection for Creo 3.0:
                    String proeRegistryPath = "SOFTWARE\\Wow6432Node\\PTC\\PTC Creo Parametric";
                    if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for Creo 3.0+ .....");
                    if (readCreoRegistry(proeRegistryPath, getPEVersion(),
                        reportDetectionInLog))
                    {
                        return true;
                    }


                    //Version detection for Creo 2.0:
                    if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Searching for Creo 2.0 .....");
                    proeRegistryPath = "SOFTWARE\\Wow6432Node\\PTC\\Creo Parametric";
                    if (readCreoRegistry(proeRegistryPath, getPEVersion(),
                        reportDetectionInLog))
                    {
                        return true;
                    }

                    // Neither registry path matched, so _versionPE keeps its earlier value, which
                    // is 0 on the constructor's call.
                    return false;
                }
                // Each XML branch loads its file, reads five attributes from the PRODUCT root,
                // parses version with the invariant culture and then stores the ship code. A
                // missing root or attribute throws outside the inner try and the outer catch
                // returns false; a version that does not parse keeps the old _versionPE but still
                // stores the ship code and returns true.
                if (foundCreoBase)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities that the
                    // file refers to.
                    doc.XmlResolver = null;
                    // Load throws on a missing or malformed file; the outer catch turns that into
                    // false.
                    doc.Load(xmlCreobaseFilename);
                    XmlNode rootNode = doc.SelectSingleNode("/PRODUCT");
                    String shipCode = rootNode.Attributes["shipcode"].InnerText.ToString();
                    String version = rootNode.Attributes["version"].InnerText.ToString();
                    String family = rootNode.Attributes["family"].InnerText.ToString();
                    String name = rootNode.Attributes["name"].InnerText.ToString();
                    String datecode = rootNode.Attributes["datecode"].InnerText.ToString();

                    try
                    {
                        Decimal versionPEDecimal;
                        // As in the other three branches, the invariant culture reads a dotted
                        // version such as "3.0" whatever the machine's regional separators. On
                        // failure _versionPE keeps its previous value.
                        if (Decimal.TryParse(version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out versionPEDecimal))
                        {
                            _versionPE = Decimal.ToDouble(versionPEDecimal);
                        }
                        else
                        {
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Problem encountered parsing version decimal");
                        }
                    }
                    catch (System.Exception e)
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Caught: " + e.ToString());

                        return false;
                    }
                    _CreoShipCode = shipCode;
                    return true;


                }
                else if (foundCreoBase_p)
                {
                    // Same handling for the creobase.p.xml path, which may point into a
                    // common-files subfolder after the scan above.
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlCreoBase_pFilename);
                    XmlNode rootNode = doc.SelectSingleNode("/PRODUCT");
                    String shipCode = rootNode.Attributes["shipcode"].InnerText.ToString();
                    String version = rootNode.Attributes["version"].InnerText.ToString();
                    String family = rootNode.Attributes["family"].InnerText.ToString();
                    String name = rootNode.Attributes["name"].InnerText.ToString();
                    String datecode = rootNode.Attributes["datecode"].InnerText.ToString();
                    try
                    {
                        Decimal versionPEDecimal;
                        if (Decimal.TryParse(version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out versionPEDecimal))
                        {
                            _versionPE = Decimal.ToDouble(versionPEDecimal);
                        }
                        else
                        {
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Problem encountered parsing version decimal");
                        }
                    }
                    catch (System.Exception e)
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Caught: " + e.ToString());
                        return false;
                    }

                    _CreoShipCode = shipCode;
                    return true;

                }
                //This case is for Creo 3.0 M100
                else if (foundCreoBasePExtra)
                {
                    // Same handling for creobase.p.xml directly under the common-files folder.
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlCreoBase_pPath);
                    XmlNode rootNode = doc.SelectSingleNode("/PRODUCT");
                    String shipCode = rootNode.Attributes["shipcode"].InnerText.ToString();
                    String version = rootNode.Attributes["version"].InnerText.ToString();
                    String family = rootNode.Attributes["family"].InnerText.ToString();
                    String name = rootNode.Attributes["name"].InnerText.ToString();
                    String datecode = rootNode.Attributes["datecode"].InnerText.ToString();
                    try
                    {
                        Decimal versionPEDecimal;
                        if (Decimal.TryParse(version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out versionPEDecimal))
                        {
                            _versionPE = Decimal.ToDouble(versionPEDecimal);
                        }
                        else
                        {
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Problem encountered parsing version decimal");
                        }
                    }
                    catch (System.Exception e)
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Caught: " + e.ToString());
                        return false;
                    }

                    _CreoShipCode = shipCode;
                    return true;

                }
                else if (foundCreoBaseExtra)
                {
                    // Same handling for creobase.xml under the common-files folder, the last file
                    // probe before the registry.
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlCreoBase_Path);
                    XmlNode rootNode = doc.SelectSingleNode("/PRODUCT");
                    String shipCode = rootNode.Attributes["shipcode"].InnerText.ToString();
                    String version = rootNode.Attributes["version"].InnerText.ToString();
                    String family = rootNode.Attributes["family"].InnerText.ToString();
                    String name = rootNode.Attributes["name"].InnerText.ToString();
                    String datecode = rootNode.Attributes["datecode"].InnerText.ToString();
                    try
                    {
                        Decimal versionPEDecimal;
                        if (Decimal.TryParse(version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out versionPEDecimal))
                        {
                            _versionPE = Decimal.ToDouble(versionPEDecimal);
                        }
                        else
                        {
                            if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Problem encountered parsing version decimal");
                        }
                    }
                    catch (System.Exception e)
                    {
                        if (reportDetectionInLog) MessageLogger.WriteMessageLineToLog("Caught: " + e.ToString());
                        return false;
                    }

                    _CreoShipCode = shipCode;
                    return true;

                }
            }
            catch (Exception e)
            {
                // Every exception ends detection with false; the text from ToString is discarded,
                // so nothing is logged even when reportDetectionInLog is true.
                e.ToString();

                return false;
            }
            return true;
        }


        /// <summary>
        /// Removes the plug-in PROTKDAT entry from config.pro, removes the registry append file and clears the Pro/E version environment variable.
        /// </summary>
        /// <param name="bIsAdminInstall">Admin install</param>
        /// <returns></returns>
        public bool unconfigureWB(bool bIsAdminInstall)
        {
            MessageLogger.WriteMessageLineToLog("Unconfigure Pro/E PlugIn");
            string awpRoot = ReleaseValues.GetAWPRoot();
            try
            {
                // Uses the same config.pro location as updateConfigFileWB, so it has to run with
                // the same install flags that were in effect at configure time.
                string configFileLocationStr = getConfigFileLocationWB();
                MessageLogger.WriteMessageLineToLog("Looking for config file path " + configFileLocationStr);
                if (configFileLocationStr.Length > 0)
                {
                    FileInfo protkConfigExists = new FileInfo(configFileLocationStr);

                    if (protkConfigExists.Exists)
                    {
                        MessageLogger.WriteMessageLineToLog("config file exists");
                        StreamReader configFileReader = new StreamReader(configFileLocationStr);
                        //reads the file to end and copies the data starting at position 0 to the end of the file. 
                        string configReadStr = configFileReader.ReadToEnd();
                        configFileReader.Close();
                        string protkDatLocation;
                        // The PROTKDAT text is rebuilt by the rules updateConfigFileWB used. If a
                        // flag or an environment variable such as HOME differs from configure
                        // time, the text differs and nothing is removed.
                        if (!_bIsNetworkInstall)
                        {
                            if (_bIsAdmin && !_bConfigForOnlyAdminUser)// admin install, admin usage
                            {
                                protkDatLocation = "PROTKDAT " + awpRoot + "\\aisol\\CADIntegration\\ProE\\ProEPages\\config\\WBPlugInPE.dat";
                            }
                            else//write to user's temp directory
                            {
                                if (Environment.GetEnvironmentVariable("HOME") != null)
                                {
                                    protkDatLocation = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else
                                {
                                    protkDatLocation = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                            }
                        }
                        else
                        {
                            if (_bIsAdminInstall && _bIsAdmin && !_bConfigForOnlyAdminUser)
                            {
                                // Unlike the configure path, detectPEVersion is not called first,
                                // so the common-files lookup uses whatever _CreoShipCode the most
                                // recent detection left.
                                String protkDatDir = getCommonFilesLocation(false) + "\\text";
                                if (PathIsWriteable(protkDatDir))
                                {
                                    protkDatLocation = "PROTKDAT " + protkDatDir + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else//launch from HOME because Common files must be on a read-only share
                                {
                                    if (Environment.GetEnvironmentVariable("HOME") != null)
                                    {
                                        protkDatLocation = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                    else
                                    {
                                        protkDatLocation = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                    }
                                }
                            }
                            else
                            {
                                if (Environment.GetEnvironmentVariable("HOME") != null)
                                {
                                    protkDatLocation = "PROTKDAT " + Environment.GetEnvironmentVariable("HOME") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                                else
                                {
                                    protkDatLocation = "PROTKDAT " + Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH") + "\\WBPlugInPE" + ReleaseValues.GetReleaseNumber() + ".dat";
                                }
                            }
                        }
                        MessageLogger.WriteMessageLineToLog("checking for contents " + protkDatLocation);
                        if (configReadStr.Contains(protkDatLocation))
                        {
                            MessageLogger.WriteMessageLineToLog("Found Match, removing");
                            // Only the first occurrence is removed, and only the text itself; the
                            // line breaks around it stay. Example: "A\nPROTKDAT X\nB" becomes
                            // "A\n\nB".
                            int removeIndex = configReadStr.IndexOf(protkDatLocation);
                            string configWriteStr = configReadStr.Remove(removeIndex, protkDatLocation.Length);
                            // Write rather than WriteLine, so no extra line break is added; the
                            // file is replaced with the edited text.
                            StreamWriter configFileWriter = new StreamWriter(configFileLocationStr);
                            configFileWriter.Write(configWriteStr);
                            configFileWriter.Close();
                        }
                    }
                }
                // Runs whenever nothing above threw, even if config.pro was missing. It deletes
                // the .Software append file, and the message it returns is not checked.
                registerDLL_PE(true);
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                return false;
            }
            try
            {
                // Setting a variable to null deletes it. The process copy goes first, then the
                // persistent copy under the same scope rule used when it was set.
                Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null);
                if (_bIsAdmin && !_bIsAdminInstall)
                {
                    System.Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null, EnvironmentVariableTarget.Machine);
                }
                else if (_bIsAdmin && _bIsAdminInstall && !_bConfigForOnlyAdminUser)
                {
                    System.Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null, EnvironmentVariableTarget.Machine);
                }
                else
                {
                    System.Environment.SetEnvironmentVariable(ReleaseValues.GetMelmedexPeWfVersionVariableName(), null, EnvironmentVariableTarget.User);
                }
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("Problem deleting " + ReleaseValues.GetMelmedexPeWfVersionVariableName());
                MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                // A failure here returns false, but the config.pro edit and the append-file
                // deletion above have already happened.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the ICEM protk.dat entry from the config.pro file.
        /// </summary>
        /// <param name="promifACNVal">Value of the promifACN environment variable.</param>
        /// <param name="bIsAdminInstall">Admin install</param>
        /// <returns></returns>
        public bool unconfigureICEM(string promifACNVal, bool bIsAdminInstall)
        {
            MessageLogger.WriteMessageLineToLog("Unconfigure Pro/E DCI");
            string awpRoot = ReleaseValues.GetAWPRoot();
            try
            {
                // Uses the same config.pro location as the WB methods, so the same install flags
                // decide which file is edited.
                string configFileLocationStr = getConfigFileLocationWB();
                MessageLogger.WriteMessageLineToLog("Looking for config file path " + configFileLocationStr);
                if (configFileLocationStr.Length > 0)
                {
                    FileInfo protkConfigExists = new FileInfo(configFileLocationStr);

                    if (protkConfigExists.Exists)
                    {
                        MessageLogger.WriteMessageLineToLog("config file exists");
                        StreamReader configFileReader = new StreamReader(configFileLocationStr);
                        //reads the file to end and copies the data starting at position 0 to the end of the file. 
                        string configReadStr = configFileReader.ReadToEnd();
                        configFileReader.Close();
                        string OS_name2 = "win64_amd";
                        // The line must match exactly, including the fixed OS folder name that
                        // updateDatFileICEM also uses.
                        string protkDatLocation = "PROTKDAT " + awpRoot + "\\icemcfd\\" + OS_name2 + "\\dif\\pro\\protk.dat";
                        MessageLogger.WriteMessageLineToLog("checking for contents " + protkDatLocation);
                        if (configReadStr.Contains(protkDatLocation))
                        {
                            MessageLogger.WriteMessageLineToLog("Found Match, removing");
                            int startRemoveIndex = configReadStr.IndexOf(protkDatLocation);
                            // endRemoveIndex minus startRemoveIndex equals the line's length, so
                            // exactly the matched text is removed, first occurrence only.
                            int endRemoveIndex = startRemoveIndex + protkDatLocation.Length;
                            MessageLogger.WriteMessageLineToLog("Start Index " + startRemoveIndex + "\nEnd Index " + endRemoveIndex + "\nFile Length" + configReadStr.Length + "\n");
                            configReadStr = configReadStr.Remove(startRemoveIndex, endRemoveIndex - startRemoveIndex);
                            using (StreamWriter outputFile = new StreamWriter(configFileLocationStr))
                            {
                                // WriteLine appends a line break, so the rewritten file ends with
                                // one more line break than the edited text.
                                outputFile.WriteLine(configReadStr);
                                outputFile.Flush();
                                outputFile.Close();
                            }
                        }
                        else
                        {
                            MessageLogger.WriteMessageLineToLog("No Match found for: " + protkDatLocation);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Backs up the Pro/E start (.psf) file and rewrites it to lower its NMSD_TIMEOUT value from 300 to 15 seconds.
        /// </summary>
        public void updatePSFFile()
        {
            // The .psf is expected next to the start script with the same name:
            // "D:\App\bin\start.bat" gives "D:\App\bin\start.psf". Replace changes every ".bat" in
            // the path, not only the extension.
            string psfPath = _PEStartPath.Replace(".bat", ".psf");
            MessageLogger.WriteMessageLineToLog("psfFilePath is " + psfPath);
            string backupPath;
            try
            {
                backupPath = psfPath + ".bak";
                // File.Copy without overwrite throws when the .bak already exists, and a missing
                // .psf throws too. Either way the method returns without editing, so the rewrite
                // happens only on a run that creates a new backup.
                File.Copy(psfPath, backupPath);
            }
            catch
            {
                return;
            }


            StreamReader psfReader = new StreamReader(psfPath);
            //reads the file to end and copies the data starting at position 0 to the end of the file. 
            string buffer = psfReader.ReadToEnd();

            psfReader.Close();
            // Only the exact text "ENV=NMSD_TIMEOUT=300" is changed; any other timeout value
            // stays. A read or write failure after the backup is not caught here and reaches the
            // caller.
            buffer = buffer.Replace("ENV=NMSD_TIMEOUT=300", "ENV=NMSD_TIMEOUT=15");
            File.WriteAllText(psfPath, buffer);
        }

        /// <summary>
        /// Removes the Creo.Software.XML registry append file.
        /// </summary>
        /// <param name="bConfigForOnlyAdminUser"></param>
        /// <returns></returns>
        public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser)
        {
            String registryPath;
            
            // The folder choice must match createMelvirenRegistryXML, or the delete looks in a
            // different folder from the one that was written. Network installs always use the
            // per-user folder.
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
            {
                // The shared folder lies under the install root's commonfiles\registry folder, in
                // the subfolder named by GetSystemDir.
                registryPath = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else if (_bIsAdmin && _bIsAdminInstall && !bConfigForOnlyAdminUser && !_bIsNetworkInstall)
            {
                registryPath = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else
            {
                registryPath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }
            // success only controls the success log. A missing file is logged and the method still
            // returns true, so callers see false only when File.Exists or Delete throws.
            bool success = true;

            // Only the .Software append file is deleted here.
            String creoXMLStr = registryPath + "\\append\\Creo.Software.XML";
            try
            {
                if (System.IO.File.Exists(creoXMLStr))
                {
                    System.IO.File.Delete(creoXMLStr);
                }
                else
                {
                    success = false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML CP  failed, file " + creoXMLStr + " does not exist");
                }
            }
            catch (System.Exception e)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteAnsregistryXML " + e.ToString());
                return false;
            }

            if (success)
            {
                MessageLogger.WriteMessageLineToLog("Successfully Removed: " + "\r\n\t"
                                                   + creoXMLStr);

            }
            return true;
        }


        /// <summary>
        /// Writes the registry append files that register the Pro/E plug-in.
        /// </summary>
        public bool createMelvirenRegistryXML(String peDllPathStr, bool bConfigForOnlyAdminUser)
        {
            // Writes two XML append files into one folder: a .Software file describing the plug-in
            // under the release key, and a .Component file mapping the plug-in library GUID to a
            // DLL location. Returns false if the DLL is missing, the user folder cannot be
            // prepared, or any write throws.
            try
            {
                // For the spatial case registerDLL_PE already checked this file; for the other two
                // DLLs this is the only existence check.
                if (!System.IO.File.Exists(peDllPathStr))
                {

                    MessageLogger.WriteMessageLineToLog("CP  Geometry Interface file " + peDllPathStr + " does not exist");
                    MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
                    MessageLogger.WriteMessageLineToLog("Aborting Registration");
                    return false;
                }
                String registryPath;
                // This folder choice must stay identical to deleteMelvirenRegistryXML's, or
                // removal will look in a different folder.
                if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
                {
                    registryPath = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
                }
                else if (_bIsAdmin && _bIsAdminInstall && !bConfigForOnlyAdminUser && !_bIsNetworkInstall)
                {
                    registryPath = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
                }
                else
                {
                    // Only the per-user append folder is prepared here. The shared folder is not
                    // created, so if it is missing, opening the writer below throws and the method
                    // returns false.
                    if (!checkCreateMelvirenUserRegAppendFolder())
                    {
                        return false;
                    }
                    registryPath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
                }

                String creoXMLStr = registryPath + "\\append\\Creo.Software.XML";
                try
                {
                    // false means overwrite, so each configure replaces the whole file rather than
                    // adding a second entry.
                    using (StreamWriter outputFile = new StreamWriter(creoXMLStr, false))
                    {
                        outputFile.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\" ?> ");
                        outputFile.WriteLine("<KEYS>");
                        outputFile.WriteLine("  <KEY ObjectName=\"SOFTWARE\" RegObjectType=\"0\">");
                        outputFile.WriteLine("    <KEYS>");
                        outputFile.WriteLine("      <KEY ObjectName=\"MELMEDEX, Inc.\" RegObjectType=\"0\">");
                        outputFile.WriteLine("        <KEYS>");
                        outputFile.WriteLine("          <KEY ObjectName=\"" + ReleaseValues.GetReleaseNumberV() + "\" RegObjectType=\"0\">");
                        outputFile.WriteLine("            <KEYS>");
                        outputFile.WriteLine("              <KEY ObjectName=\"CADIntegration\" RegObjectType=\"0\">");
                        outputFile.WriteLine("                <KEYS>");
                        outputFile.WriteLine("                  <KEY ObjectName=\"PlugIns\" RegObjectType=\"0\">");
                        outputFile.WriteLine("                    <KEYS>");
                        outputFile.WriteLine("                      <KEY ObjectName=\"ProEngineer\" RegObjectType=\"0\">");
                        outputFile.WriteLine("                        <VALUES>");
                        // The non-spatial set covers "*.prt;*.asm" with the DSPlugInPE ProgId; the
                        // spatial set adds the patterns "*.prt.*" and "*.asm.*" with the
                        // DSSpatialImport ProgId. The {0} in each ProgId is filled with
                        // GetReleaseNumber through WriteLine's format overload.
                        if (!_bUseSpatialReader)
                        {
                            outputFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.prt;*.asm\" ValueType=\"2\"/>");
                            outputFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"DSPlugInPE.DSPlugInObject.{0}\" ValueType=\"2\"/> ", ReleaseValues.GetReleaseNumber());
                            outputFile.WriteLine("                          <VALUE ObjectName=\"UseCADController\" Value=\"1\" ValueType=\"4\"/> ");
                            outputFile.WriteLine("                          <VALUE ObjectName=\"RunOutOfProc\" Value=\"0\" ValueType=\"4\"/>"); // this means it runs in the same process as MELMEDEX so you can debug, normally set this to 1
                        }
                        else
                        {
                            outputFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.prt;*.prt.*;*.asm;*.asm.*\" ValueType=\"2\"/>");
                            outputFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"DSSpatialImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                            outputFile.WriteLine("                          <VALUE ObjectName=\"UseCADController\" Value=\"0\" ValueType=\"4\"/> ");
                            outputFile.WriteLine("                          <VALUE ObjectName=\"RunOutOfProc\" Value=\"1\" ValueType=\"4\"/>");
                        }
                        outputFile.WriteLine("                        </VALUES>");
                        outputFile.WriteLine("                      </KEY>");
                        outputFile.WriteLine("                    </KEYS>");
                        outputFile.WriteLine("                  </KEY>");
                        outputFile.WriteLine("                </KEYS>");
                        outputFile.WriteLine("              </KEY>");
                        outputFile.WriteLine("            </KEYS>");
                        outputFile.WriteLine("          </KEY>");
                        outputFile.WriteLine("        </KEYS>");
                        outputFile.WriteLine("      </KEY>");
                        outputFile.WriteLine("    </KEYS>");
                        outputFile.WriteLine("  </KEY>");
                        outputFile.WriteLine("</KEYS>");

                        outputFile.Close();
                    }

                    String dllSettingsLocation;

                    // Uses the same version-3 threshold as the constructor and registerDLL_PE, but
                    // the folder is the fixed "winx64" name rather than GetSystemDir.
                    if(_versionPE>=3)
                        dllSettingsLocation = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\ProE\\winx64\\WBPlugInCreo3COM.dll";
                    else
                        dllSettingsLocation = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\ProE\\winx64\\WBPlugInPECOM.dll";


                    // Written in both reader modes, always with the DSPlugInPE ProgId and the key
                    // named by GetProEPlugInLibGuid.
                    String creoXMLSettingsStr = registryPath + "\\append\\Creo.Component.XML";
                    using (StreamWriter outputFile = new StreamWriter(creoXMLSettingsStr, false))
                    {
                        outputFile.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\" ?> ");
                        outputFile.WriteLine("<KEYS>");
                        outputFile.WriteLine("  <KEY ObjectName=\"COMPONENT_REGISTRY\" RegObjectType=\"0\">");
                        outputFile.WriteLine("    <KEYS>");
                        outputFile.WriteLine("      <KEY ObjectName=\"{0}\" RegObjectType=\"0\">", ReleaseValues.GetProEPlugInLibGuid());
                        outputFile.WriteLine("        <VALUES>");
                        outputFile.WriteLine("          <VALUE ObjectName=\"DllLocation\" Value=\"{0}\" ValueType=\"2\"/>", dllSettingsLocation);
                        outputFile.WriteLine("          <VALUE ObjectName=\"progid\" Value=\"DSPlugInPE.DSPlugInObject.{0}\" ValueType=\"2\"/> ", ReleaseValues.GetReleaseNumber());
                        outputFile.WriteLine("        </VALUES>");
                        outputFile.WriteLine("      </KEY>");
                        outputFile.WriteLine("    </KEYS>");
                        outputFile.WriteLine("  </KEY>");
                        outputFile.WriteLine("</KEYS>");
                        outputFile.Close();
                    }
                }
                catch (System.Exception e)
                {
                    MessageLogger.WriteMessageLineToLog("Exception " + e.ToString());
                    return false;
                }

                // Reached only after both files were written and closed.
                MessageLogger.WriteMessageLineToLog("Successfully Created " + creoXMLStr);
                return true;
            }
            catch (Exception ex)
            {
                // The outer catch covers the DLL check, the user-folder preparation and the path
                // building; any of them throwing returns false.
                MessageLogger.WriteMessageLineToLog("Exception " + ex.ToString());
                return false;
            }
        }
    }
}
