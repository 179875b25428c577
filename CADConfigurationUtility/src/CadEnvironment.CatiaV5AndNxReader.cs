using System;
using System.IO;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using Microsoft.Win32;

namespace CADConfigurationUtility
{

    /// Class <c>CadEnvironment</c> provides the interface to configure the selected CAD WB plug in 
    /// for all detected cad tool installations
    /// and the reader for NX
    /// and is the visibility to the installer 
    public partial class CadEnvironment
    {



        /// <summary>
        /// Primary CAD Configuration Utility Utility Entry points per CAD Type.  Depending on calling arguments, will register/unregister DLLs to support
        /// CAD WB and/or Readers.
        /// </summary>
        /// <param name="bUnconfigure"></param>
        public void registerCatiaV5CapriDlls(bool bUnconfigure, bool bIsAdmin, bool bIsAdminInstall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            // The install-type flags are stored in fields before anything else because
            // deleteMelvirenRegistryXML reads the fields, not these parameters.
            _bIsAdminInstall = bIsAdminInstall;
            _bIsNetworkInstall = bIsNetworkInstall;

            // Nothing is registered or removed unless the CADNexusV3 key is present; without it
            // only a not-configured line is logged and shown.
            if (this.determineCadNexusInstalled())
            {
                string catiaV5DllPath = ReleaseValues.GetAWPRoot()+ "\\aisol\\CADIntegration\\CATIAV5_PI\\winx64\\WBCatia5ImportCOM.dll";

                bool bRegisterSuccessfull = false;
                CADConfig cadConfiguration = new CADConfig();
                if (false == bUnconfigure)
                {
                    bRegisterSuccessfull = cadConfiguration.createMelvirenRegistryXML2(catiaV5DllPath, this._bConfigForOnlyAdminUser,
                        getPlugInProgId(), eSupportedCADTypes.CatiaV5, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Catia5", null, _bIsUNIX);
                }
                else
                {
                    bRegisterSuccessfull = this.deleteMelvirenRegistryXML( this._bConfigForOnlyAdminUser);
                }

                string CatiaStatusMessage;
                if (bRegisterSuccessfull)
                {
                    // WB configuration
                    if (false == _bUnconfigure)
                    {
                        CatiaStatusMessage = "CatiaV5 Workbench PlugIn" + cadConfiguration.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                        // A successful configure marks the workbench as configured and the CATIA
                        // reader as not configured, so only one of the two is ever recorded as
                        // active by this path.
                        packageConfigState.Catia5Configured = true;
                        packageConfigState.Catia5Reader = false;
                    }
                    else
                    {
                        // WB Unconfig
                        CatiaStatusMessage = "CatiaV5 Workbench PlugIn" + cadConfiguration.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                        packageConfigState.Catia5Configured = false;
                        packageConfigState.Catia5Reader = false;
                    }
		}
                else
                {
                    if (false == _bUnconfigure)
                    {
                        CatiaStatusMessage = "CatiaV5 Workbench PlugIn" + cadConfiguration.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                    }
                    else
                    {
                        CatiaStatusMessage = "CatiaV5 Workbench PlugIn" + cadConfiguration.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                    }

                    // Only failures are added to the error string; the message also goes to the
                    // results string, the console and the log below.
                    _errorsString += CatiaStatusMessage;

                }
                System.Console.WriteLine(CatiaStatusMessage);
                this._configurationResultsStr += CatiaStatusMessage;
                MessageLogger.WriteMessageLineToLog(CatiaStatusMessage);
            }
            else
            {
                CADConfig cadConfiguration = new CADConfig();
                MessageLogger.WriteMessageLineToLog("CatiaV5 Workbench PlugIn " + cadConfiguration.getLocalizedString("NOT_CONFIG") + "   --  " + cadConfiguration.getLocalizedString("CADNEXUS_MISSING"));
                this._configurationResultsStr += "CatiaV5 Workbench PlugIn" + cadConfiguration.getLocalizedString("NOT_CONFIG") + "   --  " + cadConfiguration.getLocalizedString("CADNEXUS_MISSING") + System.Environment.NewLine;

                System.Console.WriteLine("CatiaV5 CAPRI WB" + cadConfiguration.getLocalizedString("NOT_CONFIG"));
            }

            
        }

        /// tests for the presence of the CADNexusV3, for the Catia 5 WB using the following 
        /// Windows registry key: 
        //  HKLM/Software/CADNexusV3
        private bool determineCadNexusInstalled()
        {
            bool bCadNexusDetected = false;
            string cadNexusV3KeyFullPath = "SOFTWARE\\CADNexusV3";

            // The key is opened read-only under HKLM; a null result means the key is absent and
            // the prerequisite counts as not installed.
            Microsoft.Win32.RegistryKey cadNexusKey  = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(cadNexusV3KeyFullPath, false);

            if(cadNexusKey != null)
            {
                /* the presence of the key is all that is needed, so it is closed right away. */
                bCadNexusDetected = true;
                cadNexusKey.Close();
            }
            return bCadNexusDetected;
        }

        /// <summary>
        /// Remove the MELMEDEXRegistry XML from the correct location based on permissions.  typically
        /// for default config, admin user types will store it here: 
        /// Uninstall(CommonFiles)\Config\registry\winx64\CatiaV5.Software.XML      // validated
        /// admin config/admin install = same location 
        /// admin config/user install = user profile 
        /// K:\usr\melmedex_inc\v151\commonfiles\commfilesnoCAD4UI\commonfiles\registry\winx64
        /// </summary>
        /// <param name="bConfigForOnlyAdminUser"></param>
        /// <returns></returns>
        private bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser)
        {
            string xmlRegKeyLocation;
            // A plain admin run, or an admin install configured for all users, uses the shared
            // commonfiles registry folder; every other case, including any network install, uses
            // the user's registry folder.
            if ((_bIsAdmin == true) && (_bIsAdminInstall == false) && (_bIsNetworkInstall == false))
            {
                if (false == _bIsUNIX)
                {
                    xmlRegKeyLocation = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
                }
                else
                {
                    xmlRegKeyLocation = ReleaseValues.GetAWPRoot() + "/commonfiles/registry/" + ReleaseValues.GetSystemDir();
                }

            }
            else if ((_bIsAdmin == true) && (_bIsAdminInstall == true) && (bConfigForOnlyAdminUser == false) && (_bIsNetworkInstall == false))
            {
                if (false == _bIsUNIX)
                {
                    xmlRegKeyLocation = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
                }
                else
                {
                    xmlRegKeyLocation = ReleaseValues.GetAWPRoot() + "/commonfiles/registry/" + ReleaseValues.GetSystemDir();
                }
            }
            else
            {
                xmlRegKeyLocation = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }

            bool bSucceed = true;
            // The file name is fixed as CatiaV5.Software.XML under an append subfolder; only the
            // separator changes on UNIX.
            String regFilename = xmlRegKeyLocation + "\\append\\CatiaV5.Software.XML";
            if (_bIsUNIX == true)
            {
                regFilename = xmlRegKeyLocation + "/append/CatiaV5.Software.XML";
            }


            try
            {
                if (System.IO.File.Exists(regFilename) == true)
                {
                    System.IO.File.Delete(regFilename);

                }
                else
                {
                    // A file that is already gone is logged as a failure here, but the method
                    // still returns true below, so the caller reports success; only an exception
                    // returns false.
                    bSucceed = false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML Catia failed, file " + regFilename + " does not exist");
                    MessageLogger.WriteMessageLineToLog("Failure to Remove: " + regFilename);
                }



            }
            catch (Exception exception)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML " + exception.ToString());
                MessageLogger.WriteMessageLineToLog("Failure to Remove either " + regFilename);
                return false;
            }

