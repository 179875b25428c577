/*
 * Registers or removes importer plug-ins in two ways: by writing or deleting XML fragment files
 * named <format>.Software.XML in an append folder, or by calling the base-class helpers
 * createMelvirenRegistryXML2 and createComponentRegistry. The constructor fixes five install-mode
 * flags. getRegistryPath turns them into the target folder, and every call into the base class
 * passes them on. Most register methods first run a file-existence check on their importer
 * library, which logs the outcome, and only then build the path and write, delete or delegate.
 * Progress goes through MessageLogger, so its log path must be set for any of it to be kept.
 */
using Melmedex.Utilities;
using System;
using System.IO;

//disable the "never used" warnings for internals of this file.
#pragma warning disable CS0169
#pragma warning disable CS0414
#pragma warning disable CS0649

namespace CADConfigurationUtility
{
    /// <summary>
    /// Registers or unregisters each CAD importer. Every public melvirenRegister method returns
    /// true only when its step finished, and most set bNotConfig to say whether the importer was
    /// found.
    /// </summary>
    public class Readers : CADConfig
    {
        /// <summary>
        /// Install-mode flags fixed at construction. getRegistryPath reads them and the base-class
        /// calls receive them, so one Readers instance serves one install mode.
        /// </summary>
        private bool _bIsAdmin;
        private bool _bIsAdminInstall;
        private bool _bConfigForOnlyAdminUser;
        /// <summary>
        /// Where a method checks it, true selects forward-slash paths and shared-library names.
        /// Several path getters and checks build Windows paths without consulting it.
        /// </summary>
        private bool _bIsUnix;
        private bool _bIsNetworkInstall;

        /// <summary>
        /// Set by most register methods and by testCCEDllExistance: true after a library check
        /// failed, false once it passed. melvirenRegisterIGES and melvirenRegisterSTEP leave it as
        /// the previous call set it, so read it right after the call it is meant to describe.
        /// </summary>
        public bool bNotConfig;

        public Readers(bool bIsAdmin, bool bIsAdminInstall, bool bConfigForOnlyAdminUser, bool bIsNetworkInstall, bool bIsUnix)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInstall;
            _bConfigForOnlyAdminUser = bConfigForOnlyAdminUser;
            _bIsNetworkInstall = bIsNetworkInstall;
            _bIsUnix = bIsUnix;
        }

        /// <summary>
        /// Picks the folder that holds the append subfolder. Two cases use the shared folder
        /// &lt;AWP root&gt;/commonfiles/registry/&lt;system dir&gt;: an admin on a non-admin,
        /// non-network install, and an admin install not limited to the admin user. Every other
        /// combination, including any network install or a non-admin user, uses the library's
        /// per-user Registry.UserFileFolder. Example: admin, admin install and
        /// config-for-only-admin-user all true falls through to the per-user folder.
        /// </summary>
        private string getRegistryPath()
        {
            string registryPath = "";

            // When this branch matches, _bConfigForOnlyAdminUser is not consulted, so it has no
            // effect for a non-admin, non-network install.
            if ((_bIsAdmin == true) && (_bIsAdminInstall == false) && (_bIsNetworkInstall == false))
            {
                if (_bIsUnix == false)
                {
                    registryPath = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
                }

                else
                {
                    registryPath = ReleaseValues.GetAWPRoot() + @"/commonfiles/registry/" + ReleaseValues.GetSystemDir();
                }
            }

            else if (_bIsAdmin && _bIsAdminInstall && (_bConfigForOnlyAdminUser == false) && (_bIsNetworkInstall == false))
            {
                if (_bIsUnix == false)
                {
                    registryPath = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
                }

                else
                {
                    registryPath = ReleaseValues.GetAWPRoot() + @"/commonfiles/registry/" + ReleaseValues.GetSystemDir();
                }
            }

            else
            {
                // The per-user folder is read only after this base-class check passes. On false
                // the method returns the empty string it started with.
                if (checkCreateMelvirenUserRegAppendFolder() == false)
                {
                    return registryPath;
                }

                registryPath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }

            return registryPath;
        }

