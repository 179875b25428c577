/*
 * Registers and unregisters a workbench plug-in as an in-process COM server under
 * HKEY_CLASSES_ROOT\CLSID\{plug-in GUID} for a host CAD application, and removes its Software
 * registry XML file. The constructor stores the install-mode flags and whether the spatial variant
 * is wanted. It also fills the environment category GUIDs that updateSolidEdgePlugInRegistryKeys
 * writes as subkeys. The spatial flag changes only the ProgID written into the registration; both
 * variants point InprocServer32 at the same DLL from getDllPath. Progress and failures are written
 * through MessageLogger.
 */
using System;

using System.IO;
using Microsoft.Win32;
using Melmedex.Utilities.Registry;
using RegistryKey = Microsoft.Win32.RegistryKey;
using Melmedex.Utilities;

namespace CADConfigurationUtility
{
    public class SEConfig : CADConfig
    {
        private Boolean _bIsAdmin;
        private Boolean _bIsAdminInstall;
        private Boolean _bIsNetworkInstall;
        private Boolean _bConfigureSESpatial;
        private InstalledConfiguredPackages _packageConfigState;

        /// <summary>
        /// Holds eight category key names, set once in the constructor; each one becomes an empty
        /// subkey under Environment Categories.
        /// </summary>
        private String[] seEnvironmentCategoriesList;

        public SEConfig(Boolean bIsAdmin, Boolean bIsAdminInsall, bool bIsNetworkInstall, Boolean bConfigureSESpatial, ref InstalledConfiguredPackages packageInstallState)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInsall;
            _bIsNetworkInstall = bIsNetworkInstall;
            _packageConfigState = packageInstallState;
            _bConfigureSESpatial = bConfigureSESpatial;
            // The post-increment fills indexes 0 to 7. The array length of 8 has to match the
            // number of entries, so a ninth entry would throw IndexOutOfRangeException.
            int numCategoryListItems = 0;
            seEnvironmentCategoriesList = new String[8];
            seEnvironmentCategoriesList[numCategoryListItems++] = "{26618394-09D6-11D1-BA07-080036230602}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{26618395-09D6-11D1-BA07-080036230602}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{26618396-09D6-11D1-BA07-080036230602}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{26618398-09D6-11D1-BA07-080036230602}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{2C3C2A72-3A4A-471D-98B5-E3A8CFA4A2BF}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{7313526A-276F-11D4-B64E-00C04F79B2BF}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{9CBF2809-FF80-4DBC-98F2-B82DABF3530F}";
            seEnvironmentCategoriesList[numCategoryListItems++] = "{D9B0BB85-3A6C-4086-A0BB-88A1AAD57A58}";
        }

        /// <summary>
        /// Resolves to &lt;root&gt;\aisol\CADIntegration\&lt;plug-in
        /// folder&gt;\&lt;platform&gt;\DSPlugInSECOM.dll, which becomes the InprocServer32 default
        /// value.
        /// </summary>
        public String getDllPath()
        {
            String path = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\Solid Edge\\" + ReleaseValues.GetSystemDir();
            return path + "\\DSPlugInSECOM.dll";
        }

        /// <summary>
        /// The flag comes in as an argument. updateSolidEdgePlugInRegistryKeys passes the stored
        /// field and appends the release number, so release "231" with the spatial flag set gives
        /// DSSpatialImport.DSPlugInObject231.
        /// </summary>
        public String getProgId(Boolean bConfigureSESpatial)
        {
            if (!bConfigureSESpatial)
                return "DSPlugInSE.DSPlugInObject";
            else
                return "DSSpatialImport.DSPlugInObject";
        }