            if (bSucceed == true)
            {
                MessageLogger.WriteMessageLineToLog("Successfully Removed: \r\n\t" + regFilename);
            }
            return true;
        }


        /// <summary>
        /// 
        /// check the existence of the registry/<LIB_PATH>/append/ folder and create it 
        /// if it doesn't exist, there is the possibility of an exception from createDirectory.
        /// in that case, we'll just notify the user and fail rather than attempting to create 
        /// any successive directories.
        /// </summary>
        /// <returns></returns>
        protected bool checkCreateMelvirenUserRegAppendFolder()
        {
            // Only the user registry folder is handled here. A false return means the append
            // folder could not be created and no deeper folders are attempted.
            string userRegFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder + "\\append";

            if (Directory.Exists(userRegFolder) == true)
            {
                return true;
            }
            else
            {
                try
                {
                    // no exception thrown for userProfile, unless registry is deleted during runtime and permissions on subpath 
                    // don't allow creation  circa Feb 2011
                    Directory.CreateDirectory(userRegFolder);

                }
                catch
                {
                    return false;
                }

                return true;
            }

        }


        public string getReaderProgId()
        {
            return "DSSpatialImport.DSPlugInObject";
        }

        public string getPlugInProgId()
        {
            return "WBCatia5Import.DSPlugInObject";
        }



