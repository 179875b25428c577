/*
 * Detects an installed Inventor release through the local machine registry, and configures or
 * unconfigures its plug-in by running regsvr32 silently on a DLL under the product root. The
 * constructor captures the admin, admin-install and network-install flags and the package state.
 * deleteMelvirenRegistryXML uses the flags to pick a machine-wide or per-user registry folder, and
 * registerDLL_AI uses the network flag to stretch its timeout. After a registration run that exits
 * with zero, registerDLL_AI writes the configured flags into the stored package state. Outcomes
 * are logged, and registration reports failures through its returned localized message.
 */
using System;
using Melmedex.Utilities;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;

namespace CADConfigurationUtility
{
    /// <summary>
    /// Holds the install-context flags given at construction; the methods below read them and never
    /// change them.
    /// </summary>
    class AIConfig : CADConfig
    {
        bool _bIsAdmin;
        bool _bIsAdminInstall;
        bool _bIsNetworkInstall;
        /// <summary>
        /// Package state handed to the constructor by ref; registerDLL_AI sets its
        /// InventorConfigured and InventorReader flags after a run that exits with zero.
        /// </summary>
        InstalledConfiguredPackages _packageConfigState;

        public AIConfig( bool bIsAdmin, bool bIsAdminInsall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState )
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInsall;
            _bIsNetworkInstall = bIsNetworkInstall;
            _packageConfigState = packageConfigState;
        }


        /// <summary>
        /// Probes keys from RegistryVersion24.0 down to RegistryVersion14.0 and stops at the first
        /// one that opens, so only the newest present release is logged. Example: version 24.0
        /// prints as "24", has no dot, becomes "RegistryVersion24.0", and a hit logs 2000 + 24 - 4
        /// = 2020.
        /// </summary>
        public bool IsInventorInstalled()
        {
            bool bRetVal = false;
            // Stepping a double by whole units keeps the values exact, and the !bRetVal test ends
            // the loop right after a match.
            for (double version = 24.0; version >= 14.0 && !bRetVal; --version)
            {
                string regString = @"SOFTWARE\Autodesk\Inventor\RegistryVersion" + version;
                // For the whole-number values this loop produces, the text never holds a dot, so
                // ".0" is always appended.
                if ( !regString.Contains( "."))
                {
                    regString = regString + ".0";
                }

                // Opened read-only; a missing key yields null rather than an exception, and the
                // handle is closed at once because only the key's existence matters.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(regString, false);
                if (key != null)
                {
                    key.Close();
                    bRetVal = true;
                    MessageLogger.WriteMessageLineToLog("Detected Inventor Registry for version " +  (2000.0 + version - 4.0).ToString() );
                }
                    
              

            }
            if (!bRetVal)
            {
                MessageLogger.WriteMessageLineToLog("No valid Inventor installation detected");

            }
            return bRetVal;
        }
        /// <summary>
        /// Builds the same key names by appending ".0" directly, so it gives the same answer and
        /// log lines as the overload above.
        /// </summary>
        public bool IsInventorInstalled(string logFilePath)
        {
            bool bRetVal = false;
            for (double version = 24.0; version >= 14.0 && !bRetVal; --version)
            {
                string regString = @"SOFTWARE\Autodesk\Inventor\RegistryVersion" + version + ".0";


                RegistryKey key = Registry.LocalMachine.OpenSubKey(regString, false);
                if (key != null)
                {
                    key.Close();
                    bRetVal = true;
                    MessageLogger.WriteMessageLineToLog("Detected Inventor Registry for version " + (2000.0 + version - 4.0).ToString());
                }



            }
            if (!bRetVal)
            {
                MessageLogger.WriteMessageLineToLog("No valid Inventor installation detected");

            }
            return bRetVal;
        }
        /// <summary>
        /// The path is the product root, then \aisol\CADIntegration\Inventor\, then the system
        /// directory, then DSPlugInAICOM.dll; both variable parts come from ReleaseValues.
        /// </summary>
        public string getDllPath(bool bForceInventor2010)
        {
            return ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\Inventor\\" + ReleaseValues.GetSystemDir() + "\\DSPlugInAICOM.dll";
        }

        /// <summary>
        /// Chooses between the two plug-in ProgIDs; true selects the spatial-import object.
        /// </summary>
        public string getProgId(bool bConfigureAISpatial)
        {
            if (bConfigureAISpatial == false)
            {
                return "DSPlugInAI4.DSPlugInObject";
            }
            else
            {
                return "DSSpatialImport.DSPlugInObject";
            }
        }