        /// <summary>
        /// Uses the same shared-or-per-user folder rule as the other configuration classes, with
        /// the bConfigForOnlyAdminUser argument in the second test. bSoftwareFileNotPresent is only
        /// set to true, and only when the file is missing, so the caller has to initialize it. A
        /// missing file still returns true; only an exception returns false.
        /// </summary>
        public Boolean deleteMelvirenRegistryXML(Boolean bConfigForOnlyAdminUser, ref Boolean bSoftwareFileNotPresent)
        {
            String MelvirenRegFolder = null, strMelvirenRegFile;
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
            {
                MelvirenRegFolder = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else if (_bIsAdmin && _bIsAdminInstall && !bConfigForOnlyAdminUser && !_bIsNetworkInstall)
            {
                MelvirenRegFolder = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else
            {
                MelvirenRegFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }

            Boolean bFilesRemoved = true;

            // Update the MelvirenRegistry XML files under AWP_ROOT or under $USERPROFILE\Melmedex\
            strMelvirenRegFile = MelvirenRegFolder + "\\append\\SolidEdge.Software.XML";
            try
            {
                
                if (File.Exists(strMelvirenRegFile))
                {
                    File.Delete(strMelvirenRegFile);
                }
                else
                {
                    bFilesRemoved = false;
                    bSoftwareFileNotPresent = true;
                    MessageLogger.WriteMessageLineToLog("Unable to remove Solid Edge Plug-In MELMEDEX Software Key.  File " + strMelvirenRegFile + " does not exist");
                    MessageLogger.WriteMessageLineToLog("Geometry Interface was not configured for this user.  However, it is possible that an administrative user has already configured the product for all users");
                }
                
            }
            catch (Exception exc)
            {
                MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML " + exc.ToString());
                return false;
            }

            if (bFilesRemoved)
                MessageLogger.WriteMessageLineToLog("Successfully Removed: " + Environment.NewLine +
                                                    "\t" + strMelvirenRegFile);

            return true;
        }

        /// <summary>
        /// With bUnconfigure false it creates or opens the CLSID key and writes the display value,
        /// AutoConnect, the category subkeys, InprocServer32, ProgID, Programmable, Summary and
        /// TypeLib. A subkey that cannot be created clears bWriteKeySuccess, but the remaining
        /// writes continue. With bUnconfigure true it deletes the whole key tree if present and
        /// returns true. Registry exceptions, such as missing rights on HKEY_CLASSES_ROOT, are not
        /// caught here and reach the caller.
        /// </summary>
        public bool updateSolidEdgePlugInRegistryKeys(bool bUnconfigure)
        {
            bool bWriteKeySuccess = true;

            // The reg key to the DS plugIn was installed before in our earlier DSPlugIn installation.  We need to overwrite it to remove the old key 
            // value names that we inserted, because otherwise SE doesn't load our spatial plugIn for the desktop (they are designed to share only one CAD
            // plugIn dll per reg key.)
            String strSolidEdgePlugInKeyPath = @"CLSID\{" + ReleaseValues.GetSolidEdgePlugInLibGuid() + "}";

            if (!bUnconfigure)
            {
                // CreateSubKey opens the key writable when it exists and creates it otherwise, so
                // configuring twice rewrites the same values.
                RegistryKey seRegKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(strSolidEdgePlugInKeyPath);

                if (seRegKey != null)
                {
                    // The display text uses the dotted release number, and AutoConnect below is
                    // stored as a REG_DWORD of 1.
                    seRegKey.SetValue("409", "MELMEDEX " + ReleaseValues.GetReleaseNumberFormatted());
                    seRegKey.SetValue("AutoConnect", 1, RegistryValueKind.DWord);

                    RegistryKey categoryRegKey = seRegKey.CreateSubKey("Environment Categories");
                    if (categoryRegKey != null)
                    {
                        // Only each category key's existence is recorded; no values are written
                        // under it.
                        foreach (String strCategory in seEnvironmentCategoriesList)
                        {
                            RegistryKey regKeyTemp = categoryRegKey.CreateSubKey(strCategory);
                            regKeyTemp.Close();
                        }
                        categoryRegKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }
                    RegistryKey implementedCategoriesRegKey = seRegKey.CreateSubKey("Implemented Categories");
                    if (implementedCategoriesRegKey != null)
                    {
                        // Registers a single fixed category GUID as an implemented category.
                        RegistryKey macroRegKey = implementedCategoriesRegKey.CreateSubKey("{26B1D2D1-2B03-11D2-B589-080036E8B802}");
                        if (macroRegKey != null)
                        {
                            macroRegKey.Close();
                        }
                        else
                        {
                            bWriteKeySuccess = false;
                        }
                        implementedCategoriesRegKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }

                    // This is the standard in-process server entry: the default value is the DLL
                    // path from getDllPath, and ThreadingModel is Both.
                    RegistryKey inprocServerRegKey = seRegKey.CreateSubKey("InprocServer32");
                    if (inprocServerRegKey != null)
                    {
                        inprocServerRegKey.SetValue("", getDllPath());
                        inprocServerRegKey.SetValue("ThreadingModel", "Both");
                        inprocServerRegKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }

                    RegistryKey regKey = seRegKey.CreateSubKey("ProgID");
                    if (inprocServerRegKey != null)
                    {
                        // The release-suffixed ProgID keeps different releases from sharing one
                        // name.
                        regKey.SetValue("", getProgId(_bConfigureSESpatial) + ReleaseValues.GetReleaseNumber());
                        regKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }

                    // Programmable is created empty; its presence is the whole entry.
                    RegistryKey programmableRegKey = seRegKey.CreateSubKey("Programmable");
                    if (programmableRegKey != null)
                    {
                        programmableRegKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }

                    regKey = seRegKey.CreateSubKey("Summary");
                    if (programmableRegKey != null)
                    {
                        regKey.SetValue("409", "MELMEDEX (R) Workbench Geometry Interface for Solid Edge (R)");
                        regKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }

                    regKey = seRegKey.CreateSubKey("TypeLib");
                    if (regKey != null)
                    {
                        // ReleaseValues returns the type library GUID without braces, so they are
                        // added here.
                        regKey.SetValue("", "{" + ReleaseValues.GetSolidEdgeTypeLibGuid() + "}");
                        regKey.Close();
                    }
                    else
                    {
                        bWriteKeySuccess = false;
                    }

                    seRegKey.Close();
                }
            }
            else
            {
                // A read-only handle serves only as an existence probe and is closed before
                // DeleteSubKeyTree runs through ClassesRoot. On this path bWriteKeySuccess stays
                // true.
                RegistryKey existingRegKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(strSolidEdgePlugInKeyPath);
                // make a sanity check not to delete a non-existing key
                if (existingRegKey != null)
                {
                    existingRegKey.Close(); 
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(strSolidEdgePlugInKeyPath);
                }
            }

            return bWriteKeySuccess;
        }
    }
}