        /// <summary>
        /// Returns the text of the given file with an UGII_BASE_DIR assignment and export placed
        /// just before its first LD_LIBRARY_PATH line. The file itself is not written here; the
        /// caller gets the new text.
        /// </summary>
        private string getUpdatedFileStringWithAddedUgiiEnvVarLines(string filePath)
        {
            string updatedFileString = null;
            //Get the entire text of the ".bashrc" file
            StreamReader sr = new StreamReader(filePath);
            if (sr != null)
            {
                updatedFileString = sr.ReadToEnd();
                sr.Close();
            }

            //First check to see if there are already UGII_BASE_DIR references in the file, if so just return 
            if (updatedFileString.Contains("export UGII_BASE_DIR"))
            {
                return updatedFileString;
            }

            //If UGII_BASE_DIR references don't already exist, insert them after the LD_LIBRARY_PATH setting lines
            char[] delimitChars = { '\r', '\n' };
            // For example, the lines "a", "LD_LIBRARY_PATH=x", "b" come out as "a", "",
            // "UGII_BASE_DIR=<install>", "export UGII_BASE_DIR", "", "LD_LIBRARY_PATH=x", "b".
            string[] fileLines = updatedFileString.Split(delimitChars);

            int numStrings = fileLines.GetLength(0);
            //Add four more strings to array and 1 more lines to array to do the insert
            string[] updatedStringsArray = new string[numStrings + 4];

            int existingArrayIdx = 0;
            int updatedArrayIdx = 0;
            bool insertLinesAdded = false;
            foreach (string fileLine in fileLines)
            {
                if ((fileLine.Contains("LD_LIBRARY_PATH")) && (insertLinesAdded == false))
                {
                    updatedStringsArray[existingArrayIdx + updatedArrayIdx++] = "";
                    updatedStringsArray[existingArrayIdx + updatedArrayIdx++] = "UGII_BASE_DIR=" + this._UGInstallLocation;
                    updatedStringsArray[existingArrayIdx + updatedArrayIdx++] = "export UGII_BASE_DIR";
                    updatedStringsArray[existingArrayIdx + updatedArrayIdx++] = "";
                    insertLinesAdded = true;
                }
                // Each original line is written at the sum of the two counters, so once the four
                // inserted lines are in, every later line lands four slots further on. Only the
                // first line that mentions LD_LIBRARY_PATH triggers the insert, which keeps the
                // array size of line count plus four enough.
                updatedStringsArray[updatedArrayIdx + existingArrayIdx] = fileLine;
                existingArrayIdx++;
            }

            // With no LD_LIBRARY_PATH line in the file, nothing is inserted and the last four
            // slots stay null, which string.Join writes as empty strings, so the result gains
            // four trailing newlines. Splitting on '\r' and '\n' separately turns each CRLF into
            // an empty line, so CRLF files come back with doubled line breaks joined by "\n".
            return string.Join("\n", updatedStringsArray);

        }
        /// <summary>
        /// remove any previous versions of UGNX Component.XML files located within the Installed
        /// commonfiles registry folder.
        /// </summary>
        private void cleanAdminComponentFiles()
        {
            //destination files        
            String[] destFiles = { ReleaseValues.GetAWPRoot() + "/commonfiles/registry/linx64/append/UGNX9.Component.XML", ReleaseValues.GetAWPRoot() + "/commonfiles/registry/linx64/append/UGNX10.Component.XML", ReleaseValues.GetAWPRoot() + "/commonfiles/registry/linx64/append/UGNX11.Component.XML" };

            foreach (string destFile in destFiles)
            {
                try
                {
                    if (System.IO.File.Exists(destFile))
                    {
                        MessageLogger.WriteMessageLineToLog("Delete: " + destFile);
                        System.IO.File.Delete(destFile);

                    }

                }
                catch (Exception exception)
                {

                    MessageLogger.WriteMessageLineToLog("Exception: " + exception.ToString());
                }

            }

        }

