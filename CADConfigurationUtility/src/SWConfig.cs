/*
 * Configures or unconfigures the SolidWorks Workbench plug-in by registering its COM DLL with
 * regsvr32, and removes the SolidWorks software XML from the registry folder. The constructor
 * stores the admin, admin-install and network-install flags. These flags choose the registration
 * timeout and which folder holds the XML. getDllPath and registerWbDll build the same DLL path
 * from the install root, system folder and release number. registerWbDll reports each outcome as a
 * localized message string and writes it to the console. On success it also updates the SolidWorks
 * flags in the package state given to the constructor.
 */
using Melmedex.Utilities.Registry;
using System;
using System.Diagnostics;
using System.IO;

namespace CADConfigurationUtility
{
    class SWConfig : CADConfig
    {
        private bool _bIsAdmin;
        private bool _bIsAdminInstall;
        private bool _bIsNetworkInstall;
        /// <summary>
        /// Package state taken from the constructor; registerWbDll sets its SolidWorksConfigured
        /// and SolidWorksReader only after regsvr32 exits with 0.
        /// </summary>
        private InstalledConfiguredPackages _packageConfigState;

        public SWConfig(bool bIsAdmin, bool bIsAdminInsall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInsall;
            _bIsNetworkInstall = bIsNetworkInstall; 
            _packageConfigState = packageConfigState;
        }
        /// <summary>
        /// Builds root\aisol\CADIntegration\SolidWorks\systemdir\WBreleasePlugInSWCOM.dll without
        /// quotes; registerWbDll builds the same path for its command line.
        /// </summary>
        public string getDllPath()
        {
            return ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\SolidWorks\\" + ReleaseValues.GetSystemDir() + "\\WB" + ReleaseValues.GetReleaseNumber() + "PlugInSWCOM.dll";
        }

        /// <summary>
        /// Chooses the COM ProgID: the Workbench plug-in object by default, or the spatial import
        /// object when bConfigureSWSpatial is true.
        /// </summary>
        public string getProgId(bool bConfigureSWSpatial)
        {
            if (!bConfigureSWSpatial)
                return "WBPlugInSW.DSPluginObject";
            else
                return "DSSpatialImport.DSPlugInObject";
        }

