/*
 * Configures and unconfigures an AutoCAD plug-in on Windows in two ways: registry entries and an
 * ApplicationPlugins bundle folder. updateWindowsRegistryKeys first calls updateACADEntries, which
 * writes or deletes per-release application and menu keys under each HKLM AutoCAD release. It then
 * calls updatePlugInEntries, which registers or removes a COM class and ProgID.
 * SetupForAddinLoader builds the bundle: it removes any old bundle, creates the folder tree,
 * copies ARX modules, a shared DLL, images, language files and help, and finally writes
 * PackageContents.XML, which only succeeds if the chosen ARX was copied. Module choice follows the
 * AutoCAD release number read from the registry in three bands, and the admin flags given to the
 * constructor choose between the Program Files and the per-user AppData plug-in folders.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections; //bundle for dynamic AddinLoader
using System.Xml.Serialization; //bundle
using System.Globalization;

namespace CADConfigurationUtility
{
    /// <summary>
    /// Holds the installer's admin and install-mode flags and reads the AutoCAD release from the
    /// registry whenever it is needed, so every path and module choice is worked out again on each
    /// call.
    /// </summary>
    class DWGConfig : CADConfig
    {
        public bool m_bDWGInstalled = false;
        /// <summary>
        /// When true, updateACADEntries leaves out the DESCRIPTION value and all menu values, and
        /// writes only LOADCTRLS and LOADER for each AutoCAD instance.
        /// </summary>
        public bool m_bRealDWGEnabled = false;
        /// <summary>
        /// Set to true by updateACADEntries once an application key is written, or during
        /// unconfigure once any AutoCAD release key can be opened; no method here sets it back to
        /// false.
        /// </summary>
        public bool m_bAutoCADIsInstalled = false;
        //Input

        private bool _bIsAdmin = false;
        /// <summary>
        /// The stored flags steer the bundle and XML paths: admin plus admin install, without
        /// admin-only config, selects the Program Files plug-in folder, and any other mix selects
        /// the user's AppData folder. Only deleteMelvirenRegistryXML also reads the network-install
        /// flag.
        /// </summary>
        private bool _bIsAdminInstall = false;
        private bool _bIsNetworkInstall = false;
        private bool _bIsWindowsXP = false;

        /// <summary>
        /// Only stores the flags; no registry or file access happens until a method is called.
        /// createComponentXML takes its own copies of the same flags as parameters instead of
        /// reading these fields.
        /// </summary>
        public DWGConfig(bool bIsAdmin, bool bIsAdminInstall, bool bIsNetworkInstall, bool bIsWindowsXP)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInstall;
            _bIsNetworkInstall = bIsNetworkInstall;
            _bIsWindowsXP = bIsWindowsXP;
        }

        /// <summary>
        /// Reads the current AutoCAD release from CurVer under the current user's AutoCAD key and
        /// turns it into a number. For example "R22.0" becomes 22.0 and "R21.0" becomes 21.0.
        /// Returns 0 when the key or its CurVer value is absent, and callers treat 0 as "no AutoCAD".
        /// </summary>
        public double getAutoCADVersion()
        {
            string strObjectName = @"SOFTWARE\Autodesk\AutoCAD\";
            // Opened with write access although only CurVer is read; a missing key gives null and
            // the 0 result below.
            RegistryKey objectKey = Registry.CurrentUser.OpenSubKey(strObjectName, true);
            if(objectKey == null)
            {
                return 0;
            }
            // The cast assumes CurVer is a string value; a missing CurVer gives null, which the
            // empty check below turns into 0.
            string acadRelease = (string)objectKey.GetValue("CurVer");
            objectKey.Close();
            if(string.IsNullOrEmpty(acadRelease))
            {
                return 0;
            }
            // Only a leading R is removed, so both "R22.0" and "22.0" parse to 22.0.
            if(acadRelease[0] == 'R')
            {
                acadRelease = acadRelease.Substring(1);
            }
            return System.Convert.ToDouble(acadRelease, CultureInfo.InvariantCulture);
        
        }

        /// <summary>
        /// Picks the ARX build by release number. 22 and up gives the 2018 module, 21 up to 22
        /// gives the 2017 module, and anything lower, including versions below 20, gives the 2015
        /// module. Without a release number the current user's CurVer is used. Returns null when no
        /// AutoCAD version is found.
        /// </summary>
        public String getDllPath(double acadVersion = 0)
        {
            // A release of 0 means the caller supplied none, so the current user's CurVer is read;
            // if that also gives 0, no path can be built.
            if(acadVersion == 0)
                acadVersion = getAutoCADVersion();
            if(acadVersion == 0)
                return null;
            // For example, 21.5 fails the first test and passes the second, giving the 2017
            // module; 20.0 or 19.1 fall through to the 2015 module.
            if(acadVersion >= 22)
            {
                // The path points into the install tree's DWG folder under the system directory,
                // not into the ApplicationPlugins bundle that getDllName describes. The
                // per-release LOADER values and the COM InprocServer32 entry use this form.
                return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\" + ReleaseValues.GetSystemDir() + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2018.arx";
            }
            else if(acadVersion >= 21 && acadVersion < 22)
            {
                return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\" + ReleaseValues.GetSystemDir() + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2017.arx";
            }
            else
            {
                return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\" + ReleaseValues.GetSystemDir() + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2015.arx";
            }
        }

        /// <summary>
        /// Returns the ProgID base without a release suffix; updatePlugInEntries writes the
        /// suffixed form itself.
        /// </summary>
        public String getProgId(bool bConfigureSWSpatial)
        {
            if (bConfigureSWSpatial == false)
                return "WBPlugInDWG.DSPlugInObject";
            else
                return "DSSpatialImport.DSPlugInObject";
        }

        /// <summary>
        /// Walks HKLM in two passes. First it collects each release key under the AutoCAD key whose
        /// name starts with R; then, for each one, it visits every subkey containing ACAD- that has
        /// an Applications child. Configuring writes an application entry and a menu install action
        /// there, and unconfiguring deletes both. logWriterPath is not read. Returns false when the
        /// AutoCAD key cannot be enumerated or when configuring throws; otherwise it reports
        /// whether an entry was written (configure) or a release key was opened (unconfigure).
        /// </summary>
        public bool updateACADEntries(String logWriterPath, bool bUnconfigure)
        {

            int numAcadInstances = 0;
            string[] acadKeys;
            RegistryKey key;
            string[] subKeys;
            subKeys = null;
            try
            {
                // A missing AutoCAD key leaves key null, so GetSubKeyNames throws. Missing rights
                // to open HKLM for writing also throw. Both cases end in the catch and a false
                // result.
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\AutoCAD\", true);
                subKeys = key.GetSubKeyNames();
                // Sized for the worst case; only the first numAcadInstances slots are filled, so
                // the later loops are bounded by that count and not by the array length.
                acadKeys = new string[subKeys.Length];

                for (int i = 0; i < subKeys.Length; i++)
                {
                    // Only names starting with R count as release keys, for example R22.0. Other
                    // subkeys are skipped without leaving gaps in acadKeys.
                    if (subKeys[i].IndexOf('R') == 0)
                    {
                        acadKeys[numAcadInstances++] = @"SOFTWARE\Autodesk\AutoCAD\" + subKeys[i];
                    }
                }
                key.Close();
            }
            catch
            {
                return false;
            }

            /* If our key has been written, MODIFY it */
            bool bResult = false;
            if (!bUnconfigure)
            {
                try
                {
                    for (int i = 0; i < numAcadInstances; i++)
                    {
                        // Each release key is opened writable; a release that returns null is
                        // skipped without affecting the result.
                        RegistryKey acadKey = Registry.LocalMachine.OpenSubKey(acadKeys[i], true);
                        if (acadKey != null)
                        {
                            string acadInstanceKey = null;
                            string[] acadSubKeys = acadKey.GetSubKeyNames();

                            foreach (string acadSubKey in acadSubKeys)
                            {
                                
                                // Instance keys are matched by substring, so any subkey name
                                // containing ACAD- qualifies, and a release with several such
                                // subkeys gets entries under each.
                                if (acadSubKey.Contains("ACAD-"))
                                {
                                    // Check if there is in fact an Autodesk key there. This should fix
                                    // the issue of something like a failed installation forcing the keys
                                    // to be deleted afterwards, possibly by our own cleanup program.
                                    string appKey = acadKeys[i] + @"\" + acadSubKey + @"\Applications";
                                    try
                                    {
                                        // Opened read-only just to test that it exists; an
                                        // instance without an Applications key, or whose key
                                        // cannot be read, is skipped.
                                        RegistryKey tmpKey = Registry.LocalMachine.OpenSubKey(appKey);
                                        if (tmpKey == null)
                                            continue;
                                        tmpKey.Close();

                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                    // acadInstanceKey is assigned only after the Applications
                                    // check, so the keys built below always hang under an instance
                                    // that passed it.
                                    acadInstanceKey = acadSubKey;
                                    String appsKey = acadKeys[i] + @"\" + acadInstanceKey + @"\Applications";
                                    String newKeyString = appsKey + @"\" + "MelmedexWB" + ReleaseValues.GetReleaseNumber();
                                    // CreateSubKey opens the key if it already exists, so running
                                    // configure again overwrites the same values instead of adding
                                    // a second entry. Because the key name carries the release
                                    // number, different plug-in releases sit side by side.
                                    RegistryKey registryEntryToCreate = Registry.LocalMachine.CreateSubKey(newKeyString, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    if (registryEntryToCreate != null)
                                    {
                                        if (!m_bRealDWGEnabled) {
                                            registryEntryToCreate.SetValue("DESCRIPTION", "MELMEDEX WorkBench PlugIn");
                                        }                                    
                                        registryEntryToCreate.SetValue("LOADCTRLS", 2, RegistryValueKind.DWord);
                                        // The substring starts two characters after the last
                                        // backslash, skipping the backslash and the R: for
                                        // SOFTWARE\Autodesk\AutoCAD\R21.0 it leaves "21.0", which
                                        // becomes 21.0 and selects the 2017 module in getDllPath.
                                        String acadRelease = acadKeys[i].Substring(acadKeys[i].LastIndexOf('\\') + 2);
                                        Double acadVersion = System.Convert.ToDouble(acadRelease, CultureInfo.InvariantCulture);
                                        // The LOADER path comes from the release key being
                                        // written, so each release gets its own module.
                                        registryEntryToCreate.SetValue("LOADER", getDllPath(acadVersion));
                                        registryEntryToCreate.Close();
                                        acadKey.Close();
                                        // Only a created application key counts as success; an
                                        // instance where CreateSubKey returned null leaves bResult
                                        // unchanged.
                                        bResult = true;
                                        m_bAutoCADIsInstalled = true;
                                    }
                                    // The menu install action is created for the same instance
                                    // whatever happened to the application key, and its values are
                                    // set only when RealDWG mode is off, so in RealDWG mode an
                                    // empty key remains.
                                    String instanceKey = acadKeys[i] + @"\" + acadInstanceKey + @"\ApplicationInstallActions\";
                                    String menuKey = instanceKey + "MelmedexWB" + ReleaseValues.GetReleaseNumber();
                                    RegistryKey menuEntryToCreate = Registry.LocalMachine.CreateSubKey(menuKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    if (menuEntryToCreate != null)
                                    {
                                        if (!m_bRealDWGEnabled) {
                                            // The cuix path is the install root's DWG Language
                                            // folder, then the locale, then Workbench plus the
                                            // release number with a .cuix extension. The package
                                            // XML lists the same file under Resources/Language
                                            // inside the bundle.
                                            string cuiFile = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\"
                                                + "Language\\" + ReleaseValues.GetLocale() + "\\"
                                                + "Workbench" + ReleaseValues.GetReleaseNumber() + ".cuix";
                                            menuEntryToCreate.SetValue("LoadPartialMenu", cuiFile, RegistryValueKind.String);
                                            menuEntryToCreate.SetValue("ReloadExistingMenu", 1, RegistryValueKind.DWord);
                                        }
                                       
                                    }
                                }// ACAD- exists
                            }
                        } //acadKey != null
                    }


                }
                catch (Exception e)
                {
                    e.ToString();
                    // Any exception ends configuring with false, even after some instances were
                    // already written; those writes stay in place.
                    return false;
                }
            }
            else /* unconfigure, so just delete any keys that we've previously written to*/
            {
                try
                {
                    // Unconfigure repeats the same instance discovery, so it looks for entries in
                    // the same instances that configure writes to.
                    for (int i = 0; i < numAcadInstances; i++)
                    {
                        RegistryKey acadKey = Registry.LocalMachine.OpenSubKey(acadKeys[i], true);
                        if (acadKey != null)
                        {
                            string acadInstanceKey = null;
                            string[] acadSubKeys = acadKey.GetSubKeyNames();

                            foreach (string acadSubKey in acadSubKeys)
                            {
                                if (acadSubKey.Contains("ACAD-"))
                                {
                                    string appKey = acadKeys[i] + @"\" + acadSubKey + @"\Applications";
                                    try
                                    {
                                        RegistryKey tmpKey = Registry.LocalMachine.OpenSubKey(appKey);
                                        if (tmpKey == null)
                                            continue;
                                        tmpKey.Close();

                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                    acadInstanceKey = acadSubKey;
                                    try
                                    {
                                        String newKeyName = acadKeys[i] + @"\" + acadInstanceKey + @"\Applications\MelmedexWB" + ReleaseValues.GetReleaseNumber();
                                        // DeleteSubKeyTree throws when the key does not exist, and
                                        // the catch below absorbs that. Because both deletes share
                                        // one try, a missing application key also skips the menu
                                        // key delete for that instance.
                                        Registry.LocalMachine.DeleteSubKeyTree(newKeyName);
                                        // Builds the menu key name to delete from
                                        // ApplicationInstallActions plus the MelmedexWB name.
                                        String menuKeyName = acadKeys[i] + @"\" + acadInstanceKey + @"\ApplicationInstallActions\" + @"\MelmedexWB" + ReleaseValues.GetReleaseNumber();
                                        Registry.LocalMachine.DeleteSubKeyTree(menuKeyName);
                                    }
                                    catch (Exception e)
                                    {
                                        e.ToString();
                                    }
                                } //ACAD- exists
                            }
                            acadKey.Close();
                            // Here success means a release key could be opened, not that anything
                            // was deleted.
                            bResult = true;
                            m_bAutoCADIsInstalled = true;
                        }
                    }
                }
                catch
                {
                    // KEY doesn't exist, but we don't care->That's what we wanted
                }
            }

            return bResult;
        }

        /// <summary>
        /// Branches on the flags passed in rather than the stored ones. Only the last branch, taken
        /// when neither admin case matches, can stop early, when
        /// checkCreateMelvirenUserRegAppendFolder returns false. Every branch that continues ends
        /// in the same createComponentRegistry call.
        /// </summary>
        public bool createComponentXML(bool bIsAdmin, bool bIsAdminInstall, bool bConfigForOnlyAdminUser, bool bIsNetworkInstall)
        {
            if (bIsAdmin && bIsAdminInstall == false && bIsNetworkInstall == false)
            {
                String path = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            } // else if Admin is true, but adminInstall is false, why not install it with user files?!
            else if (bIsAdmin && bIsAdminInstall != false && bConfigForOnlyAdminUser == false && bIsNetworkInstall == false)
            {
                String path = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else //not an admin install, or config for admin only user.
            {
                if (checkCreateMelvirenUserRegAppendFolder() == false)
                    return false;
                
                String melmedexUserRegAppend = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }
            // getDllName combines this call's bConfigForOnlyAdminUser with the admin flags stored
            // by the constructor, not with the bIsAdmin and bIsAdminInstall arguments here, to
            // pick the bundle ARX path that gets registered.
            return createComponentRegistry("WBPlugInDWG.DSPlugInObject", "AutoCAD", getDllName(bConfigForOnlyAdminUser), ReleaseValues.GetDWGMelvirenRegGuid(),
            bIsAdmin, bIsAdminInstall, bConfigForOnlyAdminUser, bIsNetworkInstall);
        }

        /// <summary>
        /// Registers the DWG plug-in as an in-process COM class, or removes its CLSID key on
        /// unconfigure. The CLSID entries go under HKCR and the ProgID entry under
        /// HKLM\SOFTWARE\Classes, which Windows merges into HKCR. Exceptions from the registry
        /// calls are not caught here and reach the caller. logWriterPath is not read.
        /// </summary>
        public bool updatePlugInEntries(String logWriterPath, bool bUnconfigure)
        {
            bool bResult = true;


            // ReleaseValues supplies the GUID without braces, and they are added here, giving
            // CLSID\{GUID}.
            String clsidString = "CLSID" + @"\" + "{" + ReleaseValues.GetDWGMelvirenRegGuid() + "}";


            if (!bUnconfigure)
            {

                // CreateSubKey opens an existing class key as well, so a repeated configure
                // overwrites the same values.
                RegistryKey clsidMLRegKey = Registry.ClassesRoot.CreateSubKey(clsidString);

                if (clsidMLRegKey != null)
                {
                    RegistryKey inProcServer32 = clsidMLRegKey.CreateSubKey("InprocServer32");

                    if (inProcServer32 != null)
                    {
                        
                        // The default value is the ARX path from getDllPath for the current user's
                        // CurVer release, so the COM server path follows whichever AutoCAD release
                        // is current when this runs.
                        inProcServer32.SetValue("", getDllPath());
                        // Apartment threading tells COM the object must be called on the
                        // single-threaded apartment that created it.
                        inProcServer32.SetValue("ThreadingModel", "Apartment");
                        inProcServer32.Close();

                    }
                    else
                    {
                        bResult = false;
                    }

                    RegistryKey progIdInstance = clsidMLRegKey.CreateSubKey("ProgID");
                    if (inProcServer32 != null)
                    {
                        // The ProgID carries the release suffix, matching the HKLM ProgID key
                        // created below, so different plug-in releases register distinct ProgIDs.
                        progIdInstance.SetValue("", "WBPlugInDWG.DSPlugInObject" + "." + ReleaseValues.GetReleaseNumber());
                        progIdInstance.Close();
                    }
                    else
                    {
                        bResult = false;
                    }

                    // The Programmable key is created empty; only its presence matters, so it is
                    // closed at once.
                    RegistryKey programmableRegKey = clsidMLRegKey.CreateSubKey("Programmable");
                    if (programmableRegKey != null)
                    {
                        programmableRegKey.Close();
                    }
                    else
                    {
                        bResult = false;
                    }

                    RegistryKey typeLibKey = clsidMLRegKey.CreateSubKey("TypeLib");
                    if (typeLibKey != null)
                    {
                        // The TypeLib entry names the type library GUID, with braces added like
                        // the CLSID.
                        typeLibKey.SetValue("", "{" + ReleaseValues.GetDWGTypeLibGuid() + "}");
                        typeLibKey.Close();
                    }
                    else
                    {
                        bResult = false;
                    }

                    clsidMLRegKey.Close();

                    // Create a progID registry entry which automation clients can use
                    string progIDKey;
                    
                    // Written under HKLM Classes, so it applies machine-wide and needs admin
                    // rights; its CLSID subkey maps the ProgID back to the class above.
                    progIDKey = @"SOFTWARE\Classes\WBPlugInDWG.DSPlugInObject" + "." + ReleaseValues.GetReleaseNumber();

                    RegistryKey progIDMLKey = Registry.LocalMachine.CreateSubKey(progIDKey);
                    if (progIDMLKey != null)
                    {
                        RegistryKey progIDClsidKey = progIDMLKey.CreateSubKey("CLSID");
                        if (progIDClsidKey != null)
                        {
                            progIDClsidKey.SetValue("", "{" + @ReleaseValues.GetDWGMelvirenRegGuid() + "}");
                            progIDClsidKey.Close();
                        }
                    }
                    else
                    {
                        bResult = false;
                    }

                }
            }
            else
            {
                // The existing CLSID key is looked up, and the whole class key is removed from
                // HKCR by its full clsidString path.
                RegistryKey existingClsidKey = Registry.ClassesRoot.OpenSubKey(clsidString);
                if (existingClsidKey != null)
                {
                    existingClsidKey.Close();
                    Registry.ClassesRoot.DeleteSubKeyTree(clsidString);
                } // Else, the key didn't exist and we didn't care-->It's now not there, what we wanted.
            }

            return bResult;
        }

        /// <summary>
        /// The AutoCAD entries run first and the method stops at the first failure, so when no HKLM
        /// AutoCAD key can be enumerated, the COM registration is neither written nor removed.
        /// </summary>
        public bool updateWindowsRegistryKeys(String logWriterPath, bool bUnconfigure)
        {
            if (!updateACADEntries(logWriterPath, bUnconfigure))
                return false;
            if (!updatePlugInEntries(logWriterPath, bUnconfigure))
                return false;
            return true;
        }

        /// <summary>
        /// Deletes the AutoCAD.Software.XML append file from the folder picked by the stored flags.
        /// Returns false only when deletion throws. A missing file still returns true but clears
        /// bRemovalSuccess and logs, so callers read both results. The success line is logged only
        /// if bRemovalSuccess is still true, which depends on the value the caller passed in.
        /// </summary>
        public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser, ref bool bRemovalSuccess)
        {
            String melmedexUserRegAppend = null;
            String path = null;

            // Three cases. Admin without admin install and without network install uses the shared
            // registry append folder. Admin install for all users without network install also
            // uses it. Every other mix, including any network install, uses the user file folder.
            if (_bIsAdmin == true && _bIsAdminInstall == false && _bIsNetworkInstall == false)
            {
                path = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir() + @"\append\AutoCAD.Software.XML";
            } // else if Admin is true, but adminInstall is false, why not install it with user files?!
            else if (_bIsAdmin == true && _bIsAdminInstall != false && bConfigForOnlyAdminUser == false && _bIsNetworkInstall == false)
            {
                path = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir() + @"\append\AutoCAD.Software.XML";
            }
            else //not an admin install, or config for admin only user.
            {
                melmedexUserRegAppend = Melmedex.Utilities.Registry.Registry.UserFileFolder;
                path = melmedexUserRegAppend + @"\append\AutoCAD.Software.XML";
            }
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                else
                {
                    bRemovalSuccess = false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML DWG failed, file" + path + "does not exist");
                }
            }
            catch (Exception e)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML, file" + e.ToString());
                return false;
            }
            if (bRemovalSuccess)
            {
                MessageLogger.WriteMessageLineToLog("Successfully Removed: \r\n\t " + path);
            }
            return true;
        }

        /// <summary>
        /// Deletes this release's bundle folder from the location chosen by the stored flags,
        /// retrying through deleteBundleFolderRecursively, and reports whether the folder is gone.
        /// Also returns true when the bundle never existed.
        /// </summary>
        public bool RemoveFromAddinLoader(bool bConfigForOnlyAdminUser)
        {
            String ApplicationPlugInFolder;
            String PlugInBundlePath;

            // Same folder rule as SetupForAddinLoader, getDllName and writePackageContentsFile;
            // with flags that differ from the install call, this looks in the other location and
            // the bundle in the first one is not touched.
            if (_bIsAdmin == true && _bIsAdminInstall == true && bConfigForOnlyAdminUser == false)
            {
                ApplicationPlugInFolder = System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins";
            }
            else
            {
                ApplicationPlugInFolder = System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins";
            }

            PlugInBundlePath = ApplicationPlugInFolder + @"\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle";

            DirectoryInfo bundleFolderInfo = new DirectoryInfo(PlugInBundlePath);
            deleteBundleFolderRecursively(bundleFolderInfo,PlugInBundlePath);//Can fail to remove all 4, N=5 in our case (files in use on OS, wait).
             
            GC.Collect();

            // Existence is read after all retries, so a folder still locked after the last attempt
            // gives false.
            if (Directory.Exists(PlugInBundlePath))
            {
                return false;
            }

            return true;



        }

        /// <summary>
        /// Tries up to five times to delete the whole folder tree, waiting 1.5 seconds before each
        /// try, so a locked folder takes at most about 7.5 seconds. Access, not-found and IO errors
        /// are swallowed, and the loop ends as soon as the folder is gone. The DirectoryInfo and
        /// the path must name the same folder, because one is deleted and the other is checked.
        /// </summary>
        private void deleteBundleFolderRecursively(DirectoryInfo bundleFolderInfo, string PlugInBundlePath)
        {
            int numDeleteAttempts = 5;

            while (numDeleteAttempts > 0 && Directory.Exists(PlugInBundlePath) == true)
            {
                MessageLogger.WriteMessageLineToLog("Attempts left to delete " + PlugInBundlePath + " are # " + numDeleteAttempts);
                System.Threading.Thread.Sleep(1500);
                try
                {
                    bundleFolderInfo.Delete(true);
                }
                catch (UnauthorizedAccessException) { }
                catch (DirectoryNotFoundException) { }
                catch (IOException) { }
                numDeleteAttempts--;
            }
        }

        //This function creates the bundle folder, all the subfolders and puts in the files
        //needed to make upgradation of the autocad plugin till 3 years within AD bundle framework work. 
        public bool SetupForAddinLoader(bool bConfigForOnlyAdminUser)
        {
            // Builds the bundle in a fixed order: remove the old bundle, create folders, copy
            // files, write the manifest. writePackageContentsFile checks that the selected ARX
            // exists inside the bundle, so it can only succeed after
            // copyRequiredFilesToAddinLoader. The first failing step is logged and ends the run
            // with false, leaving any partial bundle on disk.
            String ApplicationPlugInFolder;
            String PlugInBundlePath;

            if (_bIsAdmin == true && _bIsAdminInstall == true && bConfigForOnlyAdminUser == false)
            {
                ApplicationPlugInFolder = System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins";
            }
            else
            {
                ApplicationPlugInFolder = System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins";
            }
           
            // Logs the release read from CurVer, for example 22, which later picks both the ARX
            // and the series ranges in the manifest; 0 means no CurVer and leads to the 2015
            // module.
            MessageLogger.WriteMessageLineToLog("Active AutoCAD Version: " + getAutoCADVersion());
           
            PlugInBundlePath = ApplicationPlugInFolder + @"\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle";
            MessageLogger.WriteMessageLineToLog("PlugIn Bundle Path is: " + PlugInBundlePath);
            if(Directory.Exists(PlugInBundlePath))
            {
                // The removal result is ignored. If the folder survives, createAddinFolders sees
                // it and returns true without creating anything, and the copies below meet
                // existing files, which neither DirectoryCopy nor File.Copy overwrites.
                RemoveFromAddinLoader(bConfigForOnlyAdminUser);
            }

            if (createAddinFolders(PlugInBundlePath) == false)
            {
                MessageLogger.WriteMessageLineToLog("Failed to createAddinFolders " + PlugInBundlePath);
                return false;
            }
            if (copyRequiredFilesToAddinLoader(PlugInBundlePath) == false)
            {
                MessageLogger.WriteMessageLineToLog("Failed to copyRequiredFilesToAddinLoader " + PlugInBundlePath);
                return false;
            }
            if (writePackageContentsFile(bConfigForOnlyAdminUser) == false)
            {
                MessageLogger.WriteMessageLineToLog("Failed to writePackageContentsFile " + PlugInBundlePath);
                return false;
            }
            
            GC.Collect();

            return true;
        }


        /// <summary>
        /// Creates the folder tree only when the bundle folder itself is missing, and returns true
        /// without checking subfolders when it already exists. Directory.CreateDirectory accepts
        /// existing folders and creates missing parents, so each line only adds the next level. The
        /// 2018 module folder is not in this list; copyRequiredFilesToAddinLoader creates it before
        /// copying.
        /// </summary>
        public bool createAddinFolders(String PlugInBundlePath)
        {

            if (!Directory.Exists(PlugInBundlePath))
            {
                try
                {
                    Directory.CreateDirectory(PlugInBundlePath);
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents");
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV());
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64");
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD");
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2017");
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2015");
                    Directory.CreateDirectory(PlugInBundlePath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\Resources");
                    return true;
                }
                catch (Exception e)
                {
                    e.ToString();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the ARX path inside the bundle for the current user's release, and logs it
        /// before returning; the folder rule matches SetupForAddinLoader. Unlike getDllPath, a
        /// missing CurVer reads as 0 and still yields the 2015 path, never null. For example,
        /// release 22.0 gives the bundle's Contents, version folder, Winx64\AutoCAD\2018, then WB
        /// plus the release number and PlugInDWG2018.arx.
        /// </summary>
        public String getDllName(bool bConfigForOnlyAdminUser)
        {
        

            String ApplicationPlugInFolder;
            if (_bIsAdmin == true && _bIsAdminInstall == true && bConfigForOnlyAdminUser == false)
            {
                ApplicationPlugInFolder = System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins\MelmedexWB" +
                     ReleaseValues.GetReleaseNumber() + ".bundle";
            }
            else
            {
                ApplicationPlugInFolder = System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins\MelmedexWB" +
                     ReleaseValues.GetReleaseNumber() + ".bundle";
            }

            String bundlepath;

            String arxLocation;
            // Each comparison calls getAutoCADVersion again, reopening the registry each time; the
            // thresholds match getDllPath.
            if (getAutoCADVersion() >= 22)
            {
                bundlepath = ApplicationPlugInFolder + @"\Contents\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2018" + @"\";
                arxLocation = bundlepath + "WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2018.arx";
            }
            else if(getAutoCADVersion() >= 21 && getAutoCADVersion() < 22)
            {
                bundlepath = ApplicationPlugInFolder + @"\Contents\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2017" + @"\";
                arxLocation = bundlepath + "WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2017.arx";
            }
            else {
                bundlepath = ApplicationPlugInFolder + @"\Contents\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2015" + @"\";
                arxLocation = bundlepath + "WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2015.arx";
            }

            MessageLogger.WriteMessageLineToLog("Returning arxLocation=" + arxLocation);

            return arxLocation;
        }

        /// <summary>
        /// Fills a bundle made by createAddinFolders. The images and Language folders are copied
        /// recursively into Resources, the shared ComponentSystem DLL goes into all three module
        /// folders, each ARX into its own folder, and the help page into Resources. Failed DLL and
        /// ARX copies only log warnings, while a failing folder copy or help copy ends in false. No
        /// copy overwrites, so a file already in place makes that step fail.
        /// </summary>
        public bool copyRequiredFilesToAddinLoader(String AutodeskAutoloaderPath)
        {
            try
            {

                String srcAddInImagesPath = null;
                string destImagesFolder = AutodeskAutoloaderPath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD" + @"\Resources";
                srcAddInImagesPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\images";
                // Images land directly in Resources, where the package XML expects the icon and
                // help page.
                DirectoryCopy(srcAddInImagesPath, destImagesFolder, true);

                String srcAddInLangPath = null;
                String destLangFolder = AutodeskAutoloaderPath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD" + @"\Resources\Language";
                srcAddInLangPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\Language";
                // Language goes to Resources\Language, matching the ModuleName of the menu
                // component in the package XML, which ends in the locale folder and the Workbench
                // cuix file.
                DirectoryCopy(srcAddInLangPath, destLangFolder, true);

                String srcAddInPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\DWG\winx64";
                String dest2018 = AutodeskAutoloaderPath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD" + @"\2018";
                String dest2017 = AutodeskAutoloaderPath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD" + @"\2017";
                String dest2015 = AutodeskAutoloaderPath + "\\Contents\\" + ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD" + @"\2015";

                string componentSystemDllSrcPath = srcAddInPath + @"\ComponentSystem." + ReleaseValues.GetReleaseNumber() + ".dll";
                String AcadPlugIn2018SrcPath = srcAddInPath + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2018.arx";
                String AcadPlugIn2017SrcPath = srcAddInPath + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2017.arx";
                String AcadPlugIn2015SrcPath = srcAddInPath + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2015.arx";



                string dest2018ComponentSystemDllPath = dest2018 + @"\ComponentSystem." + ReleaseValues.GetReleaseNumber() + ".dll";
                string dest2017ComponentSystemDllPath = dest2017 + @"\ComponentSystem." + ReleaseValues.GetReleaseNumber() + ".dll";
                string dest2015ComponentSystemDllPath = dest2015 + @"\ComponentSystem." + ReleaseValues.GetReleaseNumber() + ".dll";
                String dest2018PlugInPath = dest2018 + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2018.arx";
                String dest2017PlugInPath = dest2017 + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2017.arx";
                String dest2015PlugInPath = dest2015 + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2015.arx";
                // The 2018 folder is created here because createAddinFolders does not make it; the
                // 2017 and 2015 checks find folders that createAddinFolders already made.
                if (Directory.Exists(dest2018) == false)
                {
                    Directory.CreateDirectory(dest2018);
                }
                if (Directory.Exists(dest2017) == false)
                {
                    Directory.CreateDirectory(dest2017);
                }
                if (Directory.Exists(dest2015) == false)
                {
                    Directory.CreateDirectory(dest2015);
                }
                // All three DLL copies share one try, so if the first copy throws, the other two
                // are skipped and only one warning is logged.
                try {
                   
                    //Copy the ComponentSystem DLL From Source location to Destination locations
                    File.Copy(componentSystemDllSrcPath, dest2018ComponentSystemDllPath);
                    File.Copy(componentSystemDllSrcPath, dest2017ComponentSystemDllPath);
                    File.Copy(componentSystemDllSrcPath, dest2015ComponentSystemDllPath);
                     
                }
                catch
                {
                    MessageLogger.WriteMessageLineToLog("WARNING copy Failure: " + componentSystemDllSrcPath + ", file may be missing ");
                }

                //Copy the 2018 arx file to 2018 folder
                try
                {
                    // Each ARX copy has its own try, so a missing module for one release does not
                    // stop the others; the failure only shows up later if writePackageContentsFile
                    // needs that module.
                    File.Copy(AcadPlugIn2018SrcPath, dest2018PlugInPath);

                }
                catch
                {
                    MessageLogger.WriteMessageLineToLog("WARNING copy Failure: " + dest2018PlugInPath + " file may be missing");
                }

                //Copy the 2017 arx file to 2017 folder
                try
                {
                    File.Copy(AcadPlugIn2017SrcPath, dest2017PlugInPath);
                }
                catch
                {
                    MessageLogger.WriteMessageLineToLog("WARNING copy Failure: " + dest2017PlugInPath + " file may be missing");
                }


                try
                {
                    //Copy the 2015 arx file to 2015 folder

                    File.Copy(AcadPlugIn2015SrcPath, dest2015PlugInPath);
                }
                catch
                {
                    MessageLogger.WriteMessageLineToLog("WARNING copy Failure: " + dest2015PlugInPath + " file may be missing");
                }


                //Copy the Help Path
                String helpFileSrc = ReleaseValues.GetAWPRoot() + @"\commonfiles\help\en-us\help\ref_cad\cadAutoCAD.html";
                String helpFileDest = destImagesFolder + @"\cadAutoCAD.html";

                // When the help source is missing, an empty file is created instead, so the
                // HelpFile attribute in the package XML still names an existing file.
                if(!File.Exists(helpFileSrc))
                {
                    FileStream helpFileInDest = File.Create(helpFileDest);
                    helpFileInDest.Close();
                }
                else
                {
                    // File.Copy without overwrite throws if the help file is already there; that
                    // exception reaches the outer catch and returns false.
                    File.Copy(helpFileSrc, helpFileDest);
                }
                MessageLogger.WriteMessageLineToLog("Copy Help to plug-in bundle area:");
                MessageLogger.WriteMessageLineToLog("\thelp source: " + helpFileSrc );
                MessageLogger.WriteMessageLineToLog("\thelp dest: " + helpFileDest);
          }
         catch(Exception e)
         {
                MessageLogger.WriteMessageLineToLog(e.ToString());
                return false;
         }
         return true;

        }
        /// <summary>
        /// Copies a folder's files and, when copySubDirs is true, recurses into each subfolder,
        /// creating destination folders as needed. Any exception, including one for an existing
        /// destination file, propagates to the caller, which here turns it into a false result.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // With overwrite false, a file already present at the destination makes CopyTo
                // throw an IOException, which aborts the whole copy.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // Recursion passes copySubDirs on, so the whole tree below the source is
                    // copied; for example, Language\locale\ files land in
                    // Resources\Language\locale\.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }


        /// <summary>
        /// Writes PackageContents.XML at the bundle root. The root ApplicationPackage element
        /// receives, in order, CompanyDetails, a package-level RuntimeRequirements and a Components
        /// element. Components holds its own RuntimeRequirements, the ARX ComponentEntry with four
        /// Commands, and the menu ComponentEntry. Release-dependent values come from fresh
        /// getAutoCADVersion calls. Returns false without saving when the chosen ARX is missing
        /// from the bundle, and on any exception.
        /// </summary>
        private bool writePackageContentsFile(bool bConfigForOnlyAdminUser)
        {
            try
            {
                string PackageContentsPath;

                // Makes sure the bundle root exists so Save has a target folder; it uses the same
                // folder rule as the path chosen below.
                if(_bIsAdminInstall == true && _bIsAdmin == true && bConfigForOnlyAdminUser == false)
                {
                    if(Directory.Exists(System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle")==false)
                {
                    Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle");
                    }
                }
                else
                {
                    if(Directory.Exists(System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle") == false)
                    {
                        Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle");
                    }

                }
            
            
                if (_bIsAdmin == true && _bIsAdminInstall == true && bConfigForOnlyAdminUser == false)
                {
                    PackageContentsPath = System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle" + @"\PackageContents.XML";
                }
                else
                {
                    PackageContentsPath = System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins\MelmedexWB" + ReleaseValues.GetReleaseNumber() + ".bundle" + @"\PackageContents.XML";
                }

          
                 

                MessageLogger.WriteMessageLineToLog("Creating " + PackageContentsPath);

          
                XmlDocument myDoc = new XmlDocument();
                XmlDeclaration myDeclaration = myDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement applicationPackageElement = myDoc.CreateElement("ApplicationPackage");
                applicationPackageElement.SetAttribute("ProductCode", "{6C6B872A-2ECF-4272-B7B7-1CA69B1EAD08}");
                applicationPackageElement.SetAttribute("HelpFile", "./Contents/" + ReleaseValues.GetReleaseNumberV() + @"/Winx64/AutoCAD/Resources/cadAutoCAD.html");
                applicationPackageElement.SetAttribute("Icon", "./Contents/" + ReleaseValues.GetReleaseNumberV() + @"/Winx64/AutoCAD/Resources/melmedex70.bmp");
                applicationPackageElement.SetAttribute("Description", "MELMEDEX Workbench Geometry Interface " + ReleaseValues.GetReleaseNumberFormatted());
                applicationPackageElement.SetAttribute("AppVersion", ReleaseValues.GetReleaseNumberFormatted());
                applicationPackageElement.SetAttribute("Name", "MelmedexWB" + ReleaseValues.GetReleaseNumber() );
                applicationPackageElement.SetAttribute("ProductType", "Application");
                applicationPackageElement.SetAttribute("SchemaVersion", "1.0");
                applicationPackageElement.SetAttribute("AutodeskProduct", "AutoCAD");
                applicationPackageElement.SetAttribute("FriendlyVersion", ReleaseValues.GetReleaseNumberFormatted());
                // Only en-us, de and fr map to a locale code here; for any other locale the
                // SupportedLocales attribute is left out.
                switch (ReleaseValues.GetLocale())
                {
                    case "en-us":
                        applicationPackageElement.SetAttribute("SupportedLocales", "Enu");
                        break;
                    case "de":
                        applicationPackageElement.SetAttribute("SupportedLocales", "Deu");
                        break;
                    case "fr":
                        applicationPackageElement.SetAttribute("SupportedLocales", "Fra");
                        break;
                    default:
                        break;
                }
                applicationPackageElement.SetAttribute("OnlineDocumentation", "www.melmedex.com");
                applicationPackageElement.SetAttribute("Author", "MELMEDEX, Inc.");
                applicationPackageElement.SetAttribute("UpgradeCode", "{12D6EF98-CEE6-431E-B699-DE9DE4F32B7E}");
                // With no document element yet, InsertBefore places the declaration as the first
                // node, so the root element appended next follows it.
                myDoc.InsertBefore(myDeclaration, myDoc.DocumentElement);
                myDoc.AppendChild(applicationPackageElement);

                XmlElement runtimeReq = myDoc.CreateElement("RuntimeRequirements");
                // Component-level series window: 22 and up gives R22.0 to R22.1, 21 up to 22 gives
                // R21, and everything lower, including a missing version read as 0, gives R20.
                if (getAutoCADVersion() >= 22)
                {
                    runtimeReq.SetAttribute("SeriesMax", @"R22.1");
                    runtimeReq.SetAttribute("SeriesMin", @"R22.0");
                
                }
                else if (getAutoCADVersion() >= 21 && getAutoCADVersion() < 22)
                {
                    runtimeReq.SetAttribute("SeriesMax", @"R21.1");
                    runtimeReq.SetAttribute("SeriesMin", @"R21.0");
                }
                else
                {
                    runtimeReq.SetAttribute("SeriesMax", @"R20.1");
                    runtimeReq.SetAttribute("SeriesMin", @"R20.0");
                }
                runtimeReq.SetAttribute("Platform", @"AutoCAD");
                runtimeReq.SetAttribute("OS", @"Win64");

                // Email and Phone hold a single space instead of being left out.
                XmlElement companyDetails = myDoc.CreateElement("CompanyDetails");
                
                companyDetails.SetAttribute("Name", @"MELMEDEX, Inc.");
                companyDetails.SetAttribute("Email", @" ");
                companyDetails.SetAttribute("Url", @"www.melmedex.com");
                companyDetails.SetAttribute("Phone", @" ");

                XmlElement components = myDoc.CreateElement("Components");
                components.SetAttribute("Description", "64bit Component");
                components.AppendChild(runtimeReq);

                XmlElement awpRootComponent = myDoc.CreateElement("ComponentEntry");
                awpRootComponent.SetAttribute("AppName", "WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG");
                String PlugInFolder;
                if (_bIsAdmin == true && _bIsAdminInstall == true && bConfigForOnlyAdminUser == false)
                {
                    PlugInFolder = System.Environment.GetEnvironmentVariable("PROGRAMFILES") + @"\Autodesk\ApplicationPlugins";
                }
                else
                {
                    PlugInFolder = System.Environment.GetEnvironmentVariable("APPDATA") + @"\Autodesk\ApplicationPlugins";
                }

                String AdAssemblyPath2018 = PlugInFolder + @"\MelmedexWB" + ReleaseValues.GetReleaseNumber() + @".bundle\Contents\" +
                        ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2018";

                String AdAssemblyPath2017 = PlugInFolder + @"\MelmedexWB" + ReleaseValues.GetReleaseNumber() + @".bundle\Contents\" +
                        ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2017";

                String AdAssemblyPath2015 = PlugInFolder + @"\MelmedexWB" + ReleaseValues.GetReleaseNumber() + @".bundle\Contents\" +
                        ReleaseValues.GetReleaseNumberV() + @"\Winx64\AutoCAD\2015";

                String dest2018PlugInPath = AdAssemblyPath2018 + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2018.arx";

                String dest2017PlugInPath = AdAssemblyPath2017 + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2017.arx";

                String dest2015PlugInPath = AdAssemblyPath2015 + @"\WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2015.arx";

                // Checks the module inside the bundle, not in the install tree, so the ARX must
                // already have been copied. ModuleNameWin64 names the same file as a
                // bundle-relative path with forward slashes; for example, release 21.0 needs the
                // 2017 ARX in the bundle's 2017 folder.
                if (getAutoCADVersion() >= 22)
                {
                    if(File.Exists(dest2018PlugInPath) == true)
                        awpRootComponent.SetAttribute("ModuleNameWin64", @"./Contents/" + ReleaseValues.GetReleaseNumberV() + @"/Winx64/AutoCAD/2018/WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2018.arx");
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("Missing file:  " + dest2018PlugInPath);
                        return false;
                    }
                }
                else if (getAutoCADVersion() >= 21 && getAutoCADVersion() < 22)
                {
                    if (File.Exists(dest2017PlugInPath) == true)
                        awpRootComponent.SetAttribute("ModuleNameWin64", @"./Contents/" + ReleaseValues.GetReleaseNumberV() + @"/Winx64/AutoCAD/2017/WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2017.arx");
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("Missing file:  " + dest2017PlugInPath);
                        return false;
                    }
                }
                else
                {
                    if (File.Exists(dest2015PlugInPath) == true)
                        awpRootComponent.SetAttribute("ModuleNameWin64", @"./Contents/" + ReleaseValues.GetReleaseNumberV() + @"/Winx64/AutoCAD/2015/WB" + ReleaseValues.GetReleaseNumber() + @"PlugInDWG2015.arx");
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("Missing file:  " + dest2015PlugInPath);
                        return false;
                    }
                }

                // The ARX component is set to load at AutoCAD startup, on request, and when one of
                // its commands is invoked.
                awpRootComponent.SetAttribute("AppDescription", @"Windows 64bit support");
                awpRootComponent.SetAttribute("LoadOnCommandInvocation", @"True");
                awpRootComponent.SetAttribute("LoadOnRequest", @"True");
                awpRootComponent.SetAttribute("LoadOnAutoCADStartup", @"True");

                XmlElement commands = myDoc.CreateElement(@"Commands");
                commands.SetAttribute("GroupName", @"MELMEDEX_Workbench_Geometry_Interface");

                // Each command uses the release-prefixed name for both Local and Global, for
                // example WB plus the release number plus STARTWB.
                XmlElement command1 = myDoc.CreateElement(@"Command");
                command1.SetAttribute("Local", "WB" + ReleaseValues.GetReleaseNumber() + "STARTWB");
                command1.SetAttribute("Global", "WB" + ReleaseValues.GetReleaseNumber() + "STARTWB");

                XmlElement command2 = myDoc.CreateElement(@"Command");
                command2.SetAttribute("Local", "WB" + ReleaseValues.GetReleaseNumber() + "STARTASIM");
                command2.SetAttribute("Global", "WB" + ReleaseValues.GetReleaseNumber() + "STARTASIM");

                XmlElement command3 = myDoc.CreateElement(@"Command");
                command3.SetAttribute("Local", "WB" + ReleaseValues.GetReleaseNumber() + "HELP");
                command3.SetAttribute("Global", "WB" + ReleaseValues.GetReleaseNumber() + "HELP");

                XmlElement command4 = myDoc.CreateElement(@"Command");
                command4.SetAttribute("Local", "WB" + ReleaseValues.GetReleaseNumber() + "ABOUT");
                command4.SetAttribute("Global", "WB" + ReleaseValues.GetReleaseNumber() + "ABOUT");

                //MenuFile
                XmlElement menuFileComponent = myDoc.CreateElement(@"ComponentEntry");
                // The menu component points, relative to the bundle, at the same locale cuix file
                // that updateACADEntries registers; it has no RuntimeRequirements of its own.
                menuFileComponent.SetAttribute("AppName", "MelmedexWB" + ReleaseValues.GetReleaseNumber());

                menuFileComponent.SetAttribute("ModuleName", @"./Contents/" + ReleaseValues.GetReleaseNumberV() + @"/Winx64/AutoCAD/Resources/Language/" + ReleaseValues.GetLocale() + "/Workbench" +
                    ReleaseValues.GetReleaseNumber() + ".cuix");

                XmlElement runtimeReqMo = myDoc.CreateElement("RuntimeRequirements");

                // The package-level series window uses four bands instead of the component's
                // three: below 20 gives R19, 20 up to 21 gives R20, 21 up to 22 gives R21, and 22
                // and up gives R22. A missing version read as 0 therefore gives R19 here but R20
                // in the component.
                if (getAutoCADVersion() < 20)
                { 
                    runtimeReqMo.SetAttribute(@"SeriesMax", @"R19.1");
                    runtimeReqMo.SetAttribute(@"SeriesMin", @"R19.0");
                }
                else if (getAutoCADVersion() >= 20 && getAutoCADVersion() < 21)
                {
                    runtimeReqMo.SetAttribute(@"SeriesMax", @"R20.1");
                    runtimeReqMo.SetAttribute(@"SeriesMin", @"R20.0");
                }
                else if (getAutoCADVersion() >= 21 && getAutoCADVersion() < 22)
                {
                    runtimeReqMo.SetAttribute(@"SeriesMax", @"R21.1");
                    runtimeReqMo.SetAttribute(@"SeriesMin", @"R21.0");
                }
                else
                {
                    runtimeReqMo.SetAttribute(@"SeriesMax", @"R22.1");
                    runtimeReqMo.SetAttribute(@"SeriesMin", @"R22.0");
                }
                runtimeReqMo.SetAttribute(@"Platform", @"AutoCAD");
                runtimeReqMo.SetAttribute(@"OS", @"Win64");


                // These calls fix the order inside Components: the component RuntimeRequirements
                // appended earlier comes first, then the ARX entry, then the menu entry.
                components.AppendChild(awpRootComponent);
                components.AppendChild(menuFileComponent);
                awpRootComponent.AppendChild(commands);
                commands.AppendChild(command1);
                commands.AppendChild(command2);
                commands.AppendChild(command3);
                commands.AppendChild(command4);


                applicationPackageElement.AppendChild(companyDetails);
                applicationPackageElement.AppendChild(runtimeReqMo);
                applicationPackageElement.AppendChild(components);


                // Save replaces any existing manifest at this path; it is only reached when the
                // module check above passed.
                myDoc.Save(PackageContentsPath);

         }
         catch (Exception e)
         {
                MessageLogger.WriteMessageLineToLog(e.ToString());
                return false;
         }
         return true;

         
        
        }

    }
}