        /// <summary>
        /// Writes or deletes one fragment file. Configuring overwrites the file with a KEYS/KEY
        /// tree: SOFTWARE, a fixed key, a key named by GetReleaseNumberV(), CADIntegration,
        /// PlugIns, and then a per-format key whose values give the file extensions, the ProgId and
        /// RunOutOfProc. Unconfiguring deletes the file. The method returns false only when an
        /// exception is caught, so a missing file on unconfigure still returns true.
        /// </summary>
        private bool melvirenRegisterReader(string productSoftwareFilePath, bool bUnconfigure, string Product)
        {
            bool bFileDeleted;

            if (bUnconfigure == false)
            {
                try
                {
                    // Append false replaces an existing fragment, so configuring twice leaves one
                    // copy of the keys rather than two.
                    using (StreamWriter ProductSoftwareFile = new StreamWriter(productSoftwareFilePath, false))
                    {
                        ProductSoftwareFile.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\" ?> ");
                        ProductSoftwareFile.WriteLine("<KEYS>");
                        ProductSoftwareFile.WriteLine("  <KEY ObjectName=\"SOFTWARE\" RegObjectType=\"0\">");
                        ProductSoftwareFile.WriteLine("    <KEYS>");
                        ProductSoftwareFile.WriteLine("      <KEY ObjectName=\"MELMEDEX, Inc.\" RegObjectType=\"0\">");
                        ProductSoftwareFile.WriteLine("        <KEYS>");
                        // The release key uses GetReleaseNumberV(), a different getter from the
                        // GetReleaseNumber() that fills the ProgId suffixes below.
                        ProductSoftwareFile.WriteLine("          <KEY ObjectName=\"" + ReleaseValues.GetReleaseNumberV() + "\" RegObjectType=\"0\">");
                        ProductSoftwareFile.WriteLine("            <KEYS>");
                        ProductSoftwareFile.WriteLine("              <KEY ObjectName=\"CADIntegration\" RegObjectType=\"0\">");
                        ProductSoftwareFile.WriteLine("                <KEYS>");
                        ProductSoftwareFile.WriteLine("                  <KEY ObjectName=\"PlugIns\" RegObjectType=\"0\">");
                        ProductSoftwareFile.WriteLine("                    <KEYS>");

                        // Product picks the per-format key. Among this class's callers, only
                        // melvirenRegisterACIS, melvirenRegisterIGES, melvirenRegisterSTEP,
                        // melvirenRegisterParasolid and melvirenRegisterSTL reach this branch, and
                        // each passes a name matched here. The other callers use this method only
                        // to unconfigure.
                        if (Product == "CatiaV4")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"Catia4\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.model;*.exp;*.session;*.dlv\" ValueType=\"2\"/>");
                            // This and the other ProgId lines use the two-argument format overload
                            // of WriteLine, so {0} becomes GetReleaseNumber(). A release value R
                            // gives a ProgId ending in .DSPlugInObject.R.
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"DSSpatialImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }
                        else if (Product == "ACIS")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"ACIS\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.sat;*.sab\" ValueType=\"2\"/>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"DSACISImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }
                        else if (Product == "IGES")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"Iges\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.igs;*.iges\" ValueType=\"2\"/>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"WBIgesImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }
                        else if (Product == "STEP")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"Step\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.stp;*.step\" ValueType=\"2\"/>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"WBStepImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }
                        else if (Product == "JTOpen")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"JTOpen\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.jt\" ValueType=\"2\"/>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"DSSpatialImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }
                        else if (Product == "Parasolid")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"Parasolid\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.x_t;*.xmt_txt;*.x_b;*.xmt_bin\" ValueType=\"2\"/>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"DSParasolidImport.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }
                        else if (Product == "STL")
                        {
                            ProductSoftwareFile.WriteLine("                      <KEY ObjectName=\"STL\" RegObjectType=\"0\">");
                            ProductSoftwareFile.WriteLine("                        <VALUES>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"Extensions\" Value=\"*.stl\" ValueType=\"2\"/>");
                            ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"ProgId\" Value=\"WBPlugInSTL.DSPlugInObject.{0}\" ValueType=\"2\"/>", ReleaseValues.GetReleaseNumber());
                        }

                        // Written for every format after the per-format lines: RunOutOfProc as a
                        // ValueType 4 value of 1, followed by the closing tags, which unwind the
                        // opening chain in reverse.
                        ProductSoftwareFile.WriteLine("                          <VALUE ObjectName=\"RunOutOfProc\" Value=\"1\" ValueType=\"4\"/>");
                        ProductSoftwareFile.WriteLine("                        </VALUES>");
                        ProductSoftwareFile.WriteLine("                      </KEY>");
                        ProductSoftwareFile.WriteLine("                    </KEYS>");
                        ProductSoftwareFile.WriteLine("                  </KEY>");
                        ProductSoftwareFile.WriteLine("                </KEYS>");
                        ProductSoftwareFile.WriteLine("              </KEY>");
                        ProductSoftwareFile.WriteLine("            </KEYS>");
                        ProductSoftwareFile.WriteLine("          </KEY>");
                        ProductSoftwareFile.WriteLine("        </KEYS>");
                        ProductSoftwareFile.WriteLine("      </KEY>");
                        ProductSoftwareFile.WriteLine("    </KEYS>");
                        ProductSoftwareFile.WriteLine("  </KEY>");
                        ProductSoftwareFile.WriteLine("</KEYS>");

                        ProductSoftwareFile.Close();
                    }
                }

                catch (Exception e)
                {
                    // A write failure, such as a missing folder or denied access, is logged with
                    // its full exception text and reported as false. The success line below is
                    // therefore logged only after the whole file was written.
                    MessageLogger.WriteMessageLineToLog("Exception " + e.ToString());
                    return false;
                }

                MessageLogger.WriteMessageLineToLog("Successfully Created: " + productSoftwareFilePath);
            }

            else
            {
                // Starts true so that only the missing-file branch suppresses the removal message
                // below.
                bFileDeleted = true;

                try
                {
                    // File.Exists returns false rather than throwing for a missing, invalid or
                    // inaccessible path, so all of these land in the missing-file branch.
                    if (File.Exists(productSoftwareFilePath))
                    {
                        File.Delete(productSoftwareFilePath);
                    }
                    else
                    {
                        // A missing file is logged as a likely uninstalled package but is not
                        // treated as a failure: the method still returns true.
                        bFileDeleted = false;
                        MessageLogger.WriteMessageLineToLog("deleteMelvirenRegistryXML " + Product + " failed, file " + productSoftwareFilePath + " does not exist");
                        MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
                    }
                }
                catch (Exception e)
                {
                    MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML " + e.ToString());
                    return false;
                }

                if (bFileDeleted)
                {
                    MessageLogger.WriteMessageLineToLog("Successfully Removed: " + productSoftwareFilePath);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when this format's importer library exists, and logs either that it will
        /// register or that it is skipped. On Windows the path is &lt;AWP
        /// root&gt;\aisol\CADIntegration\&lt;format&gt;\&lt;system dir&gt;\&lt;library&gt;.dll, and
        /// on Unix it is &lt;AWP root&gt;/aisol/dll/&lt;system dir&gt;/&lt;library&gt;.so.
        /// testParasolidDllExistance and testSTLDllExistance follow the same pattern.
        /// </summary>
        private bool testAcisDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string systemDir = ReleaseValues.GetSystemDir();
            string dllPath;

            if (_bIsUnix == false)
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\ACIS\" + systemDir + @"\DSACISImportCOM.dll";
            }

            else
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + systemDir + @"/libdsparasolidimportcom.so";
            }

            if (File.Exists(dllPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            // Logged the same way whether the caller is about to configure or unconfigure, because
            // the check runs before that choice is made.
            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + dllPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            return false;
        }

        /// <summary>
        /// Gate for melvirenRegisterParasolid. A false result makes that method set bNotConfig and
        /// return false.
        /// </summary>
        private bool testParasolidDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string systemDir = ReleaseValues.GetSystemDir();
            string dllPath;

            if (_bIsUnix == false)
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\Parasolid\" + systemDir + @"\DSParasolidImportCOM.dll";
            }

            else
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + systemDir + @"/libdsparasolidimportcom.so";
            }

            if (File.Exists(dllPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + dllPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            return false;
        }

        /// <summary>
        /// Gate for melvirenRegisterSTL. The Windows file is WBPlugInSTLU.dll under the STL folder.
        /// </summary>
        private bool testSTLDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string systemDir = ReleaseValues.GetSystemDir();
            string dllPath;

            if (_bIsUnix == false)
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\STL\" + systemDir + @"\WBPlugInSTLU.dll";
            }

            else
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + systemDir + @"/libdsparasolidimportcom.so";
            }

            if (File.Exists(dllPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + dllPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            return false;

        }

        /// <summary>
        /// Unlike the other private checks, this one looks for an executable, keeps the
        /// aisol/CADIntegration/CCE layout on Unix, and sets bNotConfig to true itself when the
        /// file is missing.
        /// </summary>
        private bool testCCEDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string systemDir = ReleaseValues.GetSystemDir();
            string dllPath;

            if (_bIsUnix == false)
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\CCE\" + systemDir + "\\UIOpIntegrationGeomTranslation.exe";
            }

            else
            {
                dllPath = ReleaseValues.GetAWPRoot() + "/aisol/CADIntegration/CCE/" + systemDir + @"/UIOpIntegrationGeomTranslation";
            }

            if (File.Exists(dllPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + dllPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            bNotConfig = true;
            return false;
        }

        /// <summary>
        /// Absolute Windows path to DSSpatialImportCOM.dll, built with backslashes whatever
        /// _bIsUnix says. testSpatialDllExistance checks the same string, and
        /// melvirenRegisterCatiaV4 passes it to createMelvirenRegistryXML2.
        /// </summary>
        public string getDll()
        {
            return ReleaseValues.GetAWPRoot() + @"\commonfiles\CAD\Spatial\iop\NT_VC11_64_DLL\code\bin\DSSpatialImportCOM.dll";
        }

        /// <summary>
        /// Same library as getDatakitDll but rooted at GetAWPRootRelative(). createDatakitComponent
        /// passes this relative form to createComponentRegistry, while the absolute form goes to
        /// createMelvirenRegistryXML2. The platform folder is fixed as linx64 or winx64 rather than
        /// taken from GetSystemDir().
        /// </summary>
        public string getDatakitDllRelative()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();

            if (_bIsUnix == true)
                return ReleaseValues.GetAWPRootRelative() + @"/aisol/dll/linx64/libdscadtranslatorimportcom.so";
            else
                return ReleaseValues.GetAWPRootRelative() + @"\aisol\CADIntegration\Datakit\winx64\DSCADTranslatorImportCOM.dll";
        }

        public string getDatakitDll()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();

            if (_bIsUnix == true)
                return ReleaseValues.GetAWPRoot() + "/aisol/dll/linx64/libdscadtranslatorimportcom.so";
            else
                return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\Datakit\winx64\DSCADTranslatorImportCOM.dll";
        }

        /// <summary>
        /// Windows-only absolute path used by the JTK branch of melvirenRegisterJTOpen.
        /// getJtkReaderDllRelative gives the relative twin that createJtkComponent registers.
        /// </summary>
        public string getJtkReaderDll()
        {
            return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\JTOpen\winx64\WBImportJTOpenCOM.dll";
        }

        public string getJtkReaderDllRelative()
        {
            return ReleaseValues.GetAWPRootRelative() + @"\aisol\CADIntegration\JTOpen\winx64\WBImportJTOpenCOM.dll";
        }

        /// <summary>
        /// Picks a Windows DLL or a Unix shared object by _bIsUnix. Both folders are fixed as
        /// winx64 and linx64, and the Windows file sits in the Parasolid folder.
        /// </summary>
        public string getCCEDll()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();

            if (_bIsUnix == false)
            {
                return ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\Parasolid\winx64\DSCADTranslatorImportCCECOM.dll";
            }
            else
            {
                return ReleaseValues.GetAWPRoot() + @"/aisol/dll/linx64/libdscadtranslatorimportcce.so";
            }
        }

        /// <summary>
        /// The ProgIds returned by these getters carry no release suffix, while the ProgId values
        /// that melvirenRegisterReader writes end in .&lt;release number&gt;.
        /// </summary>
        public string getSpatialProgId()
        {
            return "DSSpatialImport.DSPlugInObject";
        }

        public string getDatakitProgId()
        {
            return "DSCADTranslatorImport.DSPlugInObject";
        }

        public string getJtkProgId()
        {
            return "WBImportJTOpen.DSPlugInObject";
        }

        public string getCCEProgId()
        {
            return "DSCADTranslatorImport.CCE.DSPlugInObject";
        }

        /// <summary>
        /// Checks the exact path getDll() returns, always in Windows form. melvirenRegisterCatiaV4
        /// uses it as its gate.
        /// </summary>
        public bool testSpatialDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string dllPath = ReleaseValues.GetAWPRoot() + @"\commonfiles\CAD\Spatial\iop\NT_VC11_64_DLL\code\bin\DSSpatialImportCOM.dll";

            if (File.Exists(dllPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + dllPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            return false;
        }

        /// <summary>
        /// Checks the path getJtkReaderDll() returns. melvirenRegisterJTOpen consults it only when
        /// the environment variable selects the JTK reader.
        /// </summary>
        public bool testJtkReaderDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\JTOpen\winx64\WBImportJTOpenCOM.dll";

            if (File.Exists(dllPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + dllPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            return false;
        }

        /// <summary>
        /// Passes only when both the library file and its install folder exist. On Unix these sit
        /// in different trees, aisol/dll/linx64 for the library and
        /// aisol/CADIntegration/Datakit/linx64 for the folder, so both must be installed. Gate for
        /// melvirenRegisterCatiaV5Linux, melvirenRegisterCatiaV6 and the default branch of
        /// melvirenRegisterJTOpen.
        /// </summary>
        public bool testDatakitDllExistance()
        {
            string awpRootEnvName = ReleaseValues.GetAwpRootVariableName();
            string dllPath;
            string installPath;

            if (_bIsUnix == true)
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/linx64/libdscadtranslatorimportcom.so";
                installPath = ReleaseValues.GetAWPRoot() + @"/aisol/CADIntegration/Datakit/linx64";
            }
            else
            {
                dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\Datakit\winx64\DSCADTranslatorImportCOM.dll";
                installPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\Datakit\winx64";
            }

            if (File.Exists(dllPath) && Directory.Exists(installPath))
            {
                MessageLogger.WriteMessageLineToLog(dllPath + " exists, registering");
                return true;
            }

            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + installPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Skipping Melmedex Registration: " + installPath + " does not exist");
            MessageLogger.WriteMessageLineToLog("Package may not have been selected for install.");
            return false;
        }

        /// <summary>
        /// Registering writes through createMelvirenRegistryXML2 in the base class, while
        /// unregistering deletes CatiaV4.Software.XML directly. Both must point at the same place
        /// for a later unconfigure to find the file.
        /// </summary>
        public bool melvirenRegisterCatiaV4(bool bUnconfigure)
        {
            bool bSuccess = false;

            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register CatiaV4>>");

            // A missing library sets bNotConfig and returns false without creating or deleting any
            // file.
            if (testSpatialDllExistance())
            {
                bNotConfig = false;
                // Built on both paths but read only by the unconfigure branch.
                string registryFilePath = getRegistryPath();
                registryFilePath += @"\append\CatiaV4.Software.XML";

                if (bUnconfigure == false)
                {
                    // Configuring delegates to the base class with the absolute library path, the
                    // base ProgId, the enum value, the name Catia4 and all five flags.
                    bSuccess = createMelvirenRegistryXML2(getDll(), _bConfigForOnlyAdminUser, getSpatialProgId(), eSupportedCADTypes.CatiaV4, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Catia4", null, _bIsUnix);
                }
                else
                {
                    // On this branch, Product appears only in melvirenRegisterReader's log
                    // messages, because that method reads it for key selection only when writing.
                    bSuccess = melvirenRegisterReader(registryFilePath, bUnconfigure, "Catia4");
                }

                if (bSuccess == true)
                {
                    MessageLogger.WriteMessageLineToLog("Result:    Success");
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("Result:    Failure");
                    return false;
                }

                // bSuccess is always true here, since the failure branch has already returned.
                return bSuccess;
            }
            else
            {
                // With no library, nothing is written or deleted and the method returns false, the
                // same value as a failed registration. Callers tell the two apart through
                // bNotConfig.
                bNotConfig = true;
            }

            return false;
        }

        public bool melvirenRegisterCatiaV6(bool bUnconfigure)
        {
            bool bSuccess = false;

            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register CatiaV6>>");

            // Same flow as melvirenRegisterCatiaV4, but gated on testDatakitDllExistance and using
            // the getDatakitDll path and getDatakitProgId.
            if (testDatakitDllExistance())
            {
                bNotConfig = false;
                string registryFilePath = getRegistryPath();
                registryFilePath += @"\append\CatiaV6.Software.XML";

                if (bUnconfigure == false)
                {
                    // Configuring passes the absolute library and its base ProgId under the
                    // CatiaV6 enum value and the name Catia6.
                    bSuccess = createMelvirenRegistryXML2(getDatakitDll(), _bConfigForOnlyAdminUser, getDatakitProgId(), eSupportedCADTypes.CatiaV6, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Catia6", null, _bIsUnix);
                }
                else
                {
                    bSuccess = melvirenRegisterReader(registryFilePath, bUnconfigure, "Catia6");
                }

                // createDatakitComponent runs only after the fragment step succeeded, on configure
                // and unconfigure alike. If it fails, the logged result becomes Failure and the
                // method returns false.
                if (bSuccess == true)
                {
                    bSuccess = createDatakitComponent();
                }

                if (bSuccess == true)
                {
                    MessageLogger.WriteMessageLineToLog("Result:    Success");
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("Result:    Failure");
                    return false;
                }

                return bSuccess;
            }
            else
            {
                bNotConfig = true;
            }

            return false;
        }

        /// <summary>
        /// Despite the name, it builds Windows or Unix paths by _bIsUnix. Unlike
        /// melvirenRegisterCatiaV6, it creates the component before the fragment on configure,
        /// skips the component on unconfigure, and logs no Result line.
        /// </summary>
        public bool melvirenRegisterCatiaV5Linux(bool bUnconfigure)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register CatiaV5>>");

            if (testDatakitDllExistance())
            {
                bNotConfig = false;
                string registryFilePath;

                if (_bIsUnix == false)
                {
                    // Only the separator differs between the two branches; both start from
                    // getRegistryPath().
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"\append\CatiaV5.Software.XML";
                }
                else
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"/append/CatiaV5.Software.XML";
                }

                if (bUnconfigure == false)
                {
                    // The || short-circuits: if createDatakitComponent fails,
                    // createMelvirenRegistryXML2 is never called and false is returned.
                    if (createDatakitComponent() == false || createMelvirenRegistryXML2(getDatakitDll(), _bConfigForOnlyAdminUser, getDatakitProgId(), eSupportedCADTypes.CatiaV5, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Catia5", null, _bIsUnix) == false)
                        return false;
                }
                else
                {
                    if (melvirenRegisterReader(registryFilePath, bUnconfigure, "Catia5") == false)
                        return false;
                }
            }
            else
            {
                bNotConfig = true;
                return false;
            }

            // Reached only when the library exists and the chosen step succeeded.
            return true;
        }

        public bool melvirenRegisterACIS(bool bUnconfigure)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register ACIS>>");

            // ACIS, Parasolid and STL register only through melvirenRegisterReader, so the
            // fragment written there is their whole registration, and they log no Result line.
            if (testAcisDllExistance())
            {
                bNotConfig = false;
                string registryFilePath;

                if (_bIsUnix == false)
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"\append\ACIS.Software.XML";
                }
                else
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"/append/ACIS.Software.XML";
                }

                // Returns false only for a caught exception; a missing fragment on unconfigure
                // still counts as success.
                if (melvirenRegisterReader(registryFilePath, bUnconfigure, "ACIS") == false)
                    return false;
            }
            else
            {
                bNotConfig = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// These two formats skip the library check, the log banner and bNotConfig, and use the
        /// platform's separator in the path.
        /// </summary>
        public bool melvirenRegisterIGES(bool bUnconfigure)
        {
            string registryFilePath = getRegistryPath();
            // Example: with folder F this gives F\append\IGES.Software.XML on Windows and
            // F/append/IGES.Software.XML on Linux.
            registryFilePath += Path.DirectorySeparatorChar + "append" + Path.DirectorySeparatorChar + "IGES.Software.XML";

            if (melvirenRegisterReader(registryFilePath, bUnconfigure, "IGES") == false)
                return false;

            return true;
        }

        /// <summary>
        /// Same as melvirenRegisterIGES but for STEP.Software.XML and the STEP key. It also runs no
        /// library check and leaves bNotConfig unchanged.
        /// </summary>
        public bool melvirenRegisterSTEP(bool bUnconfigure)
        {
            string registryFilePath = getRegistryPath();
            registryFilePath += Path.DirectorySeparatorChar + "append" + Path.DirectorySeparatorChar + "STEP.Software.XML";

            if (melvirenRegisterReader(registryFilePath, bUnconfigure, "STEP") == false)
                return false;

            return true;
        }

        /// <summary>
        /// Registers JTOpen through one of two readers. Both write the same JTOpen.Software.XML
        /// fragment but differ in library, ProgId and component. The default branch follows
        /// melvirenRegisterCatiaV6, while the JTK branch creates its component first. If the chosen
        /// reader's library is missing, there is no fallback to the other reader: bNotConfig is set
        /// and false is returned.
        /// </summary>
        public bool melvirenRegisterJTOpen(bool bUnconfigure)
        {
            bool bSuccess = false;

            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register  JT Open>>");

            // If the variable is unset, empty, "0" or not a number, the Datakit reader is used. Any
            // other number selects the JTK reader.
            string envUseJtkReadeLib = System.Environment.GetEnvironmentVariable("MELVIREN_USE_JTK_READER");
            short useJtkReader;

            // Examples: 1 or -1 select JTK, while abc, or 70000, which overflows a short, fails
            // TryParse and falls back to the default reader.
            if (string.IsNullOrEmpty(envUseJtkReadeLib) || !short.TryParse(envUseJtkReadeLib, out useJtkReader) || useJtkReader == 0)
            {
                // This gate is shared with the CatiaV5 and CatiaV6 registrations, so all three
                // depend on the same install folder.
                if (testDatakitDllExistance())
                {
                    bNotConfig = false;
                    string registryFilePath = getRegistryPath();
                    registryFilePath += @"\append\JTOpen.Software.XML";

                    if (bUnconfigure == false)
                    {
                        bSuccess = createMelvirenRegistryXML2(getDatakitDll(), _bConfigForOnlyAdminUser, getDatakitProgId(), eSupportedCADTypes.JTOpen, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "JTOpen", null, _bIsUnix);
                    }
                    else
                    {
                        bSuccess = melvirenRegisterReader(registryFilePath, bUnconfigure, "JTOpen");
                    }

                    if (bSuccess == true)
                    {
                        bSuccess = createDatakitComponent();
                    }

                    if (bSuccess == true)
                    {
                        MessageLogger.WriteMessageLineToLog("Result:    Success");
                    }
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("Result:    Failure");
                        return false;
                    }

                    return bSuccess;
                }
                else
                {
                    bNotConfig = true;
                }
            }
            else if (testJtkReaderDllExistance())
            {
                // The JTK component is created before the result is known, and a failure there fails
                // the registration. It is also created during unconfigure.
                bool bComponentSuccess = createJtkComponent();
                // Set only after the component call, so bNotConfig is false here even if that call
                // failed.
                bNotConfig = false;

                string registryFilePath = getRegistryPath();
                registryFilePath += @"\append\JTOpen.Software.XML";

                if (bUnconfigure == true)
                {
                    // Unconfigure deletes the same fragment the default branch would, so changing
                    // the environment variable between configure and unconfigure still removes it.
                    bSuccess = melvirenRegisterReader(registryFilePath, bUnconfigure, "JTOpen");
                }
                else
                {
                    // Configuring passes the absolute JTK library and the WBImportJTOpen ProgId,
                    // whereas the component created earlier uses the relative path.
                    bSuccess = createMelvirenRegistryXML2(getJtkReaderDll(), _bConfigForOnlyAdminUser, getJtkProgId(), eSupportedCADTypes.JTOpen, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "JTOpen", null, _bIsUnix);
                }

                if (bSuccess == true && bComponentSuccess == true)
                {
                    MessageLogger.WriteMessageLineToLog("Result:    Success");
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("Result:    Failure");
                    return false;
                }

                return bSuccess;
            }
            else
            {
                bNotConfig = true;
            }

            // Reached only when the selected reader's library was missing.
            return false;
        }

        public bool melvirenRegisterParasolid(bool bUnconfigure)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register Parasolid>>");

            // The library check gates both configure and unconfigure; without the library, no
            // fragment is written or removed.
            if (testParasolidDllExistance())
            {
                bNotConfig = false;
                string registryFilePath;

                if (_bIsUnix == false)
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"\append\Parasolid.Software.XML";
                }
                else
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"/append/Parasolid.Software.XML";
                }

                if (melvirenRegisterReader(registryFilePath, bUnconfigure, "Parasolid") == false)
                    return false;
            }
            else
            {
                bNotConfig = true;
                return false;
            }

            return true;
        }

        public bool melvirenRegisterSTL(bool bUnconfigure)
        {
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog("<<Melmedex Register STL>>");

            // This method writes only the Software fragment; createSTLComponent writes the
            // component fragment separately.
            if (testSTLDllExistance())
            {
                bNotConfig = false;
                string registryFilePath;

                if (_bIsUnix == false)
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"\append\STL.Software.XML";
                }
                else
                {
                    registryFilePath = getRegistryPath();
                    registryFilePath += @"/append/STL.Software.XML";
                }

                if (melvirenRegisterReader(registryFilePath, bUnconfigure, "STL") == false)
                    return false;
            }
            else
            {
                bNotConfig = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers the DSSpatialImportCOM.dll component with the relative library path and the
        /// GUID from GetDSSpatialMelvirenRegGuid(). Unlike createDatakitComponent and
        /// createJtkComponent, it catches any exception and returns false.
        /// </summary>
        public bool createSpatialComponent()
        {
            try
            {
                string dp0AWPROOT = ReleaseValues.GetAWPRoot() + @"\commonfiles\CAD\Spatial\iop\NT_VC11_64_DLL\code\bin\DSSpatialImportCOM.dll";
                string dllPath = ReleaseValues.GetAWPRootRelative() + @"\commonfiles\CAD\Spatial\iop\NT_VC11_64_DLL\code\bin\DSSpatialImportCOM.dll";
                if (createComponentRegistry("DSSpatialImport.DSPlugInObject", "Spatial", dllPath, ReleaseValues.GetDSSpatialMelvirenRegGuid(), _bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall) == false)
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes the base ProgId, a component name, the relative library path, a GUID from
        /// ReleaseValues and four install flags, but not _bIsUnix. An exception from
        /// createComponentRegistry reaches the caller.
        /// </summary>
        public bool createDatakitComponent()
        {
            if (createComponentRegistry("DSCADTranslatorImport.DSPlugInObject", "Datakit", getDatakitDllRelative(), ReleaseValues.GetDSDatakitMelvirenRegGuid(), _bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Called by the JTK branch of melvirenRegisterJTOpen on both configure and unconfigure.
        /// Exceptions from createComponentRegistry are not caught here.
        /// </summary>
        public bool createJtkComponent()
        {
            if (createComponentRegistry("WBImportJTOpen.DSPlugInObject", "JTOpen", getJtkReaderDllRelative(), ReleaseValues.GetJtkReaderLibGuid(), _bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Writes STL.Component.XML itself instead of calling createComponentRegistry. The file
        /// holds a COMPONENT_REGISTRY key, a child key named by the STL GUID, and under that
        /// DllLocation with the absolute Windows library path and a progid ending in .&lt;release
        /// number&gt;. Paths use backslashes, _bIsUnix is not checked, and an exception while
        /// writing returns false.
        /// </summary>
        public bool createSTLComponent()
        {
            // getRegistryPath runs outside the try, so anything it throws reaches the caller
            // instead of becoming false.
            string registeryFolderPath = getRegistryPath();
            string componentPath = registeryFolderPath + @"\append\STL.Component.XML";

            try
            {
                // Rooted at GetAWPRoot(), unlike the create...Component methods, which register a
                // path under GetAWPRootRelative().
                string DssStlCOM_dllPath = ReleaseValues.GetAWPRoot() + @"\aisol\CADIntegration\STL\winx64\WBPlugInSTLU.dll";
                using (StreamWriter STLComponentRegistry = new StreamWriter(componentPath, false))
                {
                    STLComponentRegistry.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\" ?> ");
                    STLComponentRegistry.WriteLine("<KEYS>");
                    STLComponentRegistry.WriteLine("  <KEY ObjectName=\"COMPONENT_REGISTRY\" RegObjectType=\"0\">");
                    STLComponentRegistry.WriteLine("    <KEYS>");
                    // Format overload: {0} is replaced by the GUID string, and the DllLocation and
                    // progid lines below work the same way.
                    STLComponentRegistry.WriteLine("      <KEY ObjectName=\"{0}\" RegObjectType=\"0\">", ReleaseValues.GetSTLMelvirenRegGuid());
                    STLComponentRegistry.WriteLine("        <VALUES>");
                    STLComponentRegistry.WriteLine("          <VALUE ObjectName=\"DllLocation\" Value=\"{0}\" ValueType=\"2\"/>", DssStlCOM_dllPath);
                    STLComponentRegistry.WriteLine("          <VALUE ObjectName=\"progid\" Value=\"WBPlugInSTL.DSPlugInObject.{0}\" ValueType=\"2\"/> ", ReleaseValues.GetReleaseNumber());
                    STLComponentRegistry.WriteLine("        </VALUES>");
                    STLComponentRegistry.WriteLine("      </KEY>");
                    STLComponentRegistry.WriteLine("    </KEYS>");
                    STLComponentRegistry.WriteLine("  </KEY>");
                    STLComponentRegistry.WriteLine("</KEYS>");

                    STLComponentRegistry.Close();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