        /// <summary>
        /// Runs regsvr32 silently on the plug-in DLL, registering it, or unregistering it when
        /// bUnconfigure is true, and returns a localized status string; every failure path returns
        /// a CONFIG_FAIL or UNCONFIG_FAIL message instead of throwing.
        /// </summary>
        public string registerWbDll(bool bUnconfigure)
        {
            // regsvr32 is taken from system32 under the WINDIR folder, not looked up on the PATH.
            string regsvr32Path = Environment.GetEnvironmentVariable("WINDIR") + "\\system32\\regsvr32.exe";
            // The path ends with a closing quote and the Arguments below add the opening one, so
            // regsvr32 receives the DLL path as one quoted argument even when it contains spaces.
            string swPluginPath = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\SolidWorks\\" + ReleaseValues.GetSystemDir() + "\\WB" + ReleaseValues.GetReleaseNumber() + "PlugInSWCOM.dll\"";
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = regsvr32Path;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.CreateNoWindow = true;
                // Redirecting the streams requires UseShellExecute to be false; CreateNoWindow
                // hides the console, and the /s switch below suppresses regsvr32's message boxes.
                proc.StartInfo.UseShellExecute = false;
                if(bUnconfigure)
                    proc.StartInfo.Arguments = " /s /u \"" + swPluginPath;
                else
                    proc.StartInfo.Arguments = " /s \"" + swPluginPath;
                //start the process   
                try
                {
                    proc.Start();
                    // Timeout in milliseconds: 30000 (30 seconds) normally; a network install
                    // multiplies it by 4 to 120000 (2 minutes).
                    int timeoutReg = 30000;
                    if (_bIsNetworkInstall)
                        timeoutReg = timeoutReg * 4;
                    // If regsvr32 has not exited when the timeout runs out, it is left running and
                    // the call fails with REG_ERR appended to the message.
                    if (!proc.WaitForExit(timeoutReg))
                    {
                        MessageLogger.WriteMessageLineToLog("SW WorkBench\\t\\t\\Registration of WB" + ReleaseValues.GetReleaseNumber() + "PlugInSWCOM.dll Failed;  Process Failed to exit within timeout\n\n");
                        if (bUnconfigure)
                        {
                            Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"));
                            return "SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        else
                        {
                            Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"));
                            return "SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                    }
                    
                }
                catch (Exception err)
                {
                    // A failure to start or wait on the process returns the plain failure message,
                    // without REG_ERR.
                    MessageLogger.WriteMessageLineToLog("exception caught of type " + err.ToString());
                    MessageLogger.WriteMessageLineToLog("SW\t\t\tFailed");
                    if (bUnconfigure)
                    {
                        Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"));
                        return "SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL");
                    }
                    else
                    {
                        Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"));
                        return "SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL");
                    }
                }
                try
                {
                    int exitCode;
                    // regsvr32 returns 0 on success; any other exit code is reported as a
                    // registration error.
                    exitCode = proc.ExitCode;
                    MessageLogger.WriteMessageLineToLog("SW Registration ExitCode " + exitCode + "  -- expecting 0");
                    if (exitCode != 0)
                    {
                        if (bUnconfigure)
                        {
                            Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                            return "SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        else
                        {
                            Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                            return "SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                    }
                }
                catch
                {
                    // Any exception while reading the exit code is reported the same way as a
                    // non-zero code.
                    MessageLogger.WriteMessageLineToLog("SW registration timeout waiting for exitCode");
                    if (bUnconfigure)
                    {
                        Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                        return "SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                    }
                    else
                    {
                        Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                        return "SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                    }
                }

            }
            catch (Exception err)
            {
                // This outer catch covers failures outside the inner try blocks, such as building
                // the process start info.
                MessageLogger.WriteMessageLineToLog("exception caught of type " + err.ToString());
                MessageLogger.WriteMessageLineToLog("SW\t\t\tConfigure Failed");
                if (bUnconfigure)
                {
                    Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"));
                    return "SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL");
                }
                else
                {
                    Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"));
                    return "SW  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL");
                }
            }

            // Reached only when regsvr32 exited with 0 within the timeout. Both branches clear
            // SolidWorksReader; configure sets SolidWorksConfigured and unconfigure clears it.
            if (bUnconfigure)
            {
                Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_SUCCESS"));
                _packageConfigState.SolidWorksConfigured = false;
                _packageConfigState.SolidWorksReader = false;
                return "SW  Workbench PlugIn" + getLocalizedString("UNCONFIG_SUCCESS");
            }
            else
            {
                Console.WriteLine("SW  Workbench PlugIn" + getLocalizedString("CONFIG_SUCCESS"));
                _packageConfigState.SolidWorksConfigured = true;
                _packageConfigState.SolidWorksReader = false;
                return "SW  Workbench PlugIn" + getLocalizedString("CONFIG_SUCCESS");
            }
        }

        /// <summary>
        /// The folder choice matches TeamcenterConfig.deleteMelvirenRegistryXML. An admin doing a
        /// non-network install, or an admin install that is not for the admin only, uses the shared
        /// registry folder under the install root. Every other case uses the per-user folder.
        /// </summary>
        public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser)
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

            bool IsSuccess=true;
            // The file removed is append\SolidWorks.Software.XML inside the folder chosen above.
            string SoftwareXMLpath = XMLDir+ "\\append\\SolidWorks.Software.XML";
            
           
            try
            {
                // A missing file is only logged. IsSuccess becomes false, so no success line is
                // written, but the method still returns true. Only an exception from the check or
                // the delete returns false.
                if (File.Exists(SoftwareXMLpath))
                {
                    File.Delete(SoftwareXMLpath);
                }
                else
                {
                    IsSuccess=false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML SW failed, file "+SoftwareXMLpath+" does not exist");
                }
            }
            catch(Exception ex)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML "+ex.ToString());
              return false;
            }
            if(IsSuccess) MessageLogger.WriteMessageLineToLog("Successfully Removed: \r\n\t"+SoftwareXMLpath);
            return true;
        }
    }
}
