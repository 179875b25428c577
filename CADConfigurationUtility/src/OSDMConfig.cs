/*
 * Configures and unconfigures a COM add-in for a CAD application on the local machine.
 * updateCfgFile looks up the application's install folder in the machine registry and then writes
 * or deletes an XML add-in descriptor in that folder. registerDLL runs regsvr32 silently on the
 * plug-in DLL. When regsvr32 succeeds, it records the new configured state in the package-state
 * object passed to the constructor. deleteMelvirenRegistryXML removes an XML file from a folder
 * chosen by the install-mode flags. The methods do not call one another, so the caller sets their
 * order; the file steps report success as a bool, while registration returns a localized status
 * string.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
namespace CADConfigurationUtility
{
    /// <summary>
    /// The three flags and the package-state object are fixed at construction. _bIsAdminInstall is
    /// read only when choosing the folder in deleteMelvirenRegistryXML. _bIsNetworkInstall affects
    /// both that choice and the regsvr32 timeout.
    /// </summary>
    class OSDMConfig : CADConfig
    {
        bool _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall;
        /// <summary>
        /// Only registerDLL writes to this object, setting CoCreateConfigured after a successful
        /// register or unregister.
        /// </summary>
        InstalledConfiguredPackages _packageConfigState = null;

        public OSDMConfig(bool bIsAdmin, bool bIsAdminInsall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInsall;
            _bIsNetworkInstall = bIsNetworkInstall;
            _packageConfigState = packageConfigState;
        }

        /// <summary>
        /// Gives the same DLL location that registerDLL passes to regsvr32, but without the closing
        /// quote that registerDLL appends.
        /// </summary>
        public string getDllPath()
        {
           return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\OneSpaceDesigner2006\" + ReleaseValues.GetSystemDir() + @"\DSPlugInOSD2006COM.dll";
        }

        /// <summary>
        /// Works in two phases: a registry lookup to find the target folder, then creating or
        /// deleting the descriptor. It returns false when the base key is missing or any step
        /// throws. It returns true when configuring over an existing file and when unconfiguring
        /// with no file present.
        /// </summary>
        public bool updateCfgFile(bool _bUnconfigure)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            string cfgFilePath;
            string cfgKeyPath = @"Software\CoCreate\SolidDesigner";
            RegistryKey k;

            try
            {
                k = Registry.LocalMachine.OpenSubKey(cfgKeyPath);
                if (k == null)
                {
                    MessageLogger.WriteMessageLineToLog("Couldn't open CoCreate registry " + cfgKeyPath + ",  product not installed");
                    return false;
                }
                // The base key only names the installed version. If LastInstalledVersion holds V,
                // the next key opened is the base path plus \V, and the install folder is read
                // from there.
                cfgKeyPath = cfgKeyPath + @"\" + (string)k.GetValue("LastInstalledVersion");
                k.Close();

                // If the version subkey is missing, k is null here and the next line throws. The
                // catch below then logs the failure and returns false.
                k = Registry.LocalMachine.OpenSubKey(cfgKeyPath);
                // PathName is joined with no separator, so the stored path must already end with a
                // backslash. The folder name ends with the release number, giving each release its
                // own add-in folder.
                cfgFilePath = (string)k.GetValue("PathName") + @"personality\sd_customize\Addins\MELMEDEX" + ReleaseValues.GetReleaseNumberV();
                // The folder is created only when configuring; unconfiguring leaves it alone
                // whether or not it exists.
                if (!_bUnconfigure && !Directory.Exists(cfgFilePath))
                {
                    Directory.CreateDirectory(cfgFilePath);
                }

                cfgFilePath = cfgFilePath + @"\DSPlugInOSD2006COM.cfg";
                k.Close();
            }
            catch
            {
                MessageLogger.WriteMessageLineToLog("Couldn't open CoCreate registry " + cfgKeyPath);
                return false;
            }

            try
            {
                // When configuring, an existing file is left as it is, so changes to the text
                // below reach only machines where the file does not yet exist. Unconfiguring
                // never creates it.
                if (!File.Exists(cfgFilePath) && !_bUnconfigure)
                {
                    //If not exist, create it
                    using (StreamWriter sw = new StreamWriter(cfgFilePath))
                    {
                        // The descriptor names the generic ProgID and a versioned ProgID that
                        // carries the release number. Together these let several releases be
                        // registered with the CAD application side by side.
                        sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                        sw.WriteLine("<AddinConfig>");

                        sw.WriteLine("\t<ProgID>");
                        sw.WriteLine("\t\tDSPlugInOSDCOM.DSPlugInObject");
                        sw.WriteLine("\t</ProgID>");

                        sw.WriteLine("");
                        sw.WriteLine("\t<!-- This is required for supporting multiple versions -->");
                        sw.WriteLine("\t<VersionProgID>");
                        sw.WriteLine("\t\tDSPlugInOSD.DSPlugInObject.{0}", ReleaseValues.GetReleaseNumber());
                        sw.WriteLine("\t</VersionProgID>");

                        sw.WriteLine("");
                        sw.WriteLine("\t<!-- User-friendly name for addin -->");
                        sw.WriteLine("\t<ModuleName>");
                        sw.WriteLine("\t\tMELMEDEX " + ReleaseValues.GetReleaseNumberFormatted());
                        sw.WriteLine("\t</ModuleName>");

                        sw.WriteLine("");
                        sw.WriteLine("\t<!-- User-friendly description for addin -->");
                        sw.WriteLine("\t<Description>");
                        sw.WriteLine("\t\tGeometry Interface for MELMEDEX Workbench {0}", ReleaseValues.GetReleaseNumber());
                        sw.WriteLine("\t</Description>");

                        sw.WriteLine("");
                        sw.WriteLine("\t<!-- true if addin runs without UI -->");
                        sw.WriteLine("\t<CommandLineSafe>");
                        sw.WriteLine("\t\ttrue");
                        sw.WriteLine("\t</CommandLineSafe>");

                        sw.WriteLine("");
                        sw.WriteLine("</AddinConfig>");
                    }
                }
                else
                {
                    // This branch is reached both when unconfiguring and when configuring over an
                    // existing file; in the second case nothing is done.
                    if (_bUnconfigure)
                    {
                        try
                        {
                            // File.Delete does not throw when the file is absent, so unconfiguring
                            // an already-removed descriptor still returns true.
                            File.Delete(cfgFilePath);
                        }
                        catch (Exception e)
                        {
                            // This inner catch logs the exception text and returns before the
                            // outer catch can log its generic message.
                            MessageLogger.WriteMessageLineToLog("exception " + e.ToString());
                            return false;
                        }
                    }
                }
            }
            catch
            {
                MessageLogger.WriteMessageLineToLog("CED\t\t\tFailed:  Unable to update CFG file");
                return false;
            }

            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            return true;
        }

        /// <summary>
        /// Returns false only when checking or deleting throws. A missing file is logged but still
        /// counts as success.
        /// </summary>
        public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser)
        {
            String melvirenFolderLocation;
            // A plain admin install that is not on the network uses the shared folder under the
            // install root. An admin-install run also uses it, unless it is set up only for the
            // admin user or is a network install. For example, admin, admin install, admin-only
            // and not network falls through to the per-user folder.
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
            {
                melvirenFolderLocation = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
            }
            else if (_bIsAdmin && _bIsAdminInstall && !bConfigForOnlyAdminUser && !_bIsNetworkInstall)
            {
                melvirenFolderLocation = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
            }
            else
            {
                melvirenFolderLocation = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }

            // bDeleted only decides whether the success line is logged; it does not change the
            // return value.
            bool bDeleted = true;
            const string MELMEDEX_XML_REGISTRY_DELETE_INBOX_INSTALL = @"\append\CreoElementsDirect.Software.XML";
            string melvirenFileName = melvirenFolderLocation + MELMEDEX_XML_REGISTRY_DELETE_INBOX_INSTALL;
            try
            {
                if (System.IO.File.Exists(melvirenFileName))
                {
                    System.IO.File.Delete(melvirenFileName);
                }
                else
                {
                    bDeleted = false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML failed, file {0} does not exist " + melvirenFileName);
                }
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML {0} " + e.ToString());
                return false;
            }

            if (bDeleted)
                MessageLogger.WriteMessageLineToLog("Successfully Removed: {0} " + melvirenFileName);

            return true;
        }

        public string getProgId()
        {
            return "DSPlugInOSD.DSPlugInObject";
        }

        /// <summary>
        /// Runs regsvr32 on the plug-in DLL and returns a console-ready status text. Every failure
        /// path, whether a timeout, an exception or a nonzero exit code, returns early with a
        /// failure message. Only a zero exit code reaches the end, where the shared configured
        /// state is updated.
        /// </summary>
        public string registerDLL(bool _bUnconfigure)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            string strReturn;
            string regExe = Environment.GetEnvironmentVariable("WINDIR") + @"\system32\regsvr32.exe";
            // The trailing escaped quote closes the path. The argument strings below supply the
            // opening quote, so the whole DLL path reaches regsvr32 as one quoted argument even if
            // it contains spaces.
            string strDllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\OneSpaceDesigner2006\" + ReleaseValues.GetSystemDir() + "\\DSPlugInOSD2006COM.dll\"";

            try
            {
                Process regProcess = new Process();
                regProcess.StartInfo.FileName = regExe;
                regProcess.StartInfo.RedirectStandardInput = true;
                regProcess.StartInfo.RedirectStandardOutput = true;
                regProcess.StartInfo.CreateNoWindow = true;
                regProcess.StartInfo.UseShellExecute = false;
                if (_bUnconfigure)
                {
                    // /s suppresses regsvr32's message boxes, and /u switches it from registering
                    // to unregistering.
                    regProcess.StartInfo.Arguments = " /s /u \"" + strDllPath;
                }
                else
                {
                    regProcess.StartInfo.Arguments = " /s \"" + strDllPath;
                }

                int processTimeOut;
                try
                {
                    regProcess.Start();
                    // The wait is 30000 ms by default. For a network install it becomes 30000 × 4
                    // = 120000 ms, two minutes.
                    processTimeOut = 30000;
                    if (_bIsNetworkInstall)
                    {
                        processTimeOut = processTimeOut * 4;
                    }

                    // WaitForExit returns false when the process is still running after the
                    // timeout. This case is reported as a failure without reading the exit code.
                    if (!regProcess.WaitForExit(processTimeOut))
                    {
                        //Just in case
                        MessageLogger.WriteMessageLineToLog(@"\ WorkBench\t\t\Registration of DSPlugInOSD2006COM.dll " + " Failed;  Process Failed to exit within timeout" + @"\n\n");
                        if (_bUnconfigure)
                        {
                            System.Console.WriteLine(@"CED  WorkBench" + getLocalizedString("UNCONFIG_FAIL"));
                            strReturn = @"CED  WorkBench" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        else
                        {
                            System.Console.WriteLine(@"CED  WorkBench" + getLocalizedString("CONFIG_FAIL"));
                            strReturn = @"CED  WorkBench" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        return strReturn;
                    }
                }
                catch (Exception e)
                {
                    MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                    MessageLogger.WriteMessageLineToLog("CED\t\t\tFailed");
                    if (_bUnconfigure)
                    {
                        System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"));
                        strReturn = "CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL");
                    }
                    else
                    {
                        System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"));
                        strReturn = "CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL");
                    }
                    return strReturn;
                }

                try
                {
                    // regsvr32 exits with 0 on success. Any other code is reported as a
                    // registration error with the REG_ERR text appended.
                    int exitCode = regProcess.ExitCode;
                    MessageLogger.WriteMessageLineToLog("CED Registration ExitCode " + exitCode + " -- expecting 0");
                    if (exitCode != 0)
                    {
                        if (_bUnconfigure)
                        {
                            System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                            strReturn = "CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        else
                        {
                            System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                            strReturn = "CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                        }
                        return strReturn;
                    }
                }
                catch (Exception e)
                {
                    MessageLogger.WriteMessageLineToLog("exception caught of type " + e.ToString());
                    MessageLogger.WriteMessageLineToLog("CED registration timeout waiting for exitCode");
                    if (_bUnconfigure)
                    {
                        System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                        strReturn = "CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                    }
                    else
                    {
                        System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR"));
                        strReturn = "CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL") + " -- " + getLocalizedString("REG_ERR");
                    }
                    return strReturn;
                }
            }
            catch
            {
                MessageLogger.WriteMessageLineToLog("CED Workbench PlugIn\t\t\tFailed");

                if (_bUnconfigure)
                {
                    System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL"));
                    strReturn = "CED Workbench PlugIn" + getLocalizedString("UNCONFIG_FAIL");
                }
                else
                {
                    System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL"));
                    strReturn = "CED Workbench PlugIn" + getLocalizedString("CONFIG_FAIL");
                }
                return strReturn;
            }

            //Success
            MessageLogger.WriteMessageLineToLog("CED Workbench PlugIn\t\t\tSuccess");
            // The configured flag mirrors the action that just succeeded: false after
            // unregistering and true after registering. It is left unchanged on every failure
            // path.
            if (_bUnconfigure)
            {
                System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("UNCONFIG_SUCCESS"));
                strReturn = "CED Workbench PlugIn" + getLocalizedString("UNCONFIG_SUCCESS");
                _packageConfigState.CoCreateConfigured = false;
            }
            else
            {
                System.Console.WriteLine("CED Workbench PlugIn" + getLocalizedString("CONFIG_SUCCESS"));
                strReturn = "CED Workbench PlugIn" + getLocalizedString("CONFIG_SUCCESS");
                _packageConfigState.CoCreateConfigured = true;
            }

            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            return strReturn;
        }
    }
}
