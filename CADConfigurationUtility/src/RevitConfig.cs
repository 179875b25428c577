/*
 * Sets up and tears down one workbench CAD plug-in. It writes or deletes an add-in manifest that
 * points the host application at the plug-in DLL, registers the component through the inherited
 * createComponentRegistry, and deletes the Software registry XML file. The install-mode flags
 * given to the constructor decide where files go: either the shared folder
 * GetAWPRoot()\commonfiles\registry\<platform> or the per-user Registry.UserFileFolder. That
 * folder choice is repeated in deleteMelvirenRegistryXML, createComponentXML and
 * getComponentXMLPath, so a change to the rule has to be made in each one. The manifest location
 * follows its own rule in getAddinFileLocation.
 */
using System;

using System.Xml;
using System.IO;
using Melmedex.Utilities.Registry;

namespace CADConfigurationUtility
{
    class RevitConfig : CADConfig
    {
        public bool m_bRevitInstalled = false;
        /// <summary>
        /// These install-mode flags are fixed at construction. The folder choices below read them,
        /// except where a method takes its own copy as an argument.
        /// </summary>
        private bool _bIsAdmin;
        private bool _bIsAdminInstall;
        private bool _bIsNetworkInstall;
        private bool _bConfigForOnlyAdminUser;

        public RevitConfig(bool bIsAdmin, bool bIsAdminInstall, bool bIsNetworkInstall, bool bConfigForOnlyAdminUser)
        {
            _bIsAdmin = bIsAdmin;
            _bIsAdminInstall = bIsAdminInstall;
            _bIsNetworkInstall = bIsNetworkInstall;
            _bConfigForOnlyAdminUser = bConfigForOnlyAdminUser;
        }


        /// <summary>
        /// Appends its messages to the log at errorLogPath. The writer is opened outside the try,
        /// so a bad log path throws to the caller. A missing XML file is logged and the method
        /// still returns true; only an exception during the delete returns false.
        /// </summary>
        public bool deleteMelvirenRegistryXML(String errorLogPath, bool bConfigForOnlyAdminUser)
        {
            using (StreamWriter w = new StreamWriter(errorLogPath, true))
            {
                String MelvirenRegFolder = null;
                // The shared folder is used in two cases: the user is admin with neither admin
                // install nor network install, or the user is admin with admin install, not
                // limited to the admin user, and not a network install. Every other combination,
                // such as any network install, uses the per-user folder. The second test reads the
                // bConfigForOnlyAdminUser argument, not the field.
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
                
                string strMelvirenRegFile = MelvirenRegFolder + "\\append\\Revit.Software.XML";
                try
                {
                    if (File.Exists(strMelvirenRegFile))
                    {
                        File.Delete(strMelvirenRegFile);
                    }
                    else
                    {
                        bFilesRemoved = false;
                        w.WriteLine("deleteMelvirenRegistryXML failed, file {0} does not exist", strMelvirenRegFile);
                    }
                }
                catch (Exception exc)
                {
                    w.WriteLine("Exception in deleteMelvirenRegistryXML {0}", exc.ToString());
                    // The writer is closed explicitly before the early return; the using block
                    // would also dispose it on exit.
                    w.Close();
                    return false;
                }

                // bFilesRemoved is still true here only when the file existed and File.Delete did
                // not throw.
                if (bFilesRemoved)
                    w.WriteLine("Successfully Removed: {0}", strMelvirenRegFile);

                w.Close();
            }
            return true;
        }

        /// <summary>
        /// An example result is
        /// &lt;root&gt;\aisol\CADIntegration\Revit\&lt;platform&gt;\WBPlugInRevit.dll. The same
        /// path goes into the manifest's Assembly element and into the component registration.
        /// </summary>
        public String getDllPath()
        {
            String path = ReleaseValues.GetAWPRoot() + "\\aisol\\CADIntegration\\Revit\\" + ReleaseValues.GetSystemDir();
            return path + "\\WBPlugInRevit.dll";
        }

        /// <summary>
        /// This string is also written into the manifest's FullClassName element.
        /// </summary>
        public String getProgId()
        {
            return "WBPlugInRevit.WBPlugInObject";
        }

