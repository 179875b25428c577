/*
 * Finds the Engineering and Direct Modeler variants of a host CAD application through
 * HKEY_CLASSES_ROOT entries, and registers or unregisters a .NET CAD controller class for COM.
 * Initialize has to run first: it sets Version, from which RegistryVersion derives key-name
 * suffixes, and it fills _engineeringConfiguration and _scdmConfiguration, each left null when
 * that variant is not found. UpdateCADControllerRegistryKeys then takes one of those install
 * folders to build the controller DLL's file URL. It writes the ProgID under HKEY_CLASSES_ROOT and
 * the CLSID under HKLM\SOFTWARE\Classes\CLSID, or deletes both. deleteMelvirenRegistryXML removes
 * the import XML file using the same shared-or-per-user folder rule as the other configuration
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using Melmedex.Utilities;
using Microsoft.Win32;
using Melmedex.Utilities.Registry;
using RegistryKey = Microsoft.Win32.RegistryKey;
using System.Management;

namespace CADConfigurationUtility
{
    /// <summary>
    /// Pairs the variant that was found with its install folder. Location holds the folder from the
    /// registry Path value and can be null for Direct Modeler.
    /// </summary>
    public class SpaceClaimConfig
    {
        public eSpaceClaimConfigurationSource ConfigurationSource { get; set; }
        public String Location { get; set; }
    }

    public class SpaceClaimConfigurationManager : CADConfig
    {
        public String Version { get; set; }
        private Boolean _bIsAdmin;
        private Boolean _bIsAdminInstall;
        private Boolean _bIsNetworkInstall;
        private Boolean _bOutputToLogFile = true;

        /// <summary>
        /// Removes every dot from Version, so "18.2" becomes "182" for use in key names. Version
        /// has to be set by Initialize first, because a null Version throws here.
        /// </summary>
        public String RegistryVersion
        {
            get
            {
                String pattern = @".";
                String replace = @"";
                return String.Join(replace, Version.Split(pattern.ToCharArray()));
            }
        }

        /// <summary>
        /// True once Initialize has found the Engineering variant; UpdateCADControllerRegistryKeys
        /// checks this before reading its Location.
        /// </summary>
        public Boolean IsSpaceClaimEngineeringPresent
        {
            get
            {
                return (_engineeringConfiguration == null) ? false : true;
            }
        }

        public Boolean IsSpaceClaimDirectModelerPresent
        {
            get
            {
                return (_scdmConfiguration == null) ? false : true;
            }
        }

        public SpaceClaimConfig SpaceClaimEngineeringConfiguration
        {
            get
            {
                return _engineeringConfiguration;
            }
        }

        public SpaceClaimConfig SpaceClaimDirectModelerConfiguration
        {
            get
            {
                return _scdmConfiguration;
            }
        }

        public String ProgId
        {
            get
            {
                return "SpaceClaim.MelmedexSCPlugIn";
            }
        }

        /// <summary>
        /// These stay null until the matching Initialize lookup succeeds; the presence properties
        /// and UpdateCADControllerRegistryKeys read them.
        /// </summary>
        SpaceClaimConfig _engineeringConfiguration;
        SpaceClaimConfig _scdmConfiguration;

        public SpaceClaimConfigurationManager(Boolean bIsAdmin, Boolean bIsAdminInsall, bool bIsNetworkInstall)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInsall;
            _bIsNetworkInstall = bIsNetworkInstall;
        }

        /// <summary>
        /// Version is assigned before the lookups because both build registry key names and folder
        /// names from it. Each lookup assigns its field only on success, so a later call with
        /// another version does not clear a configuration found earlier.
        /// </summary>
        public void Initialize(String version, bool bCaptureOutputInLogFile)
        {
            Version = version;
            _bOutputToLogFile = bCaptureOutputInLogFile;

            InitializeSpaceClaimEngineeringConfiguration();
            InitializeSpaceClaimDirectModelerConfiguration();
        }

        /// <summary>
        /// Deletes &lt;folder&gt;\append\SpaceClaimImport.XML, choosing the folder as the other
        /// configuration classes do and using the bConfigForOnlyAdminUser argument in the second
        /// test. A missing file is logged and still returns true; only an exception returns false.
        /// </summary>
        public Boolean deleteMelvirenRegistryXML(Boolean bConfigForOnlyAdminUser)
        {
            String MelvirenRegFolder = null;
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
            String strMelvirenRegFile = MelvirenRegFolder + "\\append\\SpaceClaimImport.XML";
            try
            {
                if (File.Exists(strMelvirenRegFile))
                {
                    File.Delete(strMelvirenRegFile);
                }
                else
                {
                    bFilesRemoved = false;
                    MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML Inventor failed, file " + strMelvirenRegFile + " does not exist");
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
        /// Picks the install folder as follows. A requested variant is used only when it was found;
        /// NotSelected prefers Engineering and falls back to Direct Modeler; any other case returns
        /// false before the registry is touched. For example, asking for DirectModeler when only
        /// Engineering was found returns false.
        /// </summary>
        public Boolean UpdateCADControllerRegistryKeys(eSpaceClaimConfigurationSource source, Boolean bUnconfigure)
        {
            // The suffix is read once so that the ProgID key and the CLSID's ProgId value use the
            // same one.
            String RegVersion = RegistryVersion;

            String MelmedexGuid = ReleaseValues.GetCADControllerGuid();
            String codebase_fileprefix = "file:///";
            if (source == eSpaceClaimConfigurationSource.DirectModeler && IsSpaceClaimDirectModelerPresent)
            {
                codebase_fileprefix += SpaceClaimDirectModelerConfiguration.Location;
            }
            else if (source == eSpaceClaimConfigurationSource.Engineering && IsSpaceClaimEngineeringPresent)
            {
                codebase_fileprefix += SpaceClaimEngineeringConfiguration.Location;
            }
            else if (source == eSpaceClaimConfigurationSource.NotSelected)
            {
                if (IsSpaceClaimEngineeringPresent)
                {
                    codebase_fileprefix += SpaceClaimEngineeringConfiguration.Location;
                }
                else if (IsSpaceClaimDirectModelerPresent)
                {
                    codebase_fileprefix += SpaceClaimDirectModelerConfiguration.Location;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            String ReleaseVersion = ReleaseValues.GetReleaseNumberFormatted();
            codebase_fileprefix = System.IO.Path.Combine(codebase_fileprefix, "Addins");
            codebase_fileprefix = System.IO.Path.Combine(codebase_fileprefix, "MELMEDEX " + ReleaseVersion);
            codebase_fileprefix = System.IO.Path.Combine(codebase_fileprefix, "MelmedexCadController." + ReleaseVersion + ".dll");
            codebase_fileprefix = codebase_fileprefix.Replace('\\', '/');
            try
            {
                // Unconfigure removes both the versioned ProgID key and the CLSID tree. An absent
                // ProgID key is passed over; DeleteSubKeyTree throws when the CLSID key is absent,
                // which lands in the catch and returns false.
                if (bUnconfigure)
                {
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("SpaceClaim.MelmedexCadController." + RegVersion, false);
                    // The CLSID parent is opened writable. If it cannot be opened, nothing more is
                    // deleted and the method still reports success.
                    using (Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\CLSID", true))
                    {
                        if (hklm != null)
                        {
                            // Make a sanity check not to delete a non-existing key
                            // This can be called before and admin has configured the cad controller, so its not always clear
                            // that this key exists.
                            hklm.DeleteSubKeyTree(MelmedexGuid);
                            hklm.Close();
                        }
                    };
                    MessageLogger.WriteMessageLineToLog("Successful update of CAD Controller");
                    return true;
                }


                // Creates the ProgID key named with the dot-free version, for example
                // SpaceClaim.MelmedexCadController.182. Its default value is the class name, and
                // its CLSID subkey points at the controller GUID.
                using (RegistryKey progIdReg = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("SpaceClaim.MelmedexCadController." + RegVersion))
                {
                    if (progIdReg != null)
                    {
                        progIdReg.SetValue("", "MelmedexCadController.PmCADController");
                        RegistryKey clsiIdReg = progIdReg.CreateSubKey("CLSID");
                        if (clsiIdReg != null)
                        {
                            clsiIdReg.SetValue("", MelmedexGuid);
                            clsiIdReg.Close();
                        }
                        progIdReg.Close();
                    }
                    else
                    {
                        MessageLogger.WriteMessageLineToLog(progIdReg.ToString() + " Doesn't exist");
                    }
                }

                // The CLSID entry is written under HKLM explicitly. ReadWriteSubTree lets the
                // subkeys below be created and written through this handle.
                using (Microsoft.Win32.RegistryKey hklmclsid = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\CLSID", true))
                {
                    if (hklmclsid != null)
                    {
                        using (Microsoft.Win32.RegistryKey hklm = hklmclsid.CreateSubKey(MelmedexGuid, RegistryKeyPermissionCheck.ReadWriteSubTree))
                        {
                            if (hklm != null)
                            {
                                hklm.SetValue("", "MelmedexCadController.PmCADController");
                                using (RegistryKey inprocServer32Reg = hklm.CreateSubKey("InprocServer32"))
                                {
                                    if (inprocServer32Reg != null)
                                    {
                                        // Registering mscoree.dll as the server, together with
                                        // Assembly, Class, CodeBase and RuntimeVersion, is the
                                        // registration form for a .NET class exposed to COM: the
                                        // runtime loads the assembly from CodeBase and creates
                                        // Class.
                                        inprocServer32Reg.SetValue("RuntimeVersion", "v4.0.30319");
                                        // The assembly display name uses Version as passed to
                                        // Initialize, while the CodeBase file name uses the dotted
                                        // release from ReleaseValues.
                                        inprocServer32Reg.SetValue("Assembly", "MelmedexCadController." + Version + ", Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
                                        inprocServer32Reg.SetValue("", "mscoree.dll");
                                        inprocServer32Reg.SetValue("Class", "MelmedexCadController.PmCADController");
                                        inprocServer32Reg.SetValue("ThreadingModel", "Both");
                                        inprocServer32Reg.SetValue("CodeBase", codebase_fileprefix);
                                        using (RegistryKey clsidSubReg = inprocServer32Reg.CreateSubKey("1.0.0.0"))
                                        {
                                            if (clsidSubReg != null)
                                            {
                                                clsidSubReg.SetValue("RuntimeVersion", "v4.0.30319");
                                                clsidSubReg.SetValue("CodeBase", codebase_fileprefix);
                                                clsidSubReg.SetValue("Class", "MelmedexCadController.PmCADController");
                                                clsidSubReg.SetValue("Assembly", "MelmedexCadController." + Version + ", Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
                                                clsidSubReg.Close();
                                            }
                                            else
                                            {
                                                MessageLogger.WriteMessageLineToLog(clsidSubReg.ToString() + " Doesn't exist");
                                            }
                                            clsidSubReg.Close();
                                        }
                                    }
                                    else
                                    {
                                        MessageLogger.WriteMessageLineToLog(inprocServer32Reg.ToString() + " cannot be created");
                                    }
                                    inprocServer32Reg.Close();
                                }
                                // Links the CLSID back to the ProgID written above, so the two
                                // entries point at each other.
                                using (RegistryKey clsProgIdReg = hklm.CreateSubKey("ProgId"))
                                {
                                    if (clsProgIdReg != null)
                                    {
                                        clsProgIdReg.SetValue("", "SpaceClaim.MelmedexCadController." + RegVersion);
                                        clsProgIdReg.Close();
                                    }
                                    else
                                    {
                                        MessageLogger.WriteMessageLineToLog(clsProgIdReg.ToString() + " cannot be created");
                                    }
                                    clsProgIdReg.Close();
                                }
                            }
                            else
                            {
                                MessageLogger.WriteMessageLineToLog(hklmclsid.ToString() + " cannot be created");
                            }
                            hklm.Close();
                        }
                    }
                    else
                    {
                        MessageLogger.WriteMessageLineToLog(hklmclsid.ToString() + " cannot be created");
                    }
                    hklmclsid.Close();
                }
                // This point is reached even when a subkey could not be created, because those
                // branches only log.
                MessageLogger.WriteMessageLineToLog("Successful update of CAD Controller");
                return true;
            }
            catch (Exception e)
            {
                e.ToString();
                MessageLogger.WriteMessageLineToLog("Failed to update of CAD Controller, Exception: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Engineering is accepted only when SpaceClaim.Location has a Path value,
        /// SpaceClaim.MelmedexSCDM is absent, and the add-in folder and DLL for this Version exist.
        /// Otherwise _engineeringConfiguration stays null.
        /// </summary>
        private void InitializeSpaceClaimEngineeringConfiguration()
        {
            RegistryKey hkcrReg = Microsoft.Win32.Registry.ClassesRoot;
            // The key is opened read-only; its Path value is the install folder.
            RegistryKey scLocationReg = hkcrReg.OpenSubKey("SpaceClaim.Location");
            if (scLocationReg != null)
            {
                RegistryKey melmedexReg = hkcrReg.OpenSubKey("SpaceClaim.MelmedexSCDM");
                if (melmedexReg != null)
                {
                    MessageLogger.WriteMessageLineToLog(melmedexReg.ToString() + " present, abort InitializeSpaceClaimEngineeringConfigurationg");
                    melmedexReg.Close();
                    scLocationReg.Close();
                    return;
                }
                // The as-cast yields null both for a missing value and for a non-string one.
                String installFolder = scLocationReg.GetValue("Path") as String;
                if (installFolder == null)
                {
                    scLocationReg.Close();
                    return;
                }

                // A trailing backslash is trimmed so the joins below do not double it; for
                // example, "C:\SC\" becomes "C:\SC".
                if (installFolder[installFolder.Length - 1] == '\\')
                {
                    installFolder = installFolder.Remove(installFolder.Length - 1);
                }

                // Version appears both in this folder name and in the DLL name below, so "18.2"
                // gives a folder ending in " 18.2\" and a DLL named MelmedexSCPlugin.18.2.dll.
                string MelmedexSCPlugInfolder = installFolder + "\\Addins\\MELMEDEX " + Version + "\\";
                bool bCalledFromSetupTab = false;
                // Walks the whole call stack. If any frame's method signature contains
                // buildSetupTab2, the folder and DLL existence checks below are skipped and the
                // variant is accepted from the registry alone.
                StackTrace stackTrace = new StackTrace();
                foreach (StackFrame frame in stackTrace.GetFrames())
                {
                    string methodname = frame.GetMethod().ToString();
                    if (methodname.Contains("buildSetupTab2"))
                    {
                        bCalledFromSetupTab = true;
                    }
                }
                // The folder is checked before the DLL, so a missing folder logs the folder path
                // and a missing DLL logs the file path.
                if (!Directory.Exists(MelmedexSCPlugInfolder) && !bCalledFromSetupTab)
                { // to make sure that the SC solution is intank.
                    MessageLogger.WriteMessageLineToLog(MelmedexSCPlugInfolder + " is not present, abort InitializeSpaceClaimEngineeringConfigurationg");
                    scLocationReg.Close();
                    return;
                }

                String MelmedexSCPlugInLocation = MelmedexSCPlugInfolder + "MelmedexSCPlugin." + Version + ".dll";
                if (!File.Exists(MelmedexSCPlugInLocation) && !bCalledFromSetupTab)
                {
                    MessageLogger.WriteMessageLineToLog(MelmedexSCPlugInLocation + " is not present, abort InitializeSpaceClaimEngineeringConfigurationg");
                    scLocationReg.Close();
                    return;
                }

                // Location keeps the install folder, not the add-in folder;
                // UpdateCADControllerRegistryKeys appends Addins itself.
                _engineeringConfiguration = new SpaceClaimConfig();
                _engineeringConfiguration.ConfigurationSource = eSpaceClaimConfigurationSource.Engineering;
                _engineeringConfiguration.Location = installFolder;
                scLocationReg.Close();
            }
        }

        /// <summary>
        /// Direct Modeler is found through a versioned key. For example, Version "18.2" looks up
        /// "SpaceClaim.MelmedexSCDM.182". Path may be null and is stored as is.
        /// </summary>
        private void InitializeSpaceClaimDirectModelerConfiguration()
        {
            RegistryKey hkcrReg = Microsoft.Win32.Registry.ClassesRoot;
            // When this versioned key is missing, _scdmConfiguration stays null and Direct Modeler
            // counts as absent.
            RegistryKey scReg = hkcrReg.OpenSubKey("SpaceClaim.MelmedexSCDM." + RegistryVersion);
            if (scReg != null)
            {
                String installFolder = scReg.GetValue("Path") as String;
                // Unlike the Engineering lookup, no folder or DLL existence check is made before
                // the variant is accepted.
                _scdmConfiguration = new SpaceClaimConfig();
                _scdmConfiguration.ConfigurationSource = eSpaceClaimConfigurationSource.DirectModeler;
                _scdmConfiguration.Location = installFolder;
                scReg.Close();
            }
        }
    }
}