        /// <summary>
        /// Deletes Inventor.Software.XML from the append subfolder of the chosen registry folder.
        /// Returns true when the file was deleted and also when it was absent, which is only
        /// logged; only an exception gives false.
        /// </summary>
        public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser)
        {
            string registryFolder;
            // The machine-wide folder is used for an admin on a plain machine install, or for an
            // admin install not limited to the admin user. Any network install, any non-admin, and
            // an admin-only admin install use the per-user folder. Example: admin=true,
            // adminInstall=true, configForOnlyAdminUser=true goes to the per-user folder.
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)      // Admin user machine install
            {
                registryFolder = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else if ((_bIsAdmin) && (_bIsAdminInstall) && (!bConfigForOnlyAdminUser) && !_bIsNetworkInstall)
            {
                registryFolder = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else
            {
                registryFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }


            // bSuccess only decides whether the success line is logged, not what is returned.
            bool bSuccess = true;
            string xmlAppendFile = registryFolder + @"\append\Inventor.Software.XML";
            try
            {
                if (System.IO.File.Exists(xmlAppendFile))
                {
                    System.IO.File.Delete(xmlAppendFile);
                }
                else
                {
                    bSuccess = false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML Inventor failed, file " + xmlAppendFile + " does not exist");
                }
            }

            catch (System.Exception E)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML " + E.ToString());
                return false;
            }
            if (bSuccess)
            {
                 MessageLogger.WriteMessageLineToLog("Successfully Removed: \r\n\t" + xmlAppendFile);
            }

            return true;
        }

        /// <summary>
        /// Registers the plug-in DLL through regsvr32, or unregisters it when _bUnconfigure is
        /// true, and returns the message for the outcome. Failures return early with CONFIG_FAIL or
        /// UNCONFIG_FAIL text; timeouts and nonzero exit codes add REG_ERR. Only a zero exit code
        /// reaches the state update at the end.
        /// </summary>
        public string registerDLL_AI(bool _bUnconfigure, bool bForceInventor2010)
        {
            MessageLogger.WriteMessageLineToLog("----------------------------------------------------------------------");
            string retStr;
            // regsvr32 is taken from the system32 folder under the Windows directory named by
            // WINDIR.
            string regPath = System.Environment.GetEnvironmentVariable("WINDIR") + @"\system32\regsvr32.exe";
            string awpDLL = getDllPath(bForceInventor2010); 

            try
            {
                Process p = new Process();

                p.StartInfo.FileName = regPath;

                // No shell and no window keep the run hidden; UseShellExecute must be false for
                // the stream redirects to be allowed.
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;

                // /s suppresses regsvr32's dialogs; /u unregisters.
                if (_bUnconfigure)
                {
                    p.StartInfo.Arguments = " /s /u \"" + awpDLL;
                }
                else
                {
                    p.StartInfo.Arguments = " /s \"" + awpDLL;
                }

                int timeOutValue;
                try
                {
                    p.Start();
                    // 30000 ms is 30 s; network installs get ten times that, 300000 ms or 5
                    // minutes.
                    timeOutValue = 30000;
                    if (_bIsNetworkInstall)
                    {
                        timeOutValue = timeOutValue * 10;
                    }

                    // On timeout p.Close only releases the handle and does not stop regsvr32; the
                    // result is reported with REG_ERR.
                    if (p.WaitForExit(timeOutValue) == false)
                    {
                        MessageLogger.WriteMessageLineToLog("AI  Workbench PlugIn failed registration Timeout");
                        p.Close();
                        if (_bUnconfigure)
                        {
                            retStr = "AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        else
                        {
                            retStr = "AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }

                        return retStr;
                    }
                }

                catch (System.Exception e)
                {
                    // Start failures, such as regsvr32 not being found, land here and return plain
                    // CONFIG_FAIL or UNCONFIG_FAIL text without REG_ERR.
                    MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());

                    if (_bUnconfigure)
                    {
                        Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"), true);
                        retStr = "AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL");
                    }
                    else
                    {
                        Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"), true);
                        retStr = "AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL");
                    }
                    return retStr;
                }

                int nCode;
                try
                {
                    // regsvr32 exits with 0 on success; any other code is reported as a
                    // registration error.
                    nCode = p.ExitCode;
                    MessageLogger.WriteMessageLineToLog("Windows Register " + awpDLL);
                    MessageLogger.WriteMessageLineToLog("AI Registration ExitCode " + nCode + " -- expecting 0");
                   
                    if (nCode != 0)
                    {
                        if (_bUnconfigure)
                        {
                            Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                            retStr = "AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");

                        }
                        else
                        {
                            Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                            retStr = "AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");

                        }
                        return retStr;
                    }
                }

                catch
                {

                    // Any exception while reading the exit code is treated like a timeout and
                    // reported with REG_ERR.
                    MessageLogger.WriteMessageLineToLog("AI registration timeout waiting for exitCode");
                   
                    if (_bUnconfigure)
                    {
                        Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                        retStr = "AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                    }
                    else
                    {
                        Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                        retStr = "AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                    }

                    return retStr;


                }


            }

            catch (System.Exception e)
            {
                // Catches anything thrown outside the inner handlers, such as while building the
                // Process.
                MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                MessageLogger.WriteMessageLineToLog("AI\t\t\tFailed");

                if (_bUnconfigure)
                {
                    Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"), true);
                    retStr = "AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL");
                }
                else
                {
                    Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"), true);
                    retStr = "AI  Workbench PlugIn" + getLocalizedString("CONFIG_FAIL");
                }
                return retStr;
            }
             
            // Reached only after a zero exit code. InventorReader is cleared for both actions,
            // while InventorConfigured follows the action.
            if (_bUnconfigure)
            {
                Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_SUCCESS"), true);
                retStr = "AI  Workbench PlugIn" + getLocalizedString("UNCONFIG_SUCCESS");
                _packageConfigState.InventorConfigured = false;
                _packageConfigState.InventorReader = false;
            }
            else
            {
                Console.WriteLine("AI  Workbench PlugIn" + getLocalizedString("CONFIG_SUCCESS"), true);
                retStr = "AI  Workbench PlugIn" + getLocalizedString("CONFIG_SUCCESS");
                _packageConfigState.InventorConfigured = true;
                _packageConfigState.InventorReader = false;
            }

            return retStr;
          
            
        }
     

     
    }
}