        /// <summary>
        /// In the per-user branch it first ensures the user append folder exists and returns false
        /// if it cannot. The registration itself is delegated to createComponentRegistry, which
        /// receives the constructor's flags rather than this method's arguments.
        /// </summary>
        public bool createComponentXML(bool bIsAdmin, bool bIsAdminInstall, bool bConfigForOnlyAdminUser, bool bIsNetworkInstall)
        {
            String MelvirenRegFolder = null;
            if (bIsAdmin && !bIsAdminInstall && !bIsNetworkInstall)
            {
                MelvirenRegFolder = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else if (bIsAdmin && bIsAdminInstall && bConfigForOnlyAdminUser == false && !bIsNetworkInstall)
            {
                MelvirenRegFolder = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else /*By Melmedex (non) Admin or  By (Melmedex) Admin For Individual User */
            {
                if (!checkCreateMelvirenUserRegAppendFolder())
                {
                    return false;
                }
                MelvirenRegFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }

            return createComponentRegistry(getProgId(), "Revit", getDllPath(), ReleaseValues.GetDWGMelvirenRegGuid(), _bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall);
        }

        /// <summary>
        /// Uses the same folder rule and yields &lt;folder&gt;\append\RevitCAD.Component.XML. It
        /// returns null when the per-user append folder cannot be created, so a caller has to check
        /// for null.
        /// </summary>
        private String getComponentXMLPath()
        {
            String installLocation;
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
            {
                installLocation = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else if (_bIsAdmin && _bIsAdminInstall && !_bConfigForOnlyAdminUser && !_bIsNetworkInstall)
            {
                installLocation = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
            }
            else /*By Melmedex (non) Admin or  By (Melmedex) Admin For Individual User */
            {
                if (!checkCreateMelvirenUserRegAppendFolder())
                {
                    return null;
                }
                installLocation = Melmedex.Utilities.Registry.Registry.UserFileFolder;
            }

            return installLocation + "\\append\\RevitCAD.Component.XML";
        }

        /// <summary>
        /// The manifest goes under PROGRAMDATA unless the user is admin with neither admin install
        /// nor network install, in which case it goes under APPDATA. An unset variable concatenates
        /// as an empty string. The release number in the file name keeps releases apart; for
        /// example, release "231" gives WB231PlugInRevit.addin.
        /// </summary>
        private String getAddinFileLocation()
        {
            // installAllUsers
            string sAddinFilePath = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\Autodesk\\Revit\\Addins\\2017";

            // admin install only for itself
            if (_bIsAdmin && !_bIsAdminInstall && !_bIsNetworkInstall)
                sAddinFilePath = (Environment.GetEnvironmentVariable("APPDATA") + "\\Autodesk\\Revit\\Addins\\2017");

            // append the unique filename
            sAddinFilePath += ("\\WB" + ReleaseValues.GetReleaseNumber() + "PlugInRevit.addin");

            return sAddinFilePath;
        }

        /// <summary>
        /// FileInfo.Delete does not throw for a missing file, so an absent manifest still counts as
        /// removed. Errors such as denied access or a bad path return false.
        /// </summary>
        public bool removeAddinFile()
        {
            try
            {
                FileInfo fileToDelete = new FileInfo(getAddinFileLocation());
                fileToDelete.Delete();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the manifest that Revit reads at startup: one Application add-in that points at
        /// the plug-in DLL and class. Returns false when building or saving throws.
        /// </summary>
        public bool createAddinFile()
        {
            try
            {
                String projectFullFilename = getAddinFileLocation();
                XmlDocument doc = new XmlDocument();
                XmlDeclaration newnode = doc.CreateXmlDeclaration("1.0", "UTF-8", "no");
                XmlElement root = doc.CreateElement("RevitAddIns");

                // The root is not appended yet, so DocumentElement is null and the declaration is
                // simply appended. Doing this first keeps the declaration ahead of the root
                // element.
                doc.InsertBefore(newnode, doc.DocumentElement);

                doc.AppendChild(root);

                XmlElement child1 = doc.CreateElement("AddIn");
                child1.SetAttribute("Type", "Application");
                root.AppendChild(child1);

                XmlElement child1A = doc.CreateElement("Name");
                child1A.AppendChild(doc.CreateTextNode("Application Command MELMEDEX Workbench Gemoetry Interface to Revit"));
                child1.AppendChild(child1A);

                XmlElement child1B = doc.CreateElement("Assembly");
                child1B.AppendChild(doc.CreateTextNode(getDllPath()));
                child1.AppendChild(child1B);

                XmlElement child1C = doc.CreateElement("AddInId");
                // This is a fixed id string that does not change with the release number.
                child1C.AppendChild(doc.CreateTextNode("9eb016d3-947a-46a4-a274-55834c29a6d5"));
                child1.AppendChild(child1C);

                XmlElement child1D = doc.CreateElement("FullClassName");
                child1D.AppendChild(doc.CreateTextNode(getProgId()));
                child1.AppendChild(child1D);

                XmlElement child1E = doc.CreateElement("VendorId");
                child1E.AppendChild(doc.CreateTextNode("ANSS"));
                child1.AppendChild(child1E);

                XmlElement child1F = doc.CreateElement("VendorDescription");
                child1F.AppendChild(doc.CreateTextNode("MELMEDEX, Inc. www.melmedex.com"));
                child1.AppendChild(child1F);

                // Save overwrites any existing manifest at that path. If the target directory is
                // missing, Save throws and the method returns false.
                doc.Save(projectFullFilename);
            }
            catch (Exception e)
            {
                // The exception text is discarded, so callers see only false.
                e.ToString();
                return false;
            }
            return true;
        }
    }
}