        /// <summary>
        /// clean the UGNX Component.XML files located within the user's registry folder.
        /// </summary>
        private void cleanUserComponentFiles()
        {
            string xmlRegKeyLocation = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            //destination files        
            String[] destFiles = { xmlRegKeyLocation + "append/UGNX9.Component.XML", xmlRegKeyLocation + "append/UGNX10.Component.XML", xmlRegKeyLocation + "append/UGNX11.Component.XML" };

            foreach (string destFile in destFiles)
            {
                try
                {
                    if (System.IO.File.Exists(destFile))
                    {
                        MessageLogger.WriteMessageLineToLog("Delete: " + destFile);
                        System.IO.File.Delete(destFile);

                    }

                }
                catch (Exception exception)
                {

                    MessageLogger.WriteMessageLineToLog("Exception: " + exception.ToString());
                }


            }

        }


        /// <summary>
        /// Copy a component xml file to the correct destination folder for NX API registration. If the destination already exists, nothing
        /// is copied and true is returned.  If the source file does not exist, false is returned.
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="destinationFile"></param>
        /// <returns></returns>
        private bool copyComponentFile(String sourceFile, String destinationFile)
        {

            try
            {
                // An existing destination is kept as it is and counts as success, so a newer
                // source file never replaces it here; the clean methods must run first for an
                // update to take effect.
                if (System.IO.File.Exists(destinationFile) == false)
                {
                    MessageLogger.WriteMessageLineToLog("Copy Source: " + sourceFile);
                    MessageLogger.WriteMessageLineToLog("Copy Destination: " + destinationFile);

                    if (System.IO.File.Exists(sourceFile) == false)
                    {
                        return false;
                    }

                    System.IO.File.Copy(sourceFile, destinationFile);

                }
                else
                {
                    MessageLogger.WriteMessageLineToLog(destinationFile + " Exists, no copy required");
                }

                return true;
            }
            catch (Exception exception)
            {

                MessageLogger.WriteMessageLineToLog("Exception: " + exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns false only when creating the folder throws. An existing folder is reused and
        /// returns true.
        /// </summary>
        private bool createUserComponentFileDestinationPath(string path)
        {
            try
            {
                if (System.IO.Directory.Exists(path) == false)
                {
                    System.IO.Directory.CreateDirectory(path);
                    MessageLogger.WriteMessageLineToLog("Created Directory: " + path);
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("Reuse existing Directory: " + path);

                }

                return true;

            }
            catch (Exception exception)
            {
                MessageLogger.WriteMessageLineToLog("Failed to create directory: " + path + ".  Due to exception " + exception.ToString());

                return false;

            }




        }



        /// <summary>
        /// Function to Unconfigure and configure the MELMEDEX Component XML files for NX10+
        /// The destination location for these files is either the commonfiles registry folder
        /// for admin installs or the user's registry folder otherwise.
        /// <AWP>/aisol/CADIntegration/UG/UGNX10.Component.XML -> Copy to:
        /// <AWP>/commonfiles/registry/linx64/append/UGNX10.Component.XML
        /// or to:
        /// <UserRegistryFolder>/append/UGNX10.Component.XML
        /// </summary>
        private bool moveUpdateComponentFilesUNIX(double ugVersion, bool bUnconfigure, Boolean bConfigForOnlyAdminUser)
        {
            MessageLogger.WriteMessageLineToLog("UGVersion is: " + ugVersion.ToString());
            string xmlRegKeyLocation = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            //Source files
            String srcFile = ReleaseValues.GetAWPRoot() + "/aisol/CADIntegration/UG/UGNX" + System.Convert.ToInt16(ugVersion) + ".Component.XML";

            // Installation Destination 
            String updatedDestFile = ReleaseValues.GetAWPRoot() + "/commonfiles/registry/linx64/append/UGNX" + System.Convert.ToInt16(ugVersion) + ".Component.XML";

            //destination files        
            String userDestFile = xmlRegKeyLocation + "append/UGNX" + System.Convert.ToInt16(ugVersion) + ".Component.XML";

            if (bUnconfigure == true)
            {
                // Unconfigure picks the same admin or user choice as configure, but the
                // network-install flag is not considered here, unlike in the CATIA delete path.
                if (((_bIsAdmin == true) && (_bIsAdminInstall == false))
                    || ((_bIsAdmin == true) && (_bIsAdminInstall == true) && (bConfigForOnlyAdminUser == false)))
                {
                    this.cleanAdminComponentFiles();
                }
                else
                {
                    this.cleanUserComponentFiles();
                }
                // Unconfigure always returns true, because the clean methods catch and only log
                // their errors.
                return true;
            }


            // end unconfigure 
            try
            {
                // clean the old component files for both options: full user source doesn't want even the AWP_ROOT distributed file to exist.
                if (((_bIsAdmin == true) && (_bIsAdminInstall == false))
                    || ((_bIsAdmin == true) && (_bIsAdminInstall == true) && (bConfigForOnlyAdminUser == false)))
                {
                    this.cleanAdminComponentFiles();

                    // Copy <MelmedexInstallRoot>/aisol/CADIntegration/UG/UGNXMajorVersionNumber.Component.XML to 
                    // Destination <MelmedexInstallRoot>/commonfiles/registry/linx64/append/UGNXMajorVersionNumber.Component.XML
                    return this.copyComponentFile(srcFile, updatedDestFile);

                }
                // else the user registry needs to be updated with the new file
                else
                {
                    // The result of creating the folder is ignored; if it fails, the copy below
                    // fails and returns false.
                    this.createUserComponentFileDestinationPath(xmlRegKeyLocation + "append/");
                    this.cleanUserComponentFiles();

                    // Copy <MelmedexInstallRoot>/aisol/CADIntegration/UG/UGNXMajorVersionNumber.Component.XML to 
                    // Destination <UserRegistryFolder>/append/UGNXMajorVersionNumber.Component.XML

                    return this.copyComponentFile(srcFile, userDestFile);
                }
            }
            catch (Exception exception)
            {
                MessageLogger.WriteMessageLineToLog("Exception: " + exception.ToString());
                return false;
            }


        }



        /// <summary>
        /// Function to Unconfigure and configure MELMEDEX_registry for UG NX Readers using NX API interface
        /// commonfiles/MELMEDEX_registry files such as winx64/UGNX9.XML,UGNX10.XML,UGNX11.XML are updated for use with
        /// the voyager/aisol ug reader and NX application program interface to update the UG file association type behaviors.
        /// 
        /// </summary>

        private void configureNxForSpatial(bool bIsAdminInstall, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {


            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<NX Workbench Reader>>");
            // The reader test and NXConfig both get the stored install-type fields. The
            // bIsAdminInstall and bIsNetworkInstall parameters are not used in this method.
            Readers readers = new Readers(this._bIsAdmin, this._bIsAdminInstall, this._bConfigForOnlyAdminUser, this._bIsNetworkInstall, this._bIsUNIX);

            bool bPlugInExists = readers.testSpatialDllExistance();

            NXConfig nxConfiguration = new NXConfig(this._bIsUNIX, this._bIsAdmin, this._bIsAdminInstall, this._UGCustomDirFileEnvVar, this._bConfigForOnlyAdminUser, this._bIsNetworkInstall, ref packageConfigState);
            
            if (bPlugInExists)
            {
                bool bFailedToDeleteFiles = false;


                //Reference the helper method
                if (false == nxConfiguration.registerDll_NX(this._bUnconfigure, this._bConfigForOnlyAdminUser, this._bConfigureUGSpatial, ref bFailedToDeleteFiles))
                {

                    if (false == _bUnconfigure)
                    {
                        System.Console.WriteLine("NX  Workbench Reader" + nxConfiguration.getLocalizedString("CONFIG_FAIL") + " -- " + nxConfiguration.getLocalizedString("REG_ERR"));
                        this._configurationResultsStr += "NX  Workbench Reader" + nxConfiguration.getLocalizedString("CONFIG_FAIL") + " -- " + nxConfiguration.getLocalizedString("REG_ERR") + System.Environment.NewLine;
                        this._errorsString += "NX  Workbench Reader" + nxConfiguration.getLocalizedString("CONFIG_FAIL") + " -- " + nxConfiguration.getLocalizedString("REG_ERR") + System.Environment.NewLine;
                        // NxReader is set to true on both failure paths, the same as on success,
                        // so it records that the reader step was attempted and not that it
                        // succeeded.
                        packageConfigState.NxReader = true;
                        
                    }
                    else
                    {
                        System.Console.WriteLine("NX  Workbench Reader" + nxConfiguration.getLocalizedString("UNCONFIG_FAIL") + " -- " + nxConfiguration.getLocalizedString("REG_ERR"));
                        this._configurationResultsStr += "NX  Workbench Reader" + nxConfiguration.getLocalizedString("UNCONFIG_FAIL") + " -- " + nxConfiguration.getLocalizedString("REG_ERR") + System.Environment.NewLine;
                        this._errorsString += "NX  Workbench Reader" + nxConfiguration.getLocalizedString("UNCONFIG_FAIL") + " -- " + nxConfiguration.getLocalizedString("REG_ERR") + System.Environment.NewLine;

                        packageConfigState.NxReader = true;
                    }
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("");

                    string sStatus = "NX  Workbench Reader";
                    if (false == _bUnconfigure)
                    {
                        sStatus += nxConfiguration.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                        packageConfigState.NXConfiguredWB = true;
                        
                    }
                    else
                    {
                        sStatus = "NX  Workbench Reader" + nxConfiguration.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                        packageConfigState.NXConfiguredWB = false;
                        


                    }
                    packageConfigState.NxReader = true;
                    this._configurationResultsStr += sStatus;
                    System.Console.WriteLine("{0}", sStatus);
                    MessageLogger.WriteMessageLineToLog(sStatus);
                    

                }
            }


            //end spatial dll existance check


            // plug in doesn't exist for UG 
            else
            {


                if (!this._bUnconfigure)
                {
                    MessageLogger.WriteMessageLineToLog("");
                    System.Console.WriteLine("NX  Workbench Reader" + nxConfiguration.getLocalizedString("NOT_CONFIG"));
                    this._configurationResultsStr += "NX  Workbench Reader" + nxConfiguration.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                    // The whole accumulated results string is logged here, not just the line added
                    // above, so earlier results appear in the log again.
                    MessageLogger.WriteMessageLineToLog(this._configurationResultsStr);
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("");
                    System.Console.WriteLine("NX  Workbench Reader" + nxConfiguration.getLocalizedString("NOT_CONFIG"));
                    this._configurationResultsStr += "NX  Workbench Reader" + nxConfiguration.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                    MessageLogger.WriteMessageLineToLog(this._configurationResultsStr);

                }


            }



            //end plug in doesn't exist for UG
        }


        /// <summary>
        /// validate the NX schema location below the NX install location, return true if found, otherwise return false
        ///</summary> 
        private bool validateNxSchemaPath()
        {
            // The schema folder is expected at <install>/ugii/ugschema, built with the platform
            // separator, so the same code works on Windows and UNIX paths.
            string schemaPath = _UGInstallLocation + System.IO.Path.DirectorySeparatorChar + "ugii" + System.IO.Path.DirectorySeparatorChar + "ugschema";

            //Validate that the schema path exists.
            if (Directory.Exists(schemaPath) == true)
            {
                MessageLogger.WriteMessageLineToLog("NX Schema validated");
                return true;
            }


            MessageLogger.WriteMessageLineToLog("NX  WorkBench\t\t\tNot Configured " + schemaPath + " does not exist");
            return false;
        }
    }
}
