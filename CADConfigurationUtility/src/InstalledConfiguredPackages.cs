/*
 * Tracks, for each supported CAD, ICEM and PDM product, whether it is installed, whether its
 * interface is configured and, for some products, whether it runs in reader mode, and stores that
 * state in an XML status file. Installed flags can come from the installer's uninstall data
 * through ReadPackageInstallData and ProcessNodesCADInfo. They can also come, together with
 * configured and reader flags, from a status file written earlier: ReadConfigurationStatusFile
 * routes each element of that file through UpdateProductState. WriteUpdateConfigurationStatusFile
 * writes the same fields back and adds a SpaceClaim element built from a
 * SpaceClaimConfigurationManager. Both status-file methods choose between a shared file under the
 * install root and a temp-folder copy using the network-install flag, which the constructors set,
 * and the product-name arrays filled in the constructors decide which elements the reader looks
 * for.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using Melmedex.Utilities;

namespace CADConfigurationUtility
{
    /// <summary>
    /// A workable order of calls is: construct, load state from one of the two sources, adjust the
    /// public Configured and Reader properties, then call WriteUpdateConfigurationStatusFile, which
    /// writes whatever the fields hold at that moment. All methods read and write the same private
    /// fields.
    /// </summary>
    public class InstalledConfiguredPackages
    {
        // False values would mean fresh installation where no other previous version is available
        #region Private Member Variables

        private bool _bAutoCADInstalled = false;
        /// <summary>
        /// These installed flags are set by ProcessNodesCADInfo from the uninstall data or by
        /// UpdateProductState from the status file. Each source overwrites only the flags whose
        /// names it contains, so a flag keeps its earlier value when its product is absent.
        /// </summary>
        private bool _bCatia4Installed = false;
        private bool _bCatia5Installed = false;
        private bool _bCatia6Installed = false;
        private bool _bCoCreateInstalled = false;
        private bool _bCreoParametricInstalled = false;
        private bool _bInventorInstalled = false;
        private bool _bJTOpenInstalled = false;
        private bool _bRevitInstalled = false;
        private bool _bRhinoInstalled = false;
        private bool _bSketchUpInstalled = false;
        private bool _bNXInstalled = false;
        private bool _bSolidEdgeInstalled = false;
        private bool _bSolidWorksInstalled = false;
        private bool _bTeamCenterInstalled = false;
        private bool _bICEMCreoParametricInstalled = false;
        private bool _bICEMNXInstalled = false;

        /// <summary>
        /// Reader flags exist for only seven products. The constructor with parameters sets five of
        /// them; the SolidEdge and AutoCAD reader flags change only through their properties or the
        /// status file.
        /// </summary>
        private bool _bCatia5IsReader = false;
        private bool _bCreoParametricIsReader = false;
        private bool _bInventorIsReader = false;
        private bool _bNXIsReader = false;
        private bool _bSolidWorksIsReader = false;
        private bool _bSolidEdgeIsReader = false;
        private bool _bAutoCADIsReader = false;

        /// <summary>
        /// Configured flags are never set from the uninstall data; they come only from the status
        /// file or from the public setters.
        /// </summary>
        private bool _bAutoCADConfigured = false;
        private bool _bCatia4Configured = false;
        private bool _bCatia5Configured = false;
        private bool _bCatia6Configured = false;
        private bool _bCoCreateConfigured = false;
        private bool _bCreoParametricConfigured = false;
        private bool _bInventorConfigured = false;
        private bool _bJTOpenConfigured = false;
        private bool _bRevitConfigured = false;
        private bool _bRhinoConfigured = false;
        private bool _bSketchUpConfigured = false;
        private bool _bNXConfigured = false;
        private bool _bSolidEdgeConfigured = false;
        private bool _bSolidWorksConfigured = false;
        private bool _bICEMCreoParametricConfigured = false;
        private bool _bICEMNXConfigured = false;
        private bool _bTeamCenterConfigured = false;
               
        /// <summary>
        /// SpaceClaim has no installed or reader flag. UpdateProductState ignores those arguments
        /// for it, and WriteUpdateConfigurationStatusFile takes its target from
        /// SpaceClaimConfigurationManager detection instead.
        /// </summary>
        private bool _bSpaceClaimConfigured = false;

        /// <summary>
        /// Both constructors set this from IsProcessRunFromNetworkLocation. It decides whether the
        /// shared status file is probed and written, or the temp-folder copy is used instead.
        /// </summary>
        private bool _bIsNetowrkInstall = false;
        /// <summary>
        /// Chooses which detected SpaceClaim configuration WriteUpdateConfigurationStatusFile
        /// records. Only the constructor with parameters and the SpaceClaimType setter assign it;
        /// otherwise it keeps the enum's zero value.
        /// </summary>
        private eSpaceClaimConfigurationSource _spaceClaimType;

        #endregion

        #region Public Properties        

        /// <summary>
        /// The reader properties are plain accessors with no side effects. A change reaches the
        /// file only at the next WriteUpdateConfigurationStatusFile.
        /// </summary>
        public bool InventorReader
        {
            get { return _bInventorIsReader; }
            set 
            {
                _bInventorIsReader = value;
            }
        }

        public bool SolidWorksReader
        {
            get { return _bSolidWorksIsReader; }
            set 
            {
                _bSolidWorksIsReader = value;
            }
        }

        public bool SolidEdgeReader
        {
            get { return _bSolidEdgeIsReader; }
            set 
            {
                _bSolidEdgeIsReader = value;
            }
        }

        public bool AutoCADReader
        {
            get { return _bAutoCADIsReader; }
            set 
            {
                _bAutoCADIsReader = value;
            }
        }

        public bool Catia5Reader
        {
            get { return _bCatia5IsReader; }
            set 
            {
                _bCatia5IsReader = value;
            }
        }

        public bool CreoParametricReader
        {
            get { return _bCreoParametricIsReader; }
            set 
            {
                _bCreoParametricIsReader = value;
            }
        }

        public bool NxReader
        {
            get { return _bNXIsReader; }
            set 
            {
                _bNXIsReader = value;
            }
        }

        /// <summary>
        /// Configured setters only change the field. Nothing here checks that the matching product
        /// is installed, so a product can be written as configured but not installed.
        /// </summary>
        public bool AutoCADConfigured
        {
            get { return _bAutoCADConfigured; }
            set { _bAutoCADConfigured = value; }
        }

        public bool Catia4Configured
        {
            get { return _bCatia4Configured; }
            set { _bCatia4Configured = value; }
        }

        public bool Catia5Configured
        {
            get { return _bCatia5Configured; }
            set { _bCatia5Configured = value; }
        }

        public bool Catia6Configured
        {
            get { return _bCatia6Configured; }
            set { _bCatia6Configured = value; }
        }

        public bool CoCreateConfigured
        {
            get { return _bCoCreateConfigured; }
            set { _bCoCreateConfigured = value; }
        }

        public bool CreoParametricConfigured
        {
            get { return _bCreoParametricConfigured; }
            set { _bCreoParametricConfigured = value; }
        }

        public bool InventorConfigured
        {
            get { return _bInventorConfigured; }
            set { _bInventorConfigured = value; }
        }

        /// <summary>
        /// This value is written to the file only when a SpaceClaim configuration is detected.
        /// UpdateProductState reads it back from that element's Configured attribute.
        /// </summary>
        public bool SpaceClaimConfigured
        {
            get { return _bSpaceClaimConfigured; }
            set { _bSpaceClaimConfigured = value; }
        }

        /// <summary>
        /// Compared with Engineering and DirectModeler when the SpaceClaim target is chosen; any
        /// other value falls through to the direct modeler branch.
        /// </summary>
        public eSpaceClaimConfigurationSource SpaceClaimType
        {
            get { return _spaceClaimType; }
            set { _spaceClaimType = value; }
        }

        public bool JTOpenConfigured
        {
            get { return _bJTOpenConfigured; }
            set { _bJTOpenConfigured = value; }
        }

        public bool RevitConfigured
        {
            get { return _bRevitConfigured; }
            set { _bRevitConfigured = value; }
        }

        public bool RhinoConfigured
        {
            get { return _bRhinoConfigured; }
            set { _bRhinoConfigured = value; }
        }

        public bool SketchUpConfigured
        {
            get { return _bSketchUpConfigured; }
            set { _bSketchUpConfigured = value; }
        }

        /// <summary>
        /// Backs the same field that UpdateProductState sets from the NX element of the status
        /// file.
        /// </summary>
        public bool NXConfiguredWB
        {
            get { return _bNXConfigured; }
            set { _bNXConfigured = value; }
        }

        public bool SolidEdgeConfigured
        {
            get { return _bSolidEdgeConfigured; }
            set { _bSolidEdgeConfigured = value; }
        }

        public bool SolidWorksConfigured
        {
            get { return _bSolidWorksConfigured; }
            set { _bSolidWorksConfigured = value; }
        }

        public bool ICEMCreoParametricConfigured
        {
            get { return _bICEMCreoParametricConfigured; }
            set { _bICEMCreoParametricConfigured = value; }
        }
        public bool ICEMNXConfigured
        {
            get { return _bICEMNXConfigured; }
            set { _bICEMNXConfigured = value; }
        }
        public bool TeamcenterConfigured
        {
            get { return _bTeamCenterConfigured; }
            set { _bTeamCenterConfigured = value; }
        }
        /// <summary>
        /// Installed flags are read-only from outside. They change only through
        /// ReadPackageInstallData or ReadConfigurationStatusFile and otherwise keep their false
        /// initial values.
        /// </summary>
        public bool NXInstalled
        {
            get { return _bNXInstalled; }
        }

        public bool SolidWorksInstalled
        {
            get { return _bSolidWorksInstalled; }
        }

        public bool SolidEdgeInstalled
        {
            get { return _bSolidEdgeInstalled; }
        }

        public bool AutoCADInstalled
        {
            get { return _bAutoCADInstalled; }
        }

        public bool Catia4Installed
        {
            get { return _bCatia4Installed; }
        }

        public bool Catia5Installed
        {
            get { return _bCatia5Installed; }
        }

        public bool Catia6Installed
        {
            get { return _bCatia6Installed; }
        }

        public bool CoCreateInstalled
        {
            get { return _bCoCreateInstalled; }
        }

        public bool CreoParametricInstalledWB
        {
            get { return _bCreoParametricInstalled; }
        }

        public bool InventorInstalled
        {
            get { return _bInventorInstalled; }
        }

        public bool JTOpenInstalled
        {
            get { return _bJTOpenInstalled; }
        }

        public bool RevitInstalled
        {
            get { return _bRevitInstalled; }
        }

        public bool RhinoInstalled
        {
            get { return _bRhinoInstalled; }
        }

        public bool SketchUpInstalled
        {
            get { return _bSketchUpInstalled; }
        }

        public bool TeamcenterInstalled
        {
            get { return _bTeamCenterInstalled; }
        }

        /// <summary>
        /// Exposes the installed flag that the uninstall data sets for the icemgeomproe entry and
        /// that the status file sets through its IcProeDCI element.
        /// </summary>
        public bool CreoParametricICEM
        {
            get { return _bICEMCreoParametricInstalled; }
        }

        /// <summary>
        /// Exposes the installed flag that the uninstall data sets for the icemgeomunig entry and
        /// that the status file sets through its IcNXDCI element.
        /// </summary>
        public bool NXIcem
        {
            get { return _bICEMNXInstalled; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reports whether the running assembly's folder is on a network drive or on a UNC share of
        /// another machine. When a host can be found, it is passed out through NetworkMachineName;
        /// for a mapped drive letter that value may be an empty string.
        /// </summary>
        public bool IsProcessRunFromNetworkLocation(ref string NetworkMachineName)
        {
            string executingPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            System.IO.DriveInfo executingDrive;

            try
            {
                // DriveInfo takes the root of the path. For a UNC folder such as
                // \\host1\share\tool the constructor throws, so that case is handled by the catch
                // below rather than here.
                executingDrive = new System.IO.DriveInfo(executingPath);
                if (executingDrive.DriveType == DriveType.Network)
                {
                    try
                    {
                        if (executingDrive.RootDirectory != null)
                        {
                            // For a mapped drive letter the Uri is a file URI with an empty Host,
                            // so NetworkMachineName becomes an empty string. True is returned even
                            // if this inner block throws.
                            Uri path = new Uri(executingPath);
                            NetworkMachineName = path.Host;
                        }
                    }
                    catch { }
                    return true;
                }
            }
            catch
            {
                // This catch condition helps for the Virtualized OS scenarios
                Uri path = new Uri(executingPath);
                // The host is compared with the local machine name without regard to case. A share
                // on the local machine (\\MYPC\share run on MYPC) therefore counts as local and
                // gives false, while a different host gives true with that host's name.
                if (path.IsUnc && path.Host.ToUpper() != Environment.MachineName.ToUpper())
                {
                    NetworkMachineName = path.Host;
                    return true;
                }
            }
            // Reached for local drives that are not network drives, and for UNC paths that point
            // at the local machine.
            return false;
        }

        /// <summary>
        /// Element names that ReadConfigurationStatusFile looks up, in order, for the first group.
        /// Each must match both an element written by WriteUpdateConfigurationStatusFile and a case
        /// in UpdateProductState. The array length must equal the number of assignments in the
        /// constructors, or the last assignment throws IndexOutOfRangeException.
        /// </summary>
        private string[] WbCadsList = new string[12];
        /// <summary>
        /// The ICEM group follows the same rules. These two elements also carry a Reader attribute,
        /// which the reader parses but UpdateProductState does not store.
        /// </summary>
        private string[] IcCadsList = new string[2];
        /// <summary>
        /// Teamcenter elements are written without a Reader attribute, so this group is read with
        /// the reader value fixed to false.
        /// </summary>
        private string[] PDMsList = new string[1];

        /// <summary>
        /// Fills the product lists and detects a network install, but reads no installer data and
        /// sets no reader flag. Every installed flag stays false until ReadPackageInstallData or
        /// ReadConfigurationStatusFile is called.
        /// </summary>
        public InstalledConfiguredPackages()
        {
            int index = 0;
            WbCadsList[index++] = "AutoCAD";
            WbCadsList[index++] = "Catia4";
            WbCadsList[index++] = "Catia5";
            WbCadsList[index++] = "Catia6";
            WbCadsList[index++] = "CreoElementsDirect";
            WbCadsList[index++] = "CreoParametric";
            WbCadsList[index++] = "Inventor";
            WbCadsList[index++] = "JTOpen";
            WbCadsList[index++] = "NX";
            WbCadsList[index++] = "SolidEdge";
            WbCadsList[index++] = "CreoElementsDirect";
            WbCadsList[index++] = "SolidWorks";

            IcCadsList[0] = "IcProeDCI";
            IcCadsList[1] = "IcNXDCI";

            PDMsList[0] = "Teamcenter";

            // The host name found here is discarded; only the boolean result is kept.
            string NetworkMachineName = "";
            if (IsProcessRunFromNetworkLocation(ref NetworkMachineName)) // Network Install
            {
                _bIsNetowrkInstall = true;
            }
        }

        /// <summary>
        /// Takes the reader choices for five products and the SpaceClaim source, then loads
        /// installed flags from the installer's uninstall data. Configured flags stay false until a
        /// status file is read or the setters are used.
        /// </summary>
        public InstalledConfiguredPackages(bool bUseCat5Reader, bool bUseCreoParametricReader, bool bUseInventorReader,
                                          bool bUseNXReader, bool bUseSolidWorksReader, bool bIsNetworkInstall, eSpaceClaimConfigurationSource spaceClaimType)
        {
            _bCatia5IsReader = bUseCat5Reader;
            _bCreoParametricIsReader = bUseCreoParametricReader;
            _bInventorIsReader = bUseInventorReader;
            _bNXIsReader = bUseNXReader;
            _bSolidWorksIsReader = bUseSolidWorksReader;
            _spaceClaimType = spaceClaimType;

            //Set the WbCads List
            int index = 0;
            WbCadsList[index++] = "AutoCAD";
            WbCadsList[index++] = "Catia4";
            WbCadsList[index++] = "Catia5";
            WbCadsList[index++] = "Catia6";
            WbCadsList[index++] = "CreoElementsDirect";
            WbCadsList[index++] = "CreoParametric";
            WbCadsList[index++] = "Inventor";
            WbCadsList[index++] = "JTOpen";
            WbCadsList[index++] = "NX";
            WbCadsList[index++] = "SolidEdge";
            WbCadsList[index++] = "CreoElementsDirect";
            WbCadsList[index++] = "SolidWorks";

            //Set the IcCads List
            IcCadsList[0] = "IcProeDCI"; 
            IcCadsList[1] = "IcNXDCI";
            
            //Set the PDM List
            PDMsList[0] = "Teamcenter";

            // Runs after the reader flags are set and the lists are filled. It touches only
            // installed flags, so it does not overwrite the reader choices just made; a missing or
            // unreadable uninstall file leaves every installed flag false.
            ReadPackageInstallData();

            string NetworkMachineName = "";
            if (IsProcessRunFromNetworkLocation(ref NetworkMachineName)) // Network Install
            {
                _bIsNetowrkInstall = true;
            }
            }

        /// <summary>
        /// Maps one installer child element to an installed flag. An install value of exactly "1"
        /// gives true, and any other value, such as "0" or "true", gives false; names with no case
        /// are ignored. A node that lacks either attribute, or that has null Attributes as a
        /// comment node does, throws NullReferenceException, which ReadPackageInstallData catches
        /// and which ends that whole read.
        /// </summary>
        private bool ProcessNodesCADInfo(XmlNode node)
        {
            string name = node.Attributes["name"].Value;
            string install = node.Attributes["install"].Value;

            bool bInstall = false;

            if (install == "1")
            {
                bInstall = true;
            }

            switch (name)
            {
                case "icemgeomproe":
                    _bICEMCreoParametricInstalled = bInstall;
                    break;
                case "icemgeomunig":
                    _bICEMNXInstalled = bInstall;
                    break;
                case "acad":
                    _bAutoCADInstalled = bInstall;
                    break;
                case "geomcat4":
                    _bCatia4Installed = bInstall;
                    break;
                case "geomcat5":
                    _bCatia5Installed = bInstall;
                    break;
                case "catia6":
                    _bCatia6Installed = bInstall;
                    break;
                case "cocrmode":
                    _bCoCreateInstalled = bInstall;
                    break;
                case "autoinve":
                    _bInventorInstalled = bInstall;
                    break;
                case "jtopen":
                    _bJTOpenInstalled = bInstall;
                    break;
                case "revit":
                    _bRevitInstalled = bInstall;
                    break;
                case "rhino":
                    _bRhinoInstalled = bInstall;
                    break;
                case "sketchup":
                    _bSketchUpInstalled = bInstall;
                    break;
                case "geomunig":
                    _bNXInstalled = bInstall;
                    break;
                case "geomproe":
                    _bCreoParametricInstalled = bInstall;
                    break;
                case "soledge":
                    _bSolidEdgeInstalled = bInstall;
                    break;
                case "solworks":
                    _bSolidWorksInstalled = bInstall;
                    break;
                case "pdmtceng":
                    _bTeamCenterInstalled = bInstall;
                    break;
            }
            // The result is false in every case, so callers cannot use it to tell matched names
            // from unmatched ones.
            return false;
        }

        /// <summary>
        /// Does no work and always reports true.
        /// </summary>
        public bool ReadUpdateSpatialStatus()
        {
            return true;
        }

        /// <summary>
        /// The product names here are the same strings used in the three lists and as element names
        /// in the status file. Renaming one side without the other drops that product's state, and
        /// the unknown name gives false.
        /// </summary>
        private bool UpdateProductState(string Product, bool bInstalled,bool bConfigured, bool bReader)
        {

            // Each case writes only the fields that product has. The bReader argument is dropped
            // for products without a reader flag, and bInstalled is dropped for SpaceClaim.
            switch (Product)
            {
                case "AutoCAD":
                    _bAutoCADConfigured = bConfigured;
                    _bAutoCADInstalled = bInstalled;
                    _bAutoCADIsReader = bReader;
                    break;

                case "Catia4":
                    _bCatia4Configured = bConfigured;
                    _bCatia4Installed = bInstalled;
                    break;

                case "Catia5":
                    _bCatia5Configured = bConfigured;
                    _bCatia5Installed = bInstalled;
                    _bCatia5IsReader = bReader;
                    break;

                case "Catia6":
                    _bCatia6Configured = bConfigured;
                    _bCatia6Installed = bInstalled;
                    break;

                // The status file's CreoElementsDirect element maps to the CoCreate fields; the
                // uninstall data sets those same fields under its own cocrmode name.
                case "CreoElementsDirect":
                    _bCoCreateConfigured = bConfigured;
                    _bCoCreateInstalled = bInstalled;
                    break;

                case "CreoParametric":
                    _bCreoParametricConfigured = bConfigured;
                    _bCreoParametricInstalled = bInstalled;
                    _bCreoParametricIsReader = bReader;
                    break;

                case "Inventor":
                    _bInventorConfigured = bConfigured;
                    _bInventorInstalled = bInstalled;
                    _bInventorIsReader = bReader;
                    break;

                case "JTOpen":
                    _bJTOpenConfigured = bConfigured;
                    _bJTOpenInstalled = bInstalled;
                    break;

                case "Revit":
                    _bRevitConfigured = bConfigured;
                    _bRevitInstalled = bInstalled;
                    break;

                case "Rhino":
                    _bRhinoConfigured = bConfigured;
                    _bRhinoInstalled = bInstalled;
                    break;

                case "SketchUp":
                    _bSketchUpConfigured = bConfigured;
                    _bSketchUpInstalled = bInstalled;
                    break;

                case "NX":
                    _bNXConfigured = bConfigured;
                    _bNXInstalled = bInstalled;
                    _bNXIsReader = bReader;
                    break;

                case "SolidEdge":
                    _bSolidEdgeConfigured = bConfigured;
                    _bSolidEdgeInstalled = bInstalled;
                    _bSolidEdgeIsReader = bReader;
                    break;

                case "SolidWorks":
                    _bSolidWorksConfigured = bConfigured;
                    _bSolidWorksInstalled = bInstalled;
                    _bSolidWorksIsReader = bReader;
                    break;

                case "IcProeDCI":
                    _bICEMCreoParametricConfigured = bConfigured;
                    _bICEMCreoParametricInstalled = bInstalled;
                    break;

                case "IcNXDCI":
                    _bICEMNXConfigured = bConfigured;
                    _bICEMNXInstalled = bInstalled;
                    break;

                case "Teamcenter":
                    _bTeamCenterConfigured = bConfigured;
                    _bTeamCenterInstalled = bInstalled;
                    break;

                case "SpaceClaim":
                    _bSpaceClaimConfigured = bConfigured;
                    break;
                // Any name outside these cases changes nothing and returns false.
                // ReadConfigurationStatusFile turns that into an overall false result but still
                // goes on with the remaining products.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Loads installed flags from the installer's uninstall data XML. Only two places are
        /// searched: the grandchildren of a child named icemcfd under the additional-tools
        /// top-level product, and the direct children of the geometry-interfaces and PDM-interfaces
        /// products, each matched by its showName. The result is always true, whether the file is
        /// missing, cannot be parsed, or is read in full.
        /// </summary>
        public bool ReadPackageInstallData()
        {
            // GetAWPRoot supplies the install root, and the file sits in its installer subfolder.
            // A Windows-style separator is used here whatever the platform.
            string uninstallDataFile = ReleaseValues.GetAWPRoot() + @"\installer\uninst_data.dat";
            if (File.Exists(uninstallDataFile))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(uninstallDataFile);

                    // GetElementsByTagName searches the whole document, so a toplevelproduct
                    // element at any depth counts.
                    XmlNodeList list = document.GetElementsByTagName("toplevelproduct");
                    for (int i = 0; i < list.Count; i++)
                    {
                        // A top-level product with no showName attribute throws here and ends the
                        // whole read through the catch below.
                        string name = list[i].Attributes["showName"].Value;
                        if (name == "MELMEDEX Additional Tools")
                        {
                            if (list[i].HasChildNodes)
                            {
                                for (int j = 0; j < list[i].ChildNodes.Count; j++)
                                {
                                    // Each child of the matched top-level product also needs a
                                    // name attribute; only the child named icemcfd is descended
                                    // into.
                                    string prodName = list[i].ChildNodes[j].Attributes["name"].Value;
                                    if (prodName == "icemcfd")
                                    {
                                        // Every grandchild under icemcfd is passed to
                                        // ProcessNodesCADInfo, which ignores names it does not
                                        // know.
                                        for (int k = 0; k < list[i].ChildNodes[j].ChildNodes.Count; k++)
                                        {
                                            ProcessNodesCADInfo(list[i].ChildNodes[j].ChildNodes[k]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The list variable is reused for product elements; flags found in the first
                    // pass have already been applied. A product whose showName matches neither
                    // string is skipped.
                    list = document.GetElementsByTagName("product");
                    for (int i = 0; i < list.Count; i++)
                    {
                        string name = list[i].Attributes["showName"].Value;
                        if (name== "MELMEDEX Geometry Interfaces")
                        {
                            if (list[i].HasChildNodes)
                            {
                                for (int j = 0; j < list[i].ChildNodes.Count; j++)
                                {
                                    // Both the geometry and the PDM product feed the same switch
                                    // in ProcessNodesCADInfo, so a given name has the same effect
                                    // whichever product holds it.
                                    ProcessNodesCADInfo(list[i].ChildNodes[j]);

                                }
                            }
                        }
                        else if (name== "MELMEDEX PDM Interfaces")
                        {
                            if (list[i].HasChildNodes)
                            {
                                for (int j = 0; j < list[i].ChildNodes.Count; j++)
                                {
                                    ProcessNodesCADInfo(list[i].ChildNodes[j]);

                                }
                            }
                        }
                    }

                }
                catch(Exception ex)
                {
                    // The exception is swallowed and nothing is logged. Flags set before the
                    // failing node keep their new values, and later nodes are not processed.
                    ex.ToString();
                }

            }
            return true;
        }

        /// <summary>
        /// Loads installed, configured and reader state for every listed product, plus SpaceClaim's
        /// configured flag, from a status file written earlier by
        /// WriteUpdateConfigurationStatusFile. It returns true only if every element is present,
        /// parses and is known to UpdateProductState. A missing file returns false with no change;
        /// any exception returns false, and products handled before it stay updated.
        /// </summary>
        public bool ReadConfigurationStatusFile( bool bIsUnix)
        {
            String sInfoFile;
            try
            {
                String localInfoFile;

                if (!bIsUnix)
                {
                    // If TEMP is unset, concatenating null leaves only the file name led by a
                    // backslash, which is a path under the current drive's root.
                    localInfoFile = System.Environment.GetEnvironmentVariable("TEMP") + @"\CADConfigurationInfo.XML";
                    sInfoFile = ReleaseValues.GetAWPRoot() + @"\commonfiles\CAD\CADConfigurationInfo.XML";
                }
                else
                {
                    localInfoFile = @"/tmp/CADConfigurationInfo.XML";
                    sInfoFile = ReleaseValues.GetAWPRoot() + @"/commonfiles/CAD/CADConfigurationInfo.XML";
                }

                bool isLocal = false;
                // The shared file under the install root takes precedence. The temp-folder copy is
                // read when the shared one does not exist, or, as WriteUpdateConfigurationStatusFile
                // saves there, on a network install or when the shared file cannot be written.
                bool bSharedExists = File.Exists(sInfoFile);
                // On a network install the shared file is treated as not writable and is not
                // probed. It is still read when no temp copy exists.
                bool bSharedWriteable = !_bIsNetowrkInstall;
                try
                {
                    // OpenWrite opens the existing file for writing and closes it at once without
                    // writing anything. It runs only when the file exists, so this probe never
                    // creates a file.
                    if (bSharedWriteable && bSharedExists)
                        new FileInfo(sInfoFile).OpenWrite().Close();
                }
                catch
                {
                    bSharedWriteable = false;
                }
                // Worked cases: if the shared file exists and is writable, it is read. If it
                // exists but is not writable and a temp copy exists, the temp copy is read. If it
                // exists, is not writable and there is no temp copy, the shared file is still
                // read. If neither file exists, the method returns false.
                if (!bSharedExists || !bSharedWriteable)
                {
                    if(File.Exists(localInfoFile))
                        isLocal = true;
                    else if (!bSharedExists)
                        return false;
                }

                XmlDocument document = new XmlDocument();
                if(!isLocal)
                    document.Load(sInfoFile);
                else
                    document.Load(localInfoFile);

                // WbCad Node
                bool bSuccess = true;
                // Each lookup takes the first element with that tag anywhere in the document; the
                // group elements around it are not consulted.
                foreach (string product in WbCadsList)
                {
                    XmlNodeList list = document.GetElementsByTagName(product);
                    // Convert.ToBoolean accepts True or False in any letter case, which matches
                    // the output of bool.ToString. Any other text throws FormatException, and a
                    // missing element or attribute gives null and then a NullReferenceException;
                    // both end in the catch below.
                    bool bInstalled = Convert.ToBoolean(list[0].Attributes["Installed"].Value);
                    bool bConfigured = Convert.ToBoolean(list[0].Attributes["Configured"].Value);
                    bool bReader = Convert.ToBoolean(list[0].Attributes["Reader"].Value);
                    if (!UpdateProductState(product, bInstalled, bConfigured, bReader))
                    {
                        bSuccess = false;
                        continue;
                    }
                }

                // ICEM Node
                foreach (string product in IcCadsList)
                {
                    // The ICEM elements carry the same three attributes, so they are parsed the
                    // same way as the group above.
                    XmlNodeList list = document.GetElementsByTagName(product);
                    bool bInstalled = Convert.ToBoolean(list[0].Attributes["Installed"].Value);
                    bool bConfigured = Convert.ToBoolean(list[0].Attributes["Configured"].Value);
                    bool bReader = Convert.ToBoolean(list[0].Attributes["Reader"].Value);
                    if (!UpdateProductState(product, bInstalled, bConfigured, bReader))
                    {
                        bSuccess = false;
                        continue;
                    }
                }

                // PDM Nodes
                foreach (string product in PDMsList)
                {
                    // Only Installed and Configured are read here, because Teamcenter elements are
                    // written without Reader.
                    XmlNodeList list = document.GetElementsByTagName(product);
                    bool bInstalled = Convert.ToBoolean(list[0].Attributes["Installed"].Value);
                    bool bConfigured = Convert.ToBoolean(list[0].Attributes["Configured"].Value);
                    if (!UpdateProductState(product, bInstalled, bConfigured, false))
                    {
                        bSuccess = false;
                        continue;
                    }
                }

                {
                    // SpaceClaim
                    String product = "SpaceClaim";
                    // The SpaceClaim element has Configured, Target and Location only when a
                    // configuration was detected at write time. If it was written bare, this
                    // lookup throws and the method returns false after every other product has
                    // already been applied.
                    XmlNodeList list = document.GetElementsByTagName(product);
                    bool bConfigured = Convert.ToBoolean(list[0].Attributes["Configured"].Value);
                    // True is passed as the installed value only to fill the parameter;
                    // UpdateProductState ignores it for SpaceClaim.
                    if (!UpdateProductState(product, true, bConfigured, false))
                        bSuccess = false;
                    
                    return bSuccess;
                }
            }
            catch
            {
                // Any failure, from loading the XML to a bad attribute, returns false without
                // undoing updates already made.
                return false;
            }

        }

        ///<summary>
        /// This function will write to the config status file using this classes member
        /// variables indicating the current status of the CAD interfaces
        /// If the bIsUnix parameter is false, this method will write to the CADConfigurationInfo.XML
        /// in the %TEMP% directory
        /// else it will write to the /tmp directory
        ///</summary>
        public bool WriteUpdateConfigurationStatusFile(bool bIsUnix, string logWriterPath)
        {
            // The whole document is rebuilt in memory from the fields and nothing is merged from
            // an existing file, so any element or attribute not produced here is lost on save.
            XmlDocument document = new XmlDocument();
            String network_sInfoFile;
            String local_sInfoFile;
            try
            {
                // This pair of paths is the same as in ReadConfigurationStatusFile, so the two
                // methods must change together.
                if (!bIsUnix)
                {
                    local_sInfoFile = System.Environment.GetEnvironmentVariable("TEMP") + @"\CADConfigurationInfo.XML";
                    network_sInfoFile = ReleaseValues.GetAWPRoot() + @"\commonfiles\CAD\CADConfigurationInfo.XML";
                }
                else
                {
                    local_sInfoFile = @"/tmp/CADConfigurationInfo.XML";
                    network_sInfoFile = ReleaseValues.GetAWPRoot() + @"/commonfiles/CAD/CADConfigurationInfo.XML";
                }

                // Creating the configured status file
                XmlDeclaration xmldecl;
                // DocumentElement is still null at this point, and InsertBefore with a null
                // reference node appends, so the declaration comes first and the root element
                // follows it.
                xmldecl = document.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = document.CreateElement("MELMEDEX_Geometry_Configurations");
                document.InsertBefore(xmldecl, document.DocumentElement);
                document.AppendChild(root);

                XmlElement wbCadRoot = document.CreateElement("WBCADTools");
                root.AppendChild(wbCadRoot);

                // Each product element carries Installed, Reader and Configured as bool.ToString
                // text, True or False, which ReadConfigurationStatusFile parses back with
                // Convert.ToBoolean.
                XmlElement autoCad = document.CreateElement("AutoCAD");
                autoCad.SetAttribute("Installed", _bAutoCADInstalled.ToString());
                autoCad.SetAttribute("Reader", _bAutoCADIsReader.ToString());
                autoCad.SetAttribute("Configured", _bAutoCADConfigured.ToString());

                XmlElement catia4 = document.CreateElement("Catia4");
                catia4.SetAttribute("Installed", _bCatia4Installed.ToString());
                // Products without a reader flag get a fixed Reader value; UpdateProductState
                // ignores Reader for them when the file is read back.
                catia4.SetAttribute("Reader", true.ToString());
                catia4.SetAttribute("Configured", _bCatia4Configured.ToString());

                XmlElement catia5 = document.CreateElement("Catia5");
                catia5.SetAttribute("Installed", _bCatia5Installed.ToString());
                catia5.SetAttribute("Reader", _bCatia5IsReader.ToString());
                catia5.SetAttribute("Configured", _bCatia5Configured.ToString());

                XmlElement catia6 = document.CreateElement("Catia6");
                catia6.SetAttribute("Installed", _bCatia6Installed.ToString());
                catia6.SetAttribute("Reader", true.ToString());
                catia6.SetAttribute("Configured", _bCatia6Configured.ToString());

                XmlElement creoE = document.CreateElement("CreoElementsDirect");
                creoE.SetAttribute("Installed", _bCoCreateInstalled.ToString());
                creoE.SetAttribute("Reader", false.ToString());
                creoE.SetAttribute("Configured", _bCoCreateConfigured.ToString());

                XmlElement inventor = document.CreateElement("Inventor");
                inventor.SetAttribute("Installed", _bInventorInstalled.ToString());
                inventor.SetAttribute("Reader", _bInventorIsReader.ToString());
                inventor.SetAttribute("Configured", _bInventorConfigured.ToString());

                XmlElement jtopen = document.CreateElement("JTOpen");
                jtopen.SetAttribute("Installed", _bJTOpenInstalled.ToString());
                jtopen.SetAttribute("Reader", true.ToString());
                jtopen.SetAttribute("Configured", _bJTOpenConfigured.ToString());

                XmlElement revit = document.CreateElement("Revit");
                revit.SetAttribute("Installed", _bRevitInstalled.ToString());
                revit.SetAttribute("Reader", false.ToString());
                revit.SetAttribute("Configured", _bRevitConfigured.ToString());

                XmlElement rhino = document.CreateElement("Rhino");
                rhino.SetAttribute("Installed", _bRhinoInstalled.ToString());
                rhino.SetAttribute("Reader", false.ToString());
                rhino.SetAttribute("Configured", _bRhinoConfigured.ToString());

                XmlElement sketchup = document.CreateElement("SketchUp");
                sketchup.SetAttribute("Installed", _bSketchUpInstalled.ToString());
                sketchup.SetAttribute("Reader", false.ToString());
                sketchup.SetAttribute("Configured", _bSketchUpConfigured.ToString());

                XmlElement nx = document.CreateElement("NX");
                nx.SetAttribute("Installed", _bNXInstalled.ToString());
                nx.SetAttribute("Reader", _bNXIsReader.ToString());
                nx.SetAttribute("Configured", _bNXConfigured.ToString());

                XmlElement creoParam = document.CreateElement("CreoParametric");
                creoParam.SetAttribute("Installed", _bCreoParametricInstalled.ToString());
                creoParam.SetAttribute("Reader", _bCreoParametricIsReader.ToString());
                creoParam.SetAttribute("Configured", _bCreoParametricConfigured.ToString());

                XmlElement soledge = document.CreateElement("SolidEdge");
                soledge.SetAttribute("Installed", _bSolidEdgeInstalled.ToString());
                soledge.SetAttribute("Reader", _bSolidEdgeIsReader.ToString());
                soledge.SetAttribute("Configured", _bSolidEdgeConfigured.ToString());

                XmlElement solidw = document.CreateElement("SolidWorks");
                solidw.SetAttribute("Installed", _bSolidWorksInstalled.ToString());
                solidw.SetAttribute("Reader", _bSolidWorksIsReader.ToString());
                solidw.SetAttribute("Configured", _bSolidWorksConfigured.ToString());

                // Append order sets only the element order in the file. The reader finds elements
                // by tag name, so this order has no effect on loading.
                wbCadRoot.AppendChild(autoCad);
                wbCadRoot.AppendChild(catia4);
                wbCadRoot.AppendChild(catia5);
                wbCadRoot.AppendChild(catia6);
                wbCadRoot.AppendChild(creoE);
                wbCadRoot.AppendChild(creoParam);
                wbCadRoot.AppendChild(inventor);
                wbCadRoot.AppendChild(jtopen);
                wbCadRoot.AppendChild(nx);
                wbCadRoot.AppendChild(soledge);
                wbCadRoot.AppendChild(solidw);

                // The ICEM group uses the same three attributes, with Reader fixed to False.
                XmlElement icCadRoot = document.CreateElement("ICEMCADTools");
                root.AppendChild(icCadRoot);

                XmlElement proe = document.CreateElement("IcProeDCI");
                proe.SetAttribute("Installed", _bICEMCreoParametricInstalled.ToString());
                proe.SetAttribute("Reader", false.ToString());
                proe.SetAttribute("Configured", _bICEMCreoParametricConfigured.ToString());

                XmlElement nxdci = document.CreateElement("IcNXDCI");
                nxdci.SetAttribute("Installed", _bICEMNXInstalled.ToString());
                nxdci.SetAttribute("Reader", false.ToString());
                nxdci.SetAttribute("Configured", _bICEMNXConfigured.ToString());

                icCadRoot.AppendChild(proe);
                icCadRoot.AppendChild(nxdci);

                XmlElement pdmRoot = document.CreateElement("PDMTools");
                root.AppendChild(pdmRoot);

                // Teamcenter is written with only Installed and Configured, which matches the
                // reader: it does not ask for Reader in this group.
                XmlElement teamc = document.CreateElement("Teamcenter");
                teamc.SetAttribute("Installed", _bTeamCenterInstalled.ToString());
                teamc.SetAttribute("Configured", _bTeamCenterConfigured.ToString());

                pdmRoot.AppendChild(teamc);
                try
                {
                    string releaseFmt = ReleaseValues.GetReleaseNumberFormatted();
                    // A manager is created and initialised with the formatted release number on
                    // every write. Its detection results, not any stored field, decide which
                    // SpaceClaim target is written.
                    SpaceClaimConfigurationManager _spaceClaimConfigurationManager = new SpaceClaimConfigurationManager(true, true, _bIsNetowrkInstall);
                    _spaceClaimConfigurationManager.Initialize(releaseFmt, false);

                    // SpaceClaim
                    XmlElement spaceClaim = document.CreateElement("SpaceClaim");
                    // The element is appended before any attribute is set, so it stays in the
                    // document even when no configuration is detected and it ends up bare.
                    root.AppendChild(spaceClaim);

                    bool bSERemoved = false;
                    if (_spaceClaimConfigurationManager.SpaceClaimEngineeringConfiguration == null)
                    {
                        bSERemoved = true;
                        MessageLogger.WriteMessageLineToLog("SpaceClaimEngineering Not Detected");
                    }

                    bool bSCDMRemoved = false;
                    if (_spaceClaimConfigurationManager.SpaceClaimDirectModelerConfiguration == null)
                    {
                        bSCDMRemoved = true;
                        MessageLogger.WriteMessageLineToLog("SpaceClaimDirectModeler Not Detected");
                    }

                    // Branch choice, traced: an Engineering source with the engineering
                    // configuration detected writes ENGINEER, and a DirectModeler source with the
                    // direct modeler detected writes SCDM. Any other combination with the direct
                    // modeler detected writes SCDM; for example, an Engineering source when only
                    // the direct modeler is found. With neither detected, no attribute is set.
                    if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering && !bSERemoved)
                    {
                        if (_bSpaceClaimConfigured)
                            spaceClaim.SetAttribute("Configured", "True");
                        else
                            spaceClaim.SetAttribute("Configured", "False");

                        spaceClaim.SetAttribute("Target", "ENGINEER");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimEngineeringConfiguration.Location);
                    }
                    else if (_spaceClaimType == eSpaceClaimConfigurationSource.DirectModeler && !bSCDMRemoved)
                    {
                        if (_bSpaceClaimConfigured)
                            spaceClaim.SetAttribute("Configured", "True");
                        else
                            spaceClaim.SetAttribute("Configured", "False");

                        spaceClaim.SetAttribute("Target", "SCDM");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimDirectModelerConfiguration.Location);
                    }
                    else if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering && !bSERemoved)
                    {
                        if (_bSpaceClaimConfigured)
                            spaceClaim.SetAttribute("Configured", "True");
                        else
                            spaceClaim.SetAttribute("Configured", "False");

                        spaceClaim.SetAttribute("Target", "ENGINEER");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimEngineeringConfiguration.Location);
                    }
                    else if(!bSCDMRemoved)
                    {
                        if (_bSpaceClaimConfigured)
                            spaceClaim.SetAttribute("Configured", "True");
                        else
                            spaceClaim.SetAttribute("Configured", "False");

                        spaceClaim.SetAttribute("Target", "SCDM");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimDirectModelerConfiguration.Location);
                    }
                }
                catch
                {
                    // Runs when anything in the block above throws, including reading a Location.
                    // It repeats detection without logging and sets Configured to True for the
                    // chosen target, whatever _bSpaceClaimConfigured holds. If the first attempt
                    // had already appended its element, the file gets two SpaceClaim elements and
                    // the reader uses the first. An exception here reaches the method's outer
                    // catch, so nothing is saved and false is returned.
                    string releaseFmt = ReleaseValues.GetReleaseNumberFormatted();
                    SpaceClaimConfigurationManager _spaceClaimConfigurationManager = new SpaceClaimConfigurationManager(true, true, _bIsNetowrkInstall);
                    _spaceClaimConfigurationManager.Initialize(releaseFmt, false);

                    XmlElement spaceClaim = document.CreateElement("SpaceClaim");
                    root.AppendChild(spaceClaim);

                    bool bSERemoved = false;
                    if (_spaceClaimConfigurationManager.SpaceClaimEngineeringConfiguration == null)
                    {
                        bSERemoved = true;
                    }

                    bool bSCDMRemoved = false;
                    if (_spaceClaimConfigurationManager.SpaceClaimDirectModelerConfiguration == null)
                    {
                        bSCDMRemoved = true;
                    }

                    // The branches are tested in the same order as in the block above.
                    if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering && !bSERemoved)
                    {
                        spaceClaim.SetAttribute("Configured", "True");
                        spaceClaim.SetAttribute("Target", "ENGINEER");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimEngineeringConfiguration.Location);
                    }
                    else if (_spaceClaimType == eSpaceClaimConfigurationSource.DirectModeler && !bSCDMRemoved)
                    {
                        spaceClaim.SetAttribute("Configured", "True");
                        spaceClaim.SetAttribute("Target", "SCDM");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimDirectModelerConfiguration.Location);
                    }
                    else if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering && !bSERemoved)
                    {
                        spaceClaim.SetAttribute("Configured", "True");
                        spaceClaim.SetAttribute("Target", "ENGINEER");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimEngineeringConfiguration.Location);
                    }
                    else if (!bSCDMRemoved)
                    {
                        spaceClaim.SetAttribute("Configured", "True");
                        spaceClaim.SetAttribute("Target", "SCDM");
                        spaceClaim.SetAttribute("Location", _spaceClaimConfigurationManager.SpaceClaimDirectModelerConfiguration.Location);
                    }
                }


                // Writes an empty line to the log before the save messages.
                MessageLogger.WriteMessageLineToLog("");
                // On a local install the shared path is tried first, with the temp folder as the
                // fallback.
                if (!_bIsNetowrkInstall)
                {
                    // Check the ProgramData directory for access writes
                    try
                    {
                        FileInfo infoFile = new FileInfo(network_sInfoFile);
                        bool bAbleToWrite = true;
                        try
                        {
                            // FileInfo.OpenWrite uses OpenOrCreate, so this probe creates an empty
                            // shared file when none exists; document.Save then overwrites it.
                            FileStream fs = infoFile.OpenWrite();
                            fs.Close();
                        }
                        catch
                        {
                            MessageLogger.WriteMessageLineToLog("Not Writeable:  " + network_sInfoFile);
                            bAbleToWrite = false;
                        }

                        if (bAbleToWrite)
                        {
                            MessageLogger.WriteMessageLineToLog("Saving to " + network_sInfoFile);
                            document.Save(network_sInfoFile);
                        }
                        else
                        {
                            // The file is saved to the temp folder when the probe failed;
                            // ReadConfigurationStatusFile looks there when the shared file cannot
                            // be written.
                            MessageLogger.WriteMessageLineToLog("Saving to " + local_sInfoFile);
                            document.Save(local_sInfoFile);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // An UnauthorizedAccessException from the shared save lands here and leads
                        // to one attempt at the temp copy. Other exception types go to the outer
                        // catch, and the method returns false.
                        try
                        {
                            document.Save(local_sInfoFile);
                            MessageLogger.WriteMessageLineToLog("Saved Info file to alternate location " + local_sInfoFile);
                        }
                        catch
                        {
                            MessageLogger.WriteMessageLineToLog("Encountered UnauthorizedAccessException, when attempting backup location " + local_sInfoFile);
                        }
                    }

                    // True is returned on this path even if the temp-folder save also failed.
                    return true;
                }
                //If this is a network install, then attempting to create ConfigurationInfo.XML in the Network location will generate an Authorization error
                //So, we instead will save it to local temp folder
                string sFileInfoPath = local_sInfoFile;
                // On a network install the shared path is never touched; the temp folder is the
                // only target.
                try
                {
                    FileInfo finfo = new FileInfo(sFileInfoPath);
                    // Save creates or overwrites the temp file, and the log line is written only
                    // after the save succeeds.
                    document.Save(sFileInfoPath);
                    MessageLogger.WriteMessageLineToLog("Writing to " + sFileInfoPath);
                    return true;
                }
                catch (Exception ex)
                {
                    // A failed temp save is logged and reported as false.
                    MessageLogger.WriteMessageLineToLog("Exception {0} " + ex.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {              
                // The exception is discarded without logging, and the method then returns false.
                ex.ToString();
            }
            return false;
        }

        #endregion
    }

}
