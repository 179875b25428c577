/*
 * Writes XML registry fragments that describe CAD plug-in entries and COM component entries, and
 * registers or unregisters COM libraries. Registration runs in-process through oleaut32
 * type-library calls, through regsvr32, or through a separate registration executable, which on
 * Unix is launched by a workbench program. The XML writers share one rule for where files go: the
 * admin, admin-install, network-install and admin-only flags choose between a registry folder
 * under the install root and an append folder in the user's registry folder, which is created on
 * demand. Localized result messages are cut out of a per-locale string table read as plain text.
 * Failures are mostly logged and returned as false or null rather than thrown.
 */
using Melmedex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Xml;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CADConfigurationUtility
{
    /// <summary>
    /// The only state kept between calls is the extension dictionary, and each registry-XML writer
    /// rebuilds it before reading it, so the public methods can be called in any order on one
    /// instance.
    /// </summary>
    public class CADConfig
    {
        #region Pinvoke startups
        /// <summary>
        /// Mirrors the native REGKIND enumeration that LoadTypeLibEx takes. The members rely on
        /// their implicit values 0, 1 and 2 matching the native order, so they must not be
        /// reordered. winRegisterFrameworkAsm uses REGISTER to load and register a library, and
        /// NONE to load it only so that its attributes can be read.
        /// </summary>
        private enum REGKIND
        {
            REGKIND_DEFAULT,
            REGKIND_REGISTER,
            REGKIND_NONE
        }

        /// <summary>
        /// With PreserveSig set to false, the interop layer turns a failing HRESULT into an
        /// exception and hands the type library back through the out parameter, so callers see
        /// failures as exceptions rather than as return codes.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        static extern void LoadTypeLibEx(
      String strTypeLibName,   // Name of the TypeLib
      REGKIND regKind,          // Kind of Registration to be done
      [MarshalAs(UnmanagedType.Interface)] out ITypeLib typeLib);  // Pointer to the Interface Pointer that will retrieve the ITypeLib object.

        /// <summary>
        /// Unlike LoadTypeLibEx, this keeps the default signature preservation, so the HRESULT
        /// comes back as the int result and the caller must check it itself. The Guid is marshalled
        /// as a pointer to the structure, which is how the native function takes the library
        /// identifier.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int UnRegisterTypeLib(
        [MarshalAs(UnmanagedType.LPStruct)] 
                                      Guid libID, // Guid of the library
        ushort wVerMajor,            // major version
        ushort wVerMinor,            // minor version
        Int32 lCID,                //Locale id
        System.Runtime.InteropServices.ComTypes.SYSKIND tSysKind);         // the target operating system

        /// <summary>
        /// Managed copy of the native TLIBATTR block returned by ITypeLib.GetLibAttr. Sequential
        /// layout and this exact field order let Marshal.PtrToStructure read the native memory
        /// field by field. The guid, version numbers, lcid and syskind are exactly the arguments
        /// UnRegisterTypeLib needs to identify the registration to remove.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TLIBATTR
        {
            public Guid guid;
            public int lcid;
            public System.Runtime.InteropServices.ComTypes.SYSKIND syskind;
            public ushort wMajorVerNum;
            public ushort wMinorVerNum;
            public ushort wLibFlags;
        }
        #endregion

        /// <summary>
        /// Maps each eSupportedCADTypes value to its semicolon-separated list of file patterns. It
        /// is null until a registry-XML writer fills it, and those writers are its only readers.
        /// </summary>
        private Dictionary<eSupportedCADTypes, string> CadExentionsDictionary;
        /// <summary>
        /// Builds a fresh dictionary on every call, so repeated calls replace the old one rather
        /// than adding to it. Enum.GetValues yields every defined value, so every enum member gets
        /// a key, with an empty string for members that have no case in the switch below.
        /// Dictionary.Add throws on a repeated key, which would happen if two enum names shared one
        /// number; the writers catch that and return false.
        /// </summary>
        private void populateCadExenstionDictionary()
        {
            this.CadExentionsDictionary = new Dictionary<eSupportedCADTypes, string>();
            foreach (var cadType in Enum.GetValues(typeof(eSupportedCADTypes)))
            {
                this.CadExentionsDictionary.Add((eSupportedCADTypes)cadType, getSupportedCadExension((eSupportedCADTypes)cadType));
            }
        }
        /// <summary>
        /// Returns the patterns as one string, such as "*.ipt;*.iam", which is stored unchanged as
        /// the Extensions value. Patterns are written exactly as listed, including their letter
        /// case.
        /// </summary>
        private string getSupportedCadExension(eSupportedCADTypes supportedCAD)
        {
            switch (supportedCAD)
            {
                case eSupportedCADTypes.CreoElementsDirect:
                    return "*.pkg;*.bdl;*.ses;*.sda;*.sdp;*.sdac;*.sdpc";
                case eSupportedCADTypes.SolidWorks:
                    return "*.sldprt;*.sldasm";
                case eSupportedCADTypes.CatiaV5:
                    return "*.CATPart;*.CATProduct";
                case eSupportedCADTypes.Inventor:
                    return "*.ipt;*.iam";
                case eSupportedCADTypes.AutoCAD:
                    return "*.dwg;*.dxf";
                case eSupportedCADTypes.CatiaV4:
                    return "*.model;*.exp;*.session";
                case eSupportedCADTypes.CatiaV6:
                    return "*.3dxml";
                case eSupportedCADTypes.JTOpen:
                    return "*.jt";
                case eSupportedCADTypes.SolidEdge:
                    return "*.par;*.asm;*.psm;*.pwd";
                // This list and the one before it share three patterns; only the earlier one adds
                // *.pwd.
                case eSupportedCADTypes.SolidEdgeSpatial:
                    return "*.par;*.asm;*.psm";
                case eSupportedCADTypes.Revit:
                    return "*.rvt;*.rfa";
                case eSupportedCADTypes.Rhino:
                    return "*.3DM";
                case eSupportedCADTypes.SketchUp:
                    return "*.skp";
                case eSupportedCADTypes.SpaceClaim:
                    return "*.scdoc";
                case eSupportedCADTypes.NX:
                    return "*.prt";
                // Any member without its own case maps to an empty string. The registry-XML
                // writers still store that as an Extensions value, because the dictionary lookup
                // succeeds for every member.
                default:
                    return "";
            }
        }
        /// <summary>
        /// Returns true when the append subfolder of the user registry folder exists or could be
        /// created, and false when CreateDirectory throws for any reason. The separator is chosen
        /// from the platform the process runs on. getComponentFilePath and the Windows branches of
        /// the registry-XML writers call it before writing into that folder, and treat false as a
        /// failure.
        /// </summary>
        protected bool checkCreateMelvirenUserRegAppendFolder()
        {
            string appendFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder + "\\append";

            // On Unix a backslash is an ordinary file-name character, so the backslash form would
            // name one oddly named directory; the path is therefore rebuilt with a forward slash.
            PlatformID platformID = Environment.OSVersion.Platform;
            if (platformID == PlatformID.Unix)
            {
                appendFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder + @"/append";
            }

            //Check to see if the append folder exists in the registry folder.
            if (System.IO.Directory.Exists(appendFolder))
            {
                return true;
            }
            else
            {
                //if not, create append folder.
                try
                {
                    // CreateDirectory also creates any missing parent directories, so a missing
                    // user registry folder does not by itself give a false result.
                    System.IO.Directory.CreateDirectory(appendFolder);
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This is the Unix form, which always uses '/'. The createMelvirenRegistryXML2 callers
        /// choose it from their bIsUnix argument rather than from the runtime platform.
        /// </summary>
        protected bool checkCreateMelvirenUserRegAppendFolderUnix()
        {
            // The exists-then-create steps and their true and false results are the same as in the
            // platform-aware method above; only the way the path is built differs.
            string appendFolder = Melmedex.Utilities.Registry.Registry.UserFileFolder + @"/append";

            //Check to see if the append folder exists in the registry folder.
            if (System.IO.Directory.Exists(appendFolder))
            {
                return true;
            }
            else
            {
                //if not, create append folder.
                try
                {
                    System.IO.Directory.CreateDirectory(appendFolder);
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        #region Utility Methods

        /// <summary>
        /// Get the localized string for the given tag from the CAD utility string table
        /// </summary>
        /// <param name="generic"></param>
        /// <returns></returns>
        public string getLocalizedString(string generic)
        {
            // Finds the text for a tag by reading the whole string table of the current locale on
            // every call and scanning the raw text, without parsing it as XML. The path uses
            // backslashes except on Unix, where the language folder name is also lower case. A
            // missing file gives null; a file without the tag gives the tag in square brackets,
            // for example "[CONFIG_FAIL]".
            string locale = ReleaseValues.GetLocale();
            string pathToStringtable;

            PlatformID platformID = Environment.OSVersion.Platform;
            if (platformID != PlatformID.Unix)
            {
                pathToStringtable = ReleaseValues.GetAWPRoot() + @"\commonfiles\Language\" + locale + @"\CAD\CADUtilityStringTable.xml";
            }
            else
            {
                pathToStringtable = ReleaseValues.GetAWPRoot() + @"/commonfiles/language/" + locale + @"/CAD/CADUtilityStringTable.xml";
            }

            if (File.Exists(pathToStringtable))
            {
                using (StreamReader sr = new StreamReader(pathToStringtable))
                {
                    string content = sr.ReadToEnd();
                    // IndexOf returns the first place the tag text appears anywhere in the file,
                    // whether or not it is inside an element name.
                    int tag = content.IndexOf(generic);
                    //Added for the case where the string tag is not present in the string table
                    if (tag == -1)
                    {
                        return "[" + generic + "]";
                    }
                    // Skipping two characters past the start of the name relies on the tag being
                    // at least two characters long, so that the scan below still starts inside the
                    // opening tag. For the text <NOT_CONFIG> will not be configured</NOT_CONFIG>,
                    // the name starts at index 1, so the scan starts at 3 and the next '>' is at
                    // 11.
                    int start = tag + 2;
                    int end = start;

                    // The post-increment leaves end one past the '>' that stopped the loop, which
                    // is 12 in the example and is where the element text begins. If no '>'
                    // follows, the index runs off the end of the string and throws outside the try
                    // below.
                    while (content[end++] != '>')
                    {
                    }

                    start = end;

                    // The second scan stops one past the next '<'. In the example that is the '<'
                    // of the closing tag at 35, which leaves end at 36.
                    while (content[end++] != '<')
                    {
                    }

                    try
                    {
                        // The length end - start - 1 drops that '<', so the example gives
                        // Substring(12, 23): the 23 characters " will not be configured",
                        // including the leading space. Callers append the result directly after
                        // the product name.
                        return content.Substring(start, end - start - 1);
                    }
                    catch (Exception exception)
                    {
                        exception.ToString();
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same scan as the overload above, but looks up the string table under the
        /// install root passed in rather than the one ReleaseValues reports. The path always uses
        /// backslash separators and is echoed to the console before the existence check.
        /// </summary>
        public string getLocalizedString(string generic, string awpRoot)
        {
            string locale = ReleaseValues.GetLocale();
            string pathToStringtable = awpRoot + @"\commonfiles\Language\" + locale + @"\CAD\CADUtilityStringTable.xml";
            Console.WriteLine("pathtostringtable is {0}", pathToStringtable);

            if (File.Exists(pathToStringtable))
            {
                using (StreamReader sr = new StreamReader(pathToStringtable))
                {
                    String content = sr.ReadToEnd();
                    // As in the other overload, a missing tag gives the tag in brackets.
                    int tag = content.IndexOf(generic);
                    if (tag == -1)
                    {
                        return "[" + generic + "]";
                    }
                    int start = tag + 2;
                    int end = start;

                    while (content[end++] != '>')
                    {
                    }

                    start = end;

                    while (content[end++] != '<')
                    {
                    }

                    try
                    {
                        return content.Substring(start, end - start - 1);
                    }
                    catch (Exception exception)
                    {
                        exception.ToString();
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        public void finalResultMessage(string product, bool result)
        {
            return;
        }

        /// <summary>
        /// Joins the product name with the localized text for one of four outcomes. If the string
        /// table is missing, getLocalizedString returns null, and concatenating null in C# adds
        /// nothing, so the message is just the product name. A missing tag gives, for example,
        /// "Part[CONFIG_FAIL]".
        /// </summary>
        public string createOutputMessage(string product, bool bSuccess, bool bUnconfigure)
        {
            string message;

            if (bSuccess)
            {
                if (bUnconfigure == false)
                {
                    message = product + getLocalizedString("CONFIG_SUCCESS"); // " configuration successfull";
                }
                else
                {
                    message = product + getLocalizedString("UNCONFIG_SUCCESS"); // " un-configuration successfull";
                }
            }
            else
            {
                if (bUnconfigure == false)
                {
                    message = product + getLocalizedString("CONFIG_FAIL"); // " configuration unsuccessfull";
                }
                else
                {
                    message = product + getLocalizedString("UNCONFIG_FAIL"); // " un-configuration unsuccessfull";
                }
            }

            return message;
        }

        //for custom progids
        public bool createMelvirenRegistryXML2(string errorLogPath, string dllFilePath, bool bConfigForOnlyAdminUser, string progId, eSupportedCADTypes requestedCad, bool _bIsAdmin, bool _bIsAdminInstall, bool _bIsNetworkInstall, string CADNodeName, string teamcenterDiscriminator, bool bIsUnix)
        {
            // Writes one XML fragment for a CAD plug-in into an append folder, overwriting any
            // file of the same name, and returns true only when it has been saved. The steps run
            // in order: rebuild the extension dictionary, check the library exists, choose the
            // folder from the install flags, pick the file name, build the KEYS/KEY/VALUES tree,
            // and save. Unlike the overload below, this one gives SolidEdgeSpatial its own file
            // name, adds Extensions for every type, and matches one fewer progId fragment for
            // out-of-process settings.
            try
            {
                // The dictionary has to be filled before the tree is built, because the Extensions
                // lookup reads it. The library existence check is skipped for the TeamCenter and
                // SpaceClaim enum values, so for those a missing dllFilePath is accepted.
                this.populateCadExenstionDictionary();
                //DLL est bien chargee et existe bien
                if (File.Exists(dllFilePath) != true && requestedCad != eSupportedCADTypes.TeamCenter && requestedCad != eSupportedCADTypes.SpaceClaim)
                {
                    MessageLogger.WriteMessageLineToLog("Invalid " + requestedCad.ToString() + " Dll File Path in createMelvirenRegistryXML2 " + dllFilePath);
                    return false;
                }

                // The folder is chosen from four flags. An administrator on a non-network install
                // writes to the shared registry folder under the install root, provided the
                // install is not an admin install or the admin install is not limited to the admin
                // user. Every other combination, such as a non-administrator, any network install,
                // or an admin install with bConfigForOnlyAdminUser set, uses the user registry
                // folder after making sure its append subfolder exists.
                string regFilePath = "";
                if (bIsUnix != true)
                {
                    //Calculate the paths to Registry and append files.
                    if ((_bIsAdmin == true) && (_bIsAdminInstall == false) && (_bIsNetworkInstall == false))
                    {
                        // The shared folder is the install root's commonfiles\registry folder plus
                        // the system directory name that ReleaseValues reports. Its append
                        // subfolder is not created here, so if it is missing the later save throws
                        // and the method returns false.
                        regFilePath = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
                    }
                    else
                    {
                        //Not an administrator install, or is an administrator install for an administrator account
                        if ((_bIsAdmin == true) && (_bIsAdminInstall) && (!bConfigForOnlyAdminUser) && (_bIsNetworkInstall == false))
                        {
                            regFilePath = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
                        }
                        else
                        {
                            // The append folder must exist because the file is saved into it
                            // below. If it cannot be created, the method returns false without
                            // logging anything.
                            if (checkCreateMelvirenUserRegAppendFolder() != true)
                            {
                                return false;
                            }
                            regFilePath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
                        }
                    }
                }
                else  //Linux
                {
                    //Calculate the paths to Registry and append files.
                    if ((_bIsAdmin == true) && (_bIsAdminInstall == false) && (_bIsNetworkInstall == false))
                    {
                        // The Unix shared folder is fixed to the linx64 subfolder instead of
                        // asking ReleaseValues for the system directory.
                        regFilePath = ReleaseValues.GetAWPRoot() + @"/commonfiles/registry/linx64";
                    }
                    else
                    {
                        //Not an administrator install, or is an administrator install for an administrator account
                        if ((_bIsAdmin == true) && (_bIsAdminInstall) && (!bConfigForOnlyAdminUser) && (_bIsNetworkInstall == false))
                        {
                            regFilePath = ReleaseValues.GetAWPRoot() + @"/commonfiles/registry/linx64";
                        }
                        else
                        {
                            // As on Windows, failing to create the user append folder ends the
                            // method with false before any XML is built.
                            if (checkCreateMelvirenUserRegAppendFolderUnix() != true)
                            {
                                return false;
                            }
                            regFilePath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
                        }
                    }
                }

                //Update existing registry XML file with CAD data.
                //Create the registry file from the below information.
                string melmedexXMLAppendFilePath="";

                if (bIsUnix != true)
                {
                    // On Windows the file name normally comes from the enum member name, so a
                    // value named X gives <folder>\append\X.Software.XML. These two types get
                    // fixed names instead. The SolidEdgeSpatial value writes the same file as the
                    // SolidEdge value, so configuring one replaces the file written for the other.
                    if (requestedCad == eSupportedCADTypes.SpaceClaim)
                    {
                        melmedexXMLAppendFilePath = regFilePath + @"\append\" + "SpaceClaimImport.XML";
                    }
                    else if (requestedCad == eSupportedCADTypes.SolidEdgeSpatial)
                    {
                        melmedexXMLAppendFilePath = regFilePath + @"\append\" + "SolidEdge.Software.XML";
                    }
                    else
                    {
                        melmedexXMLAppendFilePath = regFilePath + @"\append\" + requestedCad.ToString() + ".Software.XML";
                    }
                }
                else   /// Unix
                {
                    // The Unix name has no special cases, so every type, SpaceClaim included, uses
                    // its enum member name.
                    melmedexXMLAppendFilePath = regFilePath + @"/append/" + requestedCad.ToString() + ".Software.XML";
                }
            
                ///write this XML into the file!!

                
                XmlDocument doc;
                XmlDeclaration rootNode;
                XmlElement keysNode_1;
                XmlElement keyNode_2;
                XmlElement keysNode_3;
                XmlElement keyNode_4;
                XmlElement keysNode_5;
                XmlElement keyNode_6;
                XmlElement keysNode_7;
                XmlElement keyNode_8;
                XmlElement keysNode_9;
                XmlElement keyNode_9;
                XmlElement cadKeysNode;
                XmlElement cadKeyNode;
                XmlElement valuesNode_10;

                string extensionsStringForReg;

                XmlElement valueNode_11;
                XmlElement valueNode_12;
                XmlElement valueNode_13;
                XmlElement valueNode_14;
                XmlElement valueNode_15;
                XmlElement valueNode_16;
                XmlElement valueNode_17;
                XmlElement valueNode_18;
                XmlElement valueNode_19;
                XmlElement valueNode_20;

                try
                {
                    // The tree is built in memory and written only by the single Save call at the
                    // end, so an exception before Save leaves any existing file untouched.
                    doc = new XmlDocument();

                    // The declaration asks for version 1.0, UTF-8 encoding and standalone set to
                    // no, and Save writes it at the top of the file.
                    rootNode = doc.CreateXmlDeclaration("1.0", "UTF-8", "no");

                    // The KEYS/KEY nesting mirrors a registry path: SOFTWARE / MELMEDEX, Inc. /
                    // <release> / CADIntegration / PlugIns / <CADNodeName>. Each KEY holds a KEYS
                    // child for the next level.
                    keysNode_1 = doc.CreateElement("KEYS");
                    // DocumentElement is still null here, so InsertBefore places the declaration
                    // at the end of the empty child list, which makes it the first node. The root
                    // KEYS element is appended after it, giving a declaration followed by the
                    // single root element that XmlDocument allows.
                    doc.InsertBefore(rootNode, doc.DocumentElement);
                    doc.AppendChild(keysNode_1);

                    keyNode_2 = doc.CreateElement("KEY");

                    keyNode_2.SetAttribute("ObjectName", "SOFTWARE");
                    keyNode_2.SetAttribute("RegObjectType", "0");

                    keysNode_1.AppendChild(keyNode_2);

                    keysNode_3 = doc.CreateElement("KEYS");
                    keyNode_2.AppendChild(keysNode_3);

                    keyNode_4 = doc.CreateElement("KEY");

                    keyNode_4.SetAttribute("ObjectName", "MELMEDEX, Inc.");
                    keyNode_4.SetAttribute("RegObjectType", "0");

                    keysNode_3.AppendChild(keyNode_4);

                    keysNode_5 = doc.CreateElement("KEYS");
                    keyNode_4.AppendChild(keysNode_5);

                    keyNode_6 = doc.CreateElement("KEY");

                    keyNode_6.SetAttribute("ObjectName", ReleaseValues.GetReleaseNumberV());
                    keyNode_6.SetAttribute("RegObjectType", "0");

                    keysNode_5.AppendChild(keyNode_6);

                    keysNode_7 = doc.CreateElement("KEYS");
                    keyNode_6.AppendChild(keysNode_7);

                    keyNode_8 = doc.CreateElement("KEY");

                    keyNode_8.SetAttribute("ObjectName", "CADIntegration");
                    keyNode_8.SetAttribute("RegObjectType", "0");

                    keysNode_7.AppendChild(keyNode_8);

                    keysNode_9 = doc.CreateElement("KEYS");
                    keyNode_8.AppendChild(keysNode_9);

                    keyNode_9 = doc.CreateElement("KEY");

                    keyNode_9.SetAttribute("ObjectName", "PlugIns");
                    keyNode_9.SetAttribute("RegObjectType", "0");

                    keysNode_9.AppendChild(keyNode_9);

                    cadKeysNode = doc.CreateElement("KEYS");
                    keyNode_9.AppendChild(cadKeysNode);

                    cadKeyNode = doc.CreateElement("KEY");

                    // CADNodeName becomes the name of the innermost key, and every VALUE entry
                    // written below hangs under it. The release key name above comes from
                    // ReleaseValues.GetReleaseNumberV, not from the plain release number used in
                    // the ProgId values.
                    cadKeyNode.SetAttribute("ObjectName", CADNodeName);
                    cadKeyNode.SetAttribute("RegObjectType", "0");

                    cadKeysNode.AppendChild(cadKeyNode);

                    // VALUES is the container for every VALUE entry of this CAD key, whichever
                    // branch below fills it.
                    valuesNode_10 = doc.CreateElement("VALUES");
                    cadKeyNode.AppendChild(valuesNode_10);

                    // The populate step gave every enum member a key, so this lookup succeeds for
                    // every type. The Extensions value is therefore always the first child of
                    // VALUES, and it is empty for a member with no patterns, the TeamCenter value
                    // included.
                    if (CadExentionsDictionary.TryGetValue(requestedCad, out extensionsStringForReg))
                    {
                        valueNode_11 = doc.CreateElement("VALUE");

                        valueNode_11.SetAttribute("ObjectName", "Extensions");
                        valueNode_11.SetAttribute("Value", extensionsStringForReg);
                        valueNode_11.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_11);
                    }

                    // The ProgId value is created here but appended later, so it comes after
                    // RunOutOfProc and UseCADController; on the TeamCenter branch it is not
                    // appended at all. Its value is progId, a dot and the release number, so
                    // progId "A.B" with release R gives "A.B.R".
                    valueNode_12 = doc.CreateElement("VALUE");

                    valueNode_12.SetAttribute("ObjectName", "ProgId");
                    valueNode_12.SetAttribute("Value", progId + "." + ReleaseValues.GetReleaseNumber());
                    valueNode_12.SetAttribute("ValueType", "2");


                    // Types other than TeamCenter get process settings chosen by substring matches
                    // on progId, so two progIds for the same CAD type can receive different
                    // settings.
                    if (requestedCad != eSupportedCADTypes.TeamCenter)
                    {
                        //Change to allow JT and Acis to be out of GPC (Global Process Controller - CADController) process
                        if (progId.Contains("DSSpatialImport") || progId.Contains("WBCatia5Import") || progId.Contains("DSCADTranslatorImport") || progId.Contains("JTOpen") || progId.Contains("ACIS"))
                        {
                            // A progId containing any of the listed fragments gets RunOutOfProc 1
                            // with UseCADController 0; every other progId gets the opposite pair
                            // below. Contains is case-sensitive, so a fragment written in a
                            // different case takes the other branch.
                            valueNode_13 = doc.CreateElement("VALUE");

                            valueNode_13.SetAttribute("ObjectName", "RunOutOfProc");
                            valueNode_13.SetAttribute("Value", "1");
                            valueNode_13.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_13);

                            valueNode_14 = doc.CreateElement("VALUE");

                            valueNode_14.SetAttribute("ObjectName", "UseCADController");
                            valueNode_14.SetAttribute("Value", "0");    //CATIA_WB, Current and Legacy, pair with Import which has RunOutOfProc=1
                            valueNode_14.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_14);
                        }
                        else
                        {
                            valueNode_13 = doc.CreateElement("VALUE");

                            valueNode_13.SetAttribute("ObjectName", "RunOutOfProc");
                            valueNode_13.SetAttribute("Value", "0");
                            valueNode_13.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_13);

                            valueNode_14 = doc.CreateElement("VALUE");

                            valueNode_14.SetAttribute("ObjectName", "UseCADController");
                            valueNode_14.SetAttribute("Value", "1");
                            valueNode_14.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_14);
                        }
                        // Appending ProgId after the two process values fixes the order of the
                        // VALUE children as Extensions, RunOutOfProc, UseCADController, ProgId,
                        // then an optional ProxyProgId.
                        valuesNode_10.AppendChild(valueNode_12);

                        ////This is to differentiate between Inventor AC and Inventor Legacy
                        if (requestedCad == eSupportedCADTypes.Inventor && !progId.Contains("DSSpatialImport"))
                        {
                            // An Inventor request whose progId contains DSSpatialImport falls
                            // through to the else-if below, which only matches SpaceClaim, so it
                            // ends up with no ProxyProgId.
                            valueNode_15 = doc.CreateElement("VALUE");

                            valueNode_15.SetAttribute("ObjectName", "ProxyProgId");
                            valueNode_15.SetAttribute("Value", "DSPlugInAI4.RxDSAddInAI" + "." + ReleaseValues.GetReleaseNumber());
                            valueNode_15.SetAttribute("ValueType", "2");

                            valuesNode_10.AppendChild(valueNode_15);
                        }
                        //This is to differentiate between SpaceClaim CST and SC Workbench
                        else if (requestedCad == eSupportedCADTypes.SpaceClaim)
                        {
                            // SpaceClaim requests always get a ProxyProgId here, whatever their
                            // progId. It is built from a fixed prefix, a dot and the release
                            // number.
                            valueNode_16 = doc.CreateElement("VALUE");

                            valueNode_16.SetAttribute("ObjectName", "ProxyProgId");
                            valueNode_16.SetAttribute("Value", "SpaceClaim.MelmedexCadController" + "." + ReleaseValues.GetReleaseNumber());

                            valueNode_16.SetAttribute("ValueType", "2");

                            valuesNode_10.AppendChild(valueNode_16);
                        }
                    }
                    else
                    {
                        //for TC, it is based on dataset revision
                        valueNode_17 = doc.CreateElement("VALUE");

                        // The TeamCenter branch writes a fixed set of values instead of the
                        // process settings and ProgId, so the progId argument does not reach the
                        // file for this type. The relative paths here use backslashes on every
                        // platform.
                        valueNode_17.SetAttribute("ObjectName", "ConfigurationXMLPath");
                        valueNode_17.SetAttribute("Value", "install\\configuration.xml");
                        valueNode_17.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_17);

                        valueNode_18 = doc.CreateElement("VALUE");

                        valueNode_18.SetAttribute("ObjectName", "ImportExecutablePath");
                        valueNode_18.SetAttribute("Value", "bin\\import_file.exe");
                        valueNode_18.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_18);

                        valueNode_19 = doc.CreateElement("VALUE");

                        valueNode_19.SetAttribute("ObjectName", "ProfileVarsPath");
                        valueNode_19.SetAttribute("Value", "tc_profilevars.bat");
                        valueNode_19.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_19);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "LSERootPath");
                        valueNode_20.SetAttribute("Value", "portal");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        // valueNode_20 is reused for each remaining entry. Each CreateElement
                        // makes a new node, so reassigning the variable does not disturb the
                        // entries already appended.
                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Group");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Volume");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Revision");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Sequence");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Description");
                        // The description uses ReleaseValues.GetReleaseNumberFormatted rather than
                        // the plain release number used for ProgId values.
                        valueNode_20.SetAttribute("Value", "MELMEDEX " + ReleaseValues.GetReleaseNumberFormatted() + " Project Archive");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "DatasetRevision");
                        valueNode_20.SetAttribute("Value", "1");
                        valueNode_20.SetAttribute("ValueType", "4");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "SelectedConfiguration");
                        valueNode_20.SetAttribute("Value", "0");
                        valueNode_20.SetAttribute("ValueType", "4");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "SelectedDatabase");
                        valueNode_20.SetAttribute("Value", "001");
                        valueNode_20.SetAttribute("ValueType", "4");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "TeamcenterLocale");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "TeamcenterDiscriminator");
                        // teamcenterDiscriminator is written unchanged. Apart from CADNodeName, it
                        // is the only caller-supplied text on this branch.
                        valueNode_20.SetAttribute("Value", teamcenterDiscriminator);
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);
                    }
                    // Save overwrites an existing file of the same name and throws if the folder
                    // is missing or cannot be written; the catch below turns either throw into
                    // false.
                    doc.Save(melmedexXMLAppendFilePath);
                }
                catch (Exception exp)
                {
                    // The inner catch covers building and saving the tree, and the outer one
                    // covers the earlier steps, such as filling the dictionary and creating the
                    // folder. Both log the exception text and return false, so callers see a
                    // single failure signal.
                    MessageLogger.WriteMessageLineToLog("Exception creating MELMEDEX Registry entries:  " + exp.ToString());
                    return false;
                }
            }
            catch (Exception exp)
            {
                MessageLogger.WriteMessageLineToLog("Exception creating MELMEDEX Registry entries:  " + exp.ToString());
                return false;
            }

            return true;
        }

        //regular progIds
        public bool createMelvirenRegistryXML2(string dllFilePath, bool bConfigForOnlyAdminUser, string progId, eSupportedCADTypes requetedCadType, bool _bIsAdmin, bool _bIsAdminInstall, bool _bIsNetworkInstall, string CADNodeName, string teamcenterDiscriminator, bool bIsUnix)
        {
            // Follows the same flow as the overload above, with three differences:
            // SolidEdgeSpatial gets no special file name, DSPlugInUG is added to the progId
            // fragments that run out of process, and the Extensions value is left out on the
            // TeamCenter branch. The shared-versus-user folder rules and the TeamCenter values are
            // identical.
            try
            {
                // The dictionary is filled first for the same reason as in the other overload, and
                // the existence check on dllFilePath again skips the TeamCenter and SpaceClaim
                // values.
                this.populateCadExenstionDictionary();
                //DLL est bien chargee et existe bien
                if (File.Exists(dllFilePath) != true && requetedCadType != eSupportedCADTypes.TeamCenter && requetedCadType != eSupportedCADTypes.SpaceClaim)
                {
                    MessageLogger.WriteMessageLineToLog("Invalid " + requetedCadType.ToString() + " Dll File Path in createMelvirenRegistryXML2 " + dllFilePath);
                    return false;
                }

                // Folder choice follows the same four-flag rule as the other overload, with the
                // same user-folder fallback and the same false result when the append folder
                // cannot be created.
                string regFilePath = "";
                if (bIsUnix != true)
                {
                    //Calculate the paths to Registry and append files.
                    if ((_bIsAdmin == true) && (_bIsAdminInstall == false) && (_bIsNetworkInstall == false))
                    {
                        regFilePath = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
                    }
                    else
                    {
                        //Not an administrator install, or is an administrator install for an administrator account
                        if ((_bIsAdmin == true) && (_bIsAdminInstall) && (!bConfigForOnlyAdminUser) && (_bIsNetworkInstall == false))
                        {
                            regFilePath = ReleaseValues.GetAWPRoot() + @"\commonfiles\registry\" + ReleaseValues.GetSystemDir();
                        }
                        else
                        {
                            if (checkCreateMelvirenUserRegAppendFolder() != true)
                            {
                                return false;
                            }
                            regFilePath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
                        }
                    }
                }
                else  //Linux
                {
                    //Calculate the paths to Registry and append files.
                    if ((_bIsAdmin == true) && (_bIsAdminInstall == false) && (_bIsNetworkInstall == false))
                    {
                        regFilePath = ReleaseValues.GetAWPRoot() + @"/commonfiles/registry/linx64";
                    }
                    else
                    {
                        //Not an administrator install, or is an administrator install for an administrator account
                        if ((_bIsAdmin == true) && (_bIsAdminInstall) && (!bConfigForOnlyAdminUser) && (_bIsNetworkInstall == false))
                        {
                            regFilePath = ReleaseValues.GetAWPRoot() + @"/commonfiles/registry/linx64";
                        }
                        else
                        {
                            if (checkCreateMelvirenUserRegAppendFolderUnix() != true)
                            {
                                return false;
                            }
                            regFilePath = Melmedex.Utilities.Registry.Registry.UserFileFolder;
                        }
                    }
                }

                //Update existing registry XML file with CAD data.
                //Create the registry file from the below information.
                string melmedexXMLAppendFilePath = "";

                if (bIsUnix != true)
                {
                    if (requetedCadType == eSupportedCADTypes.SpaceClaim)
                    {
                        // Only SpaceClaim is renamed here, so a SolidEdgeSpatial request writes
                        // SolidEdgeSpatial.Software.XML instead of sharing the file used for the
                        // SolidEdge value.
                        melmedexXMLAppendFilePath = regFilePath + @"\append\" + "SpaceClaimImport.XML";
                    }
                    else
                    {
                        melmedexXMLAppendFilePath = regFilePath + @"\append\" + requetedCadType.ToString() + ".Software.XML";
                    }
                }
                else   /// Unix
                {
                    // As in the other overload, Unix names have no special cases.
                    melmedexXMLAppendFilePath = regFilePath + @"/append/" + requetedCadType.ToString() + ".Software.XML";
                }
                ///write this XML into the file!!
                
                XmlDocument doc;
                XmlDeclaration rootNode;
                XmlElement keysNode_1;
                XmlElement keyNode_2;
                XmlElement keysNode_3;
                XmlElement keyNode_4;
                XmlElement keysNode_5;
                XmlElement keyNode_6;
                XmlElement keysNode_7;
                XmlElement keyNode_8;
                XmlElement keysNode_9;
                XmlElement keyNode_9;
                XmlElement cadKeysNode;
                XmlElement cadKeyNode;
                XmlElement valuesNode_10;

                string extensionsStringForReg;

                XmlElement valueNode_11;
                XmlElement valueNode_12;
                XmlElement valueNode_13;
                XmlElement valueNode_14;
                XmlElement valueNode_15;
                XmlElement valueNode_16;
                XmlElement valueNode_17;
                XmlElement valueNode_18;
                XmlElement valueNode_19;
                XmlElement valueNode_20;

                try
                {
                    doc = new XmlDocument();

                    rootNode = doc.CreateXmlDeclaration("1.0", "UTF-8", "no");

                    keysNode_1 = doc.CreateElement("KEYS");
                    doc.InsertBefore(rootNode, doc.DocumentElement);
                    doc.AppendChild(keysNode_1);

                    keyNode_2 = doc.CreateElement("KEY");

                    keyNode_2.SetAttribute("ObjectName", "SOFTWARE");
                    keyNode_2.SetAttribute("RegObjectType", "0");

                    keysNode_1.AppendChild(keyNode_2);

                    keysNode_3 = doc.CreateElement("KEYS");
                    keyNode_2.AppendChild(keysNode_3);

                    keyNode_4 = doc.CreateElement("KEY");

                    keyNode_4.SetAttribute("ObjectName", "MELMEDEX, Inc.");
                    keyNode_4.SetAttribute("RegObjectType", "0");

                    keysNode_3.AppendChild(keyNode_4);

                    keysNode_5 = doc.CreateElement("KEYS");
                    keyNode_4.AppendChild(keysNode_5);

                    keyNode_6 = doc.CreateElement("KEY");

                    keyNode_6.SetAttribute("ObjectName", ReleaseValues.GetReleaseNumberV());
                    keyNode_6.SetAttribute("RegObjectType", "0");

                    keysNode_5.AppendChild(keyNode_6);

                    keysNode_7 = doc.CreateElement("KEYS");
                    keyNode_6.AppendChild(keysNode_7);

                    keyNode_8 = doc.CreateElement("KEY");

                    keyNode_8.SetAttribute("ObjectName", "CADIntegration");
                    keyNode_8.SetAttribute("RegObjectType", "0");

                    keysNode_7.AppendChild(keyNode_8);

                    keysNode_9 = doc.CreateElement("KEYS");
                    keyNode_8.AppendChild(keysNode_9);

                    keyNode_9 = doc.CreateElement("KEY");

                    keyNode_9.SetAttribute("ObjectName", "PlugIns");
                    keyNode_9.SetAttribute("RegObjectType", "0");

                    keysNode_9.AppendChild(keyNode_9);

                    cadKeysNode = doc.CreateElement("KEYS");
                    keyNode_9.AppendChild(cadKeysNode);

                    cadKeyNode = doc.CreateElement("KEY");

                    cadKeyNode.SetAttribute("ObjectName", CADNodeName);
                    cadKeyNode.SetAttribute("RegObjectType", "0");

                    cadKeysNode.AppendChild(cadKeyNode);

                    valuesNode_10 = doc.CreateElement("VALUES");
                    cadKeyNode.AppendChild(valuesNode_10);

                    // Extensions is created before the branch but appended only on the
                    // non-TeamCenter side, so a TeamCenter fragment from this overload has no
                    // Extensions value.
                    valueNode_11 = doc.CreateElement("VALUE");

                    valueNode_11.SetAttribute("ObjectName", "Extensions");
                    // The lookup succeeds for every enum member because of the populate step, so
                    // the Value attribute is always set, possibly to an empty string.
                    if (CadExentionsDictionary.TryGetValue(requetedCadType, out extensionsStringForReg))
                    {
                        valueNode_11.SetAttribute("Value", extensionsStringForReg);
                    }
                    valueNode_11.SetAttribute("ValueType", "2");

                    valueNode_12 = doc.CreateElement("VALUE");

                    valueNode_12.SetAttribute("ObjectName", "ProgId");
                    valueNode_12.SetAttribute("Value", progId + "." + ReleaseValues.GetReleaseNumber());
                    valueNode_12.SetAttribute("ValueType", "2");

                    if (requetedCadType != eSupportedCADTypes.TeamCenter)
                    {
                        // Appending here keeps Extensions as the first child of VALUES, ahead of
                        // the process settings.
                        valuesNode_10.AppendChild(valueNode_11);

                        // DSPlugInUG is matched here in addition to the fragments used by the
                        // other overload. A progId containing it gets RunOutOfProc 1 and
                        // UseCADController 0 only from this overload.
                        if (progId.Contains("DSSpatialImport") || progId.Contains("WBCatia5Import") || progId.Contains("DSCADTranslatorImport") || progId.Contains("JTOpen") || progId.Contains("ACIS") || progId.Contains("DSPlugInUG"))
                        {
                            valueNode_13 = doc.CreateElement("VALUE");

                            valueNode_13.SetAttribute("ObjectName", "RunOutOfProc");
                            valueNode_13.SetAttribute("Value", "1");
                            valueNode_13.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_13);

                            valueNode_14 = doc.CreateElement("VALUE");

                            valueNode_14.SetAttribute("ObjectName", "UseCADController");
                            valueNode_14.SetAttribute("Value", "0");    //CATIA_WB, Current and Legacy, pair with Import which has RunOutOfProc=1
                            valueNode_14.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_14);
                        }
                        else
                        {
                            valueNode_13 = doc.CreateElement("VALUE");

                            valueNode_13.SetAttribute("ObjectName", "RunOutOfProc");
                            valueNode_13.SetAttribute("Value", "0");
                            valueNode_13.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_13);

                            valueNode_14 = doc.CreateElement("VALUE");

                            valueNode_14.SetAttribute("ObjectName", "UseCADController");
                            valueNode_14.SetAttribute("Value", "1");
                            valueNode_14.SetAttribute("ValueType", "4");

                            valuesNode_10.AppendChild(valueNode_14);
                        }
                        // ProgId again follows the two process values, giving the same child order
                        // as in the other overload.
                        valuesNode_10.AppendChild(valueNode_12);

                        ////This is to differentiate between Inventor AC and Inventor Legacy
                        if (requetedCadType == eSupportedCADTypes.Inventor && !progId.Contains("DSSpatialImport"))
                        {
                            valueNode_15 = doc.CreateElement("VALUE");

                            valueNode_15.SetAttribute("ObjectName", "ProxyProgId");
                            valueNode_15.SetAttribute("Value", "DSPlugInAI4.RxDSAddInAI" + "." + ReleaseValues.GetReleaseNumber());
                            valueNode_15.SetAttribute("ValueType", "2");

                            valuesNode_10.AppendChild(valueNode_15);
                        }
                        //This is to differentiate between SpaceClaim CST and SC Workbench
                        else if (requetedCadType == eSupportedCADTypes.SpaceClaim)
                        {
                            valueNode_16 = doc.CreateElement("VALUE");

                            valueNode_16.SetAttribute("ObjectName", "ProxyProgId");
                            valueNode_16.SetAttribute("Value", "SpaceClaim.MelmedexCadController" + "." + ReleaseValues.GetReleaseNumber());

                            valueNode_16.SetAttribute("ValueType", "2");

                            valuesNode_10.AppendChild(valueNode_16);
                        }
                    }
                    else
                    {
                        //for TC, it is based on dataset revision
                        valueNode_17 = doc.CreateElement("VALUE");

                        // This TeamCenter block writes the same value names and values, in the
                        // same order, as the other overload's.
                        valueNode_17.SetAttribute("ObjectName", "ConfigurationXMLPath");
                        valueNode_17.SetAttribute("Value", "install\\configuration.xml");
                        valueNode_17.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_17);

                        valueNode_18 = doc.CreateElement("VALUE");

                        valueNode_18.SetAttribute("ObjectName", "ImportExecutablePath");
                        valueNode_18.SetAttribute("Value", "bin\\import_file.exe");
                        valueNode_18.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_18);

                        valueNode_19 = doc.CreateElement("VALUE");

                        valueNode_19.SetAttribute("ObjectName", "ProfileVarsPath");
                        valueNode_19.SetAttribute("Value", "tc_profilevars.bat");
                        valueNode_19.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_19);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "LSERootPath");
                        valueNode_20.SetAttribute("Value", "portal");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Group");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Volume");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Revision");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Sequence");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "Description");
                        valueNode_20.SetAttribute("Value", "MELMEDEX " + ReleaseValues.GetReleaseNumberFormatted() + " Project Archive");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "DatasetRevision");
                        valueNode_20.SetAttribute("Value", "1");
                        valueNode_20.SetAttribute("ValueType", "4");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "SelectedConfiguration");
                        valueNode_20.SetAttribute("Value", "0");
                        valueNode_20.SetAttribute("ValueType", "4");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "SelectedDatabase");
                        valueNode_20.SetAttribute("Value", "001");
                        valueNode_20.SetAttribute("ValueType", "4");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "TeamcenterLocale");
                        valueNode_20.SetAttribute("Value", "");
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);

                        valueNode_20 = doc.CreateElement("VALUE");

                        valueNode_20.SetAttribute("ObjectName", "TeamcenterDiscriminator");
                        valueNode_20.SetAttribute("Value", teamcenterDiscriminator);
                        valueNode_20.SetAttribute("ValueType", "2");

                        valuesNode_10.AppendChild(valueNode_20);
                    }
                    doc.Save(melmedexXMLAppendFilePath);
                }
                catch (Exception exp)
                {
                    MessageLogger.WriteMessageLineToLog("Exception creating MELMEDEX Registry entries:  {0}" + exp.ToString());
                    return false;
                }
            }
            catch (Exception exp)
            {
                MessageLogger.WriteMessageLineToLog("Exception creating MELMEDEX Registry entries:  " + exp.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns the full path of the component XML file for InterfaceName, or null when the user
        /// append folder cannot be created. The same flags as in the registry writers pick the
        /// folder, but the shared case is split. A plain administrator install writes into the
        /// system registry folder itself. An admin install not limited to the admin user writes
        /// into that folder's append subfolder. Path.DirectorySeparatorChar makes the separators
        /// match the running platform.
        /// </summary>
        string getComponentFilePath(string InterfaceName, bool bIsAdmin, bool bIsAdminInstall, bool bIsNetworkInstall, bool bConfigForOnlyAdminUser)
        {
            //determine electronics install or Admin install
            if ((bIsAdmin == true) && (bIsAdminInstall == false) && (bIsNetworkInstall == false))
            {
                //Modify Electronics
                //<install path>\commonfiles\registry\winx64\InterfaceName.Component.XML
                return ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + @"commonfiles" + Path.DirectorySeparatorChar + @"registry" + Path.DirectorySeparatorChar + ReleaseValues.GetSystemDir() + Path.DirectorySeparatorChar + InterfaceName + ".Component.XML";
            }
            else if (bIsAdmin == true)
            {
                // An administrator who fails this test, for example with a network install or with
                // bConfigForOnlyAdminUser set, leaves the if and takes the user-folder path below,
                // the same as a non-administrator.
                if ((bIsAdminInstall) && (!bConfigForOnlyAdminUser) && (bIsNetworkInstall == false))
                {
                    //Modify Admin
                    //<install path>\commonfiles\registry\winx64\append\InterfaceName.Component.XML
                    return ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + @"commonfiles" + Path.DirectorySeparatorChar + @"registry" + Path.DirectorySeparatorChar + ReleaseValues.GetSystemDir() + Path.DirectorySeparatorChar + "append" + Path.DirectorySeparatorChar + InterfaceName + ".Component.XML";
                }
            }

            //If passed through the above two cases, it is a User, and not Admin install
            if (checkCreateMelvirenUserRegAppendFolder() != true)
            {
                // Null is the only failure value, and createComponentRegistry checks for it before
                // building any XML.
                return null;
            }
            //<user registry folder>\append\InterfaceName.Component.XML
            return Melmedex.Utilities.Registry.Registry.UserFileFolder + Path.DirectorySeparatorChar + "append" + Path.DirectorySeparatorChar + InterfaceName + ".Component.XML";
        }

        //overload createComponentRegistry with log path
        public bool createComponentRegistry(string ProgId, string InterfaceName, string RelativeDllLocation, string ComponentGuid, string logWriterPath, bool bIsAdmin, bool bIsAdminInstall, bool bConfigForOnlyAdminUser, bool bIsNetworkInstall)
        {
            // Writes a COMPONENT_REGISTRY fragment for one component GUID into the file that
            // getComponentFilePath picks. The fragment holds the component's relative library
            // location and its release-qualified progid. The method returns false if no path can
            // be made or the tree cannot be built or saved, and true after saving.
            string path = getComponentFilePath(InterfaceName, bIsAdmin, bIsAdminInstall, bIsNetworkInstall, bConfigForOnlyAdminUser);

            // Covers the null returned when the user append folder cannot be created; nothing is
            // logged in that case.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            XmlDocument doc;
            XmlDeclaration rootNode;
            XmlElement keysNode_1;
            XmlElement keyNode_2;
            XmlElement keysNode_3;
            XmlElement keyNode_4;

            XmlElement valuesNode_5;
            XmlElement valueNode_6;
            XmlElement valueNode_7;

            try
            {
                doc = new XmlDocument();
                rootNode = doc.CreateXmlDeclaration("1.0", "UTF-8", "no");

                keysNode_1 = doc.CreateElement("KEYS");
                // As in the plug-in writers, the declaration is inserted while the document is
                // still empty, so it ends up ahead of the root KEYS element.
                doc.InsertBefore(rootNode, doc.DocumentElement);
                doc.AppendChild(keysNode_1);

                keyNode_2 = doc.CreateElement("KEY");

                // The tree is two keys deep, COMPONENT_REGISTRY and then the GUID, with both
                // values under the GUID key. The GUID text is used as given, so any braces and its
                // letter case reach the file unchanged.
                keyNode_2.SetAttribute("ObjectName", "COMPONENT_REGISTRY");
                keyNode_2.SetAttribute("RegObjectType", "0");

                keysNode_1.AppendChild(keyNode_2);

                keysNode_3 = doc.CreateElement("KEYS");
                keyNode_2.AppendChild(keysNode_3);

                keyNode_4 = doc.CreateElement("KEY");

                keyNode_4.SetAttribute("ObjectName", ComponentGuid);
                keyNode_4.SetAttribute("RegObjectType", "0");

                keysNode_3.AppendChild(keyNode_4);

                valuesNode_5 = doc.CreateElement("VALUES");
                keyNode_4.AppendChild(valuesNode_5);

                valueNode_6 = doc.CreateElement("VALUE");

                valueNode_6.SetAttribute("ObjectName", "DllLocation");
                // RelativeDllLocation is stored as given; nothing here resolves it or checks it
                // against the file system.
                valueNode_6.SetAttribute("Value", RelativeDllLocation);
                valueNode_6.SetAttribute("ValueType", "2");

                valuesNode_5.AppendChild(valueNode_6);

                valueNode_7 = doc.CreateElement("VALUE");

                valueNode_7.SetAttribute("ObjectName", "progid");
                // The value name here is a lower-case progid, unlike the ProgId value in the
                // plug-in fragments; the value text has the same form of ProgId, a dot and the
                // release number.
                valueNode_7.SetAttribute("Value", ProgId + "." + ReleaseValues.GetReleaseNumber());
                valueNode_7.SetAttribute("ValueType", "2");

                valuesNode_5.AppendChild(valueNode_7);
                // Save throws if the shared registry folder or its append subfolder does not
                // exist, since only the user append folder is created on demand. The catch then
                // logs the inputs so the failing component can be identified.
                doc.Save(path);
            }
            catch (Exception exp)
            {
                MessageLogger.WriteMessageLineToLog("Failure createComponentRegistry.  {0}" + exp.ToString());
                MessageLogger.WriteMessageLineToLog("ProgID: " + ProgId + " InterfaceName: " + InterfaceName + " RelativeDllLocation: " + RelativeDllLocation + " ComponentGuid: " + ComponentGuid);
                return false;
            }
            // An empty line is logged after each success, leaving a blank separator line in the
            // log.
            MessageLogger.WriteMessageLineToLog("");
            return true;
        }

        //overload createComponentRegistry without log path
        public bool createComponentRegistry(string ProgId, string InterfaceName, string RelativeDllLocation, string ComponentGuid, bool bIsAdmin, bool bIsAdminInstall, bool bConfigForOnlyAdminUser, bool bIsNetworkInstall)
        {
            // Builds and saves exactly the same file as the overload above; the two differ only in
            // their parameter lists and the text of the failure message.
            string path = getComponentFilePath(InterfaceName, bIsAdmin, bIsAdminInstall, bIsNetworkInstall, bConfigForOnlyAdminUser);

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            XmlDocument doc;
            XmlDeclaration rootNode;
            XmlElement keysNode_1;
            XmlElement keyNode_2;
            XmlElement keysNode_3;
            XmlElement keyNode_4;

            XmlElement valuesNode_5;
            XmlElement valueNode_6;
            XmlElement valueNode_7;

            try
            {
                doc = new XmlDocument();
                rootNode = doc.CreateXmlDeclaration("1.0", "UTF-8", "no");

                keysNode_1 = doc.CreateElement("KEYS");
                doc.InsertBefore(rootNode, doc.DocumentElement);
                doc.AppendChild(keysNode_1);

                keyNode_2 = doc.CreateElement("KEY");

                keyNode_2.SetAttribute("ObjectName", "COMPONENT_REGISTRY");
                keyNode_2.SetAttribute("RegObjectType", "0");

                keysNode_1.AppendChild(keyNode_2);

                keysNode_3 = doc.CreateElement("KEYS");
                keyNode_2.AppendChild(keysNode_3);

                keyNode_4 = doc.CreateElement("KEY");

                keyNode_4.SetAttribute("ObjectName", ComponentGuid);
                keyNode_4.SetAttribute("RegObjectType", "0");

                keysNode_3.AppendChild(keyNode_4);

                valuesNode_5 = doc.CreateElement("VALUES");
                keyNode_4.AppendChild(valuesNode_5);

                valueNode_6 = doc.CreateElement("VALUE");

                valueNode_6.SetAttribute("ObjectName", "DllLocation");
                valueNode_6.SetAttribute("Value", RelativeDllLocation);
                valueNode_6.SetAttribute("ValueType", "2");

                valuesNode_5.AppendChild(valueNode_6);

                valueNode_7 = doc.CreateElement("VALUE");

                valueNode_7.SetAttribute("ObjectName", "progid");
                valueNode_7.SetAttribute("Value", ProgId + "." + ReleaseValues.GetReleaseNumber());
                valueNode_7.SetAttribute("ValueType", "2");

                valuesNode_5.AppendChild(valueNode_7);
                // Save overwrites the file for this InterfaceName, so configuring the same
                // interface twice leaves only the latest GUID and progid.
                doc.Save(path);
            }
            catch (Exception exp)
            {
                MessageLogger.WriteMessageLineToLog("Failure createComponentRegistry.  " + exp.ToString());
                MessageLogger.WriteMessageLineToLog("ProgID: " + ProgId + " InterfaceName: " + InterfaceName + " RelativeDllLocation: " + RelativeDllLocation + " ComponentGuid: " + ComponentGuid);
                return false;
            }
            MessageLogger.WriteMessageLineToLog("");
            return true;
        }

        #endregion //Utility Methods

        #region Windows Register

        /// <summary>
        /// Works like the three-flag version, except that a failure with bNotConfig set reports the
        /// NOT_CONFIG text instead of a failure text. bSuccess is tested first, so a success with
        /// bNotConfig also set still reports success. For example, bSuccess false, bUnconfigure
        /// true and bNotConfig true give the product plus the NOT_CONFIG text, the same text as
        /// when configuring.
        /// </summary>
        public string createOutputMessage(string product, bool bSuccess, bool bUnconfigure, bool bNotConfig)
        {
            string message;

            if (bSuccess)
            {
                if (bUnconfigure == false)
                {
                    message = product + getLocalizedString("CONFIG_SUCCESS"); // " configuration successfull";
                }
                else
                {
                    message = product + getLocalizedString("UNCONFIG_SUCCESS"); // " un-configuration successfull";
                }
            }
            else if (bNotConfig == true)
            {
                if (bUnconfigure == false)
                {
                    message = product + getLocalizedString("NOT_CONFIG"); // " will not be configured";
                }
                else
                {
                    message = product + getLocalizedString("NOT_CONFIG"); // " will not be un-configured";
                }
            }
            else
            {
                if (bUnconfigure == false)
                {
                    message = product + getLocalizedString("CONFIG_FAIL"); // " configuration unsuccessfull";
                }
                else
                {
                    message = product + getLocalizedString("UNCONFIG_FAIL"); // " un-configuration unsuccessfull";
                }
            }

            return message;
        }

        /// <summary>
        /// Registers or unregisters a type library through oleaut32 inside this process instead of
        /// starting regsvr32. The header lines are logged first and only the outcome lines after.
        /// The result is true after a successful call and false after any exception, whose text is
        /// logged.
        /// </summary>
        public bool winRegisterFrameworkAsm(string product, string dllfile, bool bUnconfigure)
        {
            string mode = "Unconfigure";

            if (bUnconfigure == false)
            {
                mode = "Configure";
            }

            // The rule line and header are logged before any work, so a failure leaves the
            // product, file and mode just above its Result line.
            MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            MessageLogger.WriteMessageLineToLog(product);
            MessageLogger.WriteMessageLineToLog("File:  " + dllfile);
            MessageLogger.WriteMessageLineToLog("Mode:  " + mode);

            try
            {
                //Register assembly to windows using WINAPI calls.
                ITypeLib pTypeLib;

                if (bUnconfigure == false)
                {
                    // REGKIND_REGISTER makes LoadTypeLibEx load the library and write its
                    // registration in one call, so nothing more is needed on the configure path.
                    LoadTypeLibEx(dllfile, REGKIND.REGKIND_REGISTER, out pTypeLib);
                    // A null library is treated as failure and returns before any Result line is
                    // logged.
                    if (pTypeLib == null)
                    {
                        return false;
                    }
                }
                else
                {
                    // REGKIND_NONE loads the library without touching its registration, only so
                    // that its identity can be read for the unregister call.
                    LoadTypeLibEx(dllfile, REGKIND.REGKIND_NONE, out pTypeLib);

                    IntPtr ptrLibAttr;
                    // GetLibAttr hands back a pointer to memory owned by the type library. The
                    // attributes are copied into the managed struct, and the pointer must be
                    // handed back with ReleaseTLibAttr, which happens right after the unregister
                    // call.
                    pTypeLib.GetLibAttr(out ptrLibAttr);
                    // PtrToStructure copies the native block field by field into a TLIBATTR value,
                    // so releasing the native block later does not affect the values already read.
                    TLIBATTR libAttr = (TLIBATTR)Marshal.PtrToStructure(ptrLibAttr, typeof(TLIBATTR));
                    // A failure HRESULT is thrown, once the attributes are handed back, and so
                    // reported as a failure below.
                    int hResult = UnRegisterTypeLib(libAttr.guid, libAttr.wMajorVerNum, libAttr.wMinorVerNum, libAttr.lcid, libAttr.syskind);
                    pTypeLib.ReleaseTLibAttr(ptrLibAttr);
                    Marshal.ThrowExceptionForHR(hResult);
                }
            }
            catch (Exception exception)
            {
                MessageLogger.WriteMessageLineToLog("Result:  FAILURE");
                MessageLogger.WriteMessageLineToLog("Exception " + exception.ToString());
                return false;
            }

            MessageLogger.WriteMessageLineToLog("Result:  Success");
            return true;
        }

        /// <summary>
        /// Registers or unregisters a library by running the system regsvr32 in silent mode, and
        /// returns true only when it exits within the time limit with exit code 0. The header is
        /// logged first. A timeout, a start failure, a non-zero exit code or any other exception
        /// each logs a line and returns false.
        /// </summary>
        public bool winRegister(string dllfile, bool bUnconfigure, bool bNetworkInstall)
        {
            string mode = "Unconfigure";

            if (bUnconfigure == false)
            {
                mode = "Configure";
            }

            MessageLogger.WriteMessageLineToLog("----------------------------------------------------------------------");
            MessageLogger.WriteMessageLineToLog("<<Windows Register>>");
            MessageLogger.WriteMessageLineToLog("File:  " + dllfile);
            MessageLogger.WriteMessageLineToLog("Mode:  " + mode);

            // The executable path is built from the WINDIR environment variable rather than from a
            // fixed drive and folder.
            string winregsvr = Environment.GetEnvironmentVariable("WINDIR") + @"\system32\regsvr32.exe";

            try
            {
                Process wp = new Process();
                wp.StartInfo.FileName = winregsvr;
                wp.StartInfo.CreateNoWindow = true;
                wp.StartInfo.UseShellExecute = true;
                // /s suppresses regsvr32's message boxes and /u switches it to unregistering. The
                // library path is wrapped in quotes so that a path containing spaces stays one
                // argument.
                if (bUnconfigure == true)
                    wp.StartInfo.Arguments = " /s /u \"" + dllfile + "\"";
                else
                    wp.StartInfo.Arguments = "/s \"" + dllfile + "\"";

                int timeout;
                try
                {
                    wp.Start();
                    // The wait is 30000 ms, or 30 seconds, and becomes 300000 ms, or five minutes,
                    // for a network install.
                    timeout = 30000;

                    if (bNetworkInstall)
                        timeout *= 10;

                    // Wait until the registration succeeds or timeout happens
                    if (!wp.WaitForExit(timeout))
                    {
                        if (bUnconfigure == false)
                        {
                            MessageLogger.WriteMessageLineToLog("Caution:   Windows Registration Failed Timeout");
                        }
                        else
                        {
                            MessageLogger.WriteMessageLineToLog("Caution:   Windows Unregistration Failed Timeout");
                        }
                        return false;
                    }
                }
                catch (Exception exceptionregistration)
                {
                    MessageLogger.WriteMessageLineToLog("exception caught of type " + exceptionregistration.ToString());
                    MessageLogger.WriteMessageLineToLog(dllfile + "\t\t\tFailed");
                    return false;
                }

                try
                {
                    // ExitCode is read only after WaitForExit has returned true, when the process
                    // has ended and its code is available.
                    int exitCode = wp.ExitCode;

                    if (bUnconfigure == false)
                    {
                        MessageLogger.WriteMessageLineToLog("Exit Code: " + exitCode + "  -- expecting 0");
                    }
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("Exit Code: " + exitCode + "  -- expecting 0");
                    }

                    // Any non-zero code counts as failure and returns without the Result line;
                    // both modes log the code the same way before this test.
                    if (exitCode != 0)
                        return false;
                }
                catch (Exception exception)
                {
                    MessageLogger.WriteMessageLineToLog("Result:  Exception processing exit code, " + exception.ToString());
                    return false;
                }
            }
            catch (Exception exceptionRegistration)
            {
                // The outer catch covers creating the process and setting its start information,
                // which happen before the inner try blocks.
                MessageLogger.WriteMessageLineToLog("exception caught of type {0}" + exceptionRegistration.ToString());
                if (bUnconfigure == false)
                {
                    MessageLogger.WriteMessageLineToLog("Result:   Failed");
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("Result:   Failed");
                }

                return false;
            }

            MessageLogger.WriteMessageLineToLog("Result:   Success");
            return true;
        }

        //Used to Register .dlls
        public bool melvirenRegister(string dllfile, string product, string error_logWriterPath, bool bUnconfigure, bool bIsAdmin)
        {
            // Runs the registration executable from the install root with silent flags, and
            // returns true only when it exits within 30 seconds with code 0. Every log write opens
            // the file at error_logWriterPath in append mode, which keeps earlier entries and
            // creates the file if it is missing. Because each write reopens the file, it is not
            // held open while the child process runs.
            using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
            {
                error_logWriter.WriteLine("----------------------------------------------------------------------");
                error_logWriter.WriteLine("<<Melmedex Registration>>");
                error_logWriter.WriteLine("Product: {0}", product);
                error_logWriter.WriteLine("File: {0}", dllfile);
                string mode = "Configure";

                if (bUnconfigure)
                {
                    mode = "Unconfigure";
                }

                error_logWriter.WriteLine("Mode: {0}", mode);

                error_logWriter.Close();
            }

            string melmedexDir;

            // Only the exact system directory name winx64 selects the Win64 executable folder; any
            // other value selects Win32.
            if (ReleaseValues.GetSystemDir() == "winx64")
            {
                melmedexDir = "Win64";
            }
            else
            {
                melmedexDir = "Win32";
            }

            //$AWP_ROOT180\Framework\bin\win32\MelvirenRegSvr32.exe /admin "$AWP_ROOT180\aisol\dll\winx64\DSPlugInSC4.dll"
            string _MelvirenRegSvr32path = ReleaseValues.GetAWPRoot() + @"\Framework\bin\" + melmedexDir + @"\" + "MelvirenRegSvr32.exe";

            //Register the COM dll
            try
            {
                // Standard input and output are redirected, and redirection requires
                // UseShellExecute to be false, which is set below.
                Process ap = new Process();

                ap.StartInfo.FileName = _MelvirenRegSvr32path;
                ap.StartInfo.RedirectStandardInput = true;
                ap.StartInfo.RedirectStandardOutput = true;
                ap.StartInfo.CreateNoWindow = true;
                ap.StartInfo.UseShellExecute = false;

                // The arguments are /s for silent operation, /u when unconfiguring and /admin for
                // an administrator, always ahead of the quoted library path. For example, an
                // administrator unconfiguring C:\a b\x.dll gets /s /u /admin "C:\a b\x.dll".
                if (bUnconfigure == true)
                {
                    if (!bIsAdmin)
                        ap.StartInfo.Arguments = " /s /u \"" + dllfile + @"""";
                    else
                        ap.StartInfo.Arguments = " /s /u /admin \"" + dllfile + @"""";
                }
                else
                {
                    if (!bIsAdmin)
                        ap.StartInfo.Arguments = " /s \"" + dllfile + @"""";
                    else
                        ap.StartInfo.Arguments = " /s /admin \"" + dllfile + @"""";
                }
                int timeout;
                try
                {
                    ap.Start();

                    // The wait here is a fixed 30 seconds, with no longer limit for network
                    // installs as there is in winRegister.
                    timeout = 30000;

                    // Wait until registration succeeds, or timeout happens
                    if (!ap.WaitForExit(timeout))
                    {
                        // On timeout a result line is logged and the Process object is closed,
                        // which frees its handle but does not end the child process.
                        using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
                        {
                            error_logWriter.WriteLine("Result:  Timeout", product, true);
                            ap.Close();
                        }
                        return false;
                    }
                }
                catch (Exception exceptionMelmedexRegistration)
                {
                    using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
                    {
                        error_logWriter.WriteLine("exception caught of type {0}", exceptionMelmedexRegistration);
                        error_logWriter.WriteLine("Result:  Failed", product, true);
                        error_logWriter.Close();
                    }
                    return false;
                }

                int exitCode = 1;

                using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
                {
                    try
                    {
                        // Returning from inside the using block still disposes the writer, so the
                        // file is closed on every path, including the non-zero exit code return.
                        exitCode = ap.ExitCode;
                        error_logWriter.WriteLine("ExitCode {0}  -- expecting 0", exitCode);
                        error_logWriter.Close();

                        if (exitCode != 0)
                        {
                            return false;
                        }
                    }
                    catch
                    {
                        error_logWriter.WriteLine("Result: ansregistration timeout waiting for exitCode");
                        error_logWriter.Close();
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                // Catches exceptions from setting up the process and from opening the log file for
                // the exit-code line, neither of which the inner try blocks cover.
                using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
                {
                    error_logWriter.WriteLine("exception caught of type {0}", exception, product);
                    error_logWriter.WriteLine("Result: Failed", product, true);
                    error_logWriter.Close();
                    return false;
                }
            }

            // On success the result line and the closing rule are appended through two separate
            // writers, one after the other.
            using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
            {
                error_logWriter.WriteLine("Result: \t\t\tSuccess", product, true);
                error_logWriter.Close();
            }

            using (StreamWriter error_logWriter = new StreamWriter(error_logWriterPath, true))
            {
                error_logWriter.WriteLine("______________________________________________________________________");
                error_logWriter.Close();
            }
            return true;
        }
        #endregion // Windows Register

        #region UNIX Register

        //Used to register NX
        public bool melvirenRegisterNX_UNIX(string product, string ugVersion, StreamWriter error_logWriter, bool bUnconfigure, bool bIsAdmin)
        {
            // Registers or unregisters a reader library on Unix, and returns true only when the
            // process exits with code 0 within the time limit. It runs the install's workbench
            // program with a -cmd argument that names the registration executable and the library.
            // All logging goes to the caller's open writer, which is never closed here, so the
            // caller owns it and must keep it open for the whole call.
            StreamWriter error_logWriterTemp = error_logWriter;

            error_logWriterTemp.WriteLine("______________________________________________________________________");
            error_logWriterTemp.WriteLine("<<Melmedex Registration>>");
            error_logWriterTemp.WriteLine("Product: {0}", product);
            string mode = "Configure";

            if (bUnconfigure)
            {
                mode = "Unconfigure";
            }

            error_logWriterTemp.WriteLine("Mode: {0}", mode);
            error_logWriterTemp.WriteLine("Platform: UNIX");
            error_logWriterTemp.WriteLine("NX Version: " + ugVersion);

            // The Unix folder names are fixed, so the system directory that ReleaseValues reports
            // is not consulted.
            string linxDir = @"linx64";
            string melmedexDir = @"Linux64";
            string _MelvirenRegSvr32path = null;
            string xtProgram = null;
            string _NXPlugInDllFilePath = null;

            // Requirement for UNIX
            if (ReleaseValues.GetAWPRoot()[ReleaseValues.GetAWPRoot().Length - 1] == '/')
            {
                // When the root already ends in '/', these two paths are joined without another
                // slash, so the roots /r and /r/ both give /r/Framework/bin/Linux64/.... An empty
                // root makes the index in the test above -1, which throws before the try below.
                _MelvirenRegSvr32path = ReleaseValues.GetAWPRoot() + @"Framework/bin/" + melmedexDir + @"/MelvirenRegSvr32.exe";
                xtProgram = ReleaseValues.GetAWPRoot() + @"aisol/workbench";

                // Only four exact version strings are accepted, two per library, and they must
                // match in case and spacing. Both root branches build the library path the same
                // way.
                if ((ugVersion == "NX 5.0") || (ugVersion == "NX 5"))
                {
                    _NXPlugInDllFilePath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + linxDir + @"/libdsug5readercom.so";
                }
                else if ((ugVersion == "NX 6.0") || (ugVersion == "NX 6"))
                {
                    _NXPlugInDllFilePath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + linxDir + @"/libdsug6readercom.so";
                }
                else
                {
                    // An unrecognized version is logged and returns false before any process is
                    // started.
                    error_logWriterTemp.WriteLine("NX Version specified as: {0}, is invalid", ugVersion);
                    return false;
                }
            }
            else
            {
                _MelvirenRegSvr32path = ReleaseValues.GetAWPRoot() + @"/Framework/bin/" + melmedexDir + @"/MelvirenRegSvr32.exe";
                xtProgram = ReleaseValues.GetAWPRoot() + @"/aisol/workbench";

                if ((ugVersion == "NX 5.0") || (ugVersion == "NX 5"))
                {
                    _NXPlugInDllFilePath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + linxDir + @"/libdsug5readercom.so";
                }
                else if ((ugVersion == "NX 6.0") || (ugVersion == "NX 6"))
                {
                    _NXPlugInDllFilePath = ReleaseValues.GetAWPRoot() + @"/aisol/dll/" + linxDir + @"/libdsug6readercom.so";
                }
                else
                {
                    error_logWriterTemp.WriteLine("NX Version specified as: {0}, is invalid", ugVersion);
                    return false;
                }
            }

            //Register the COM dll
            try
            {
                error_logWriterTemp.WriteLine("Process: {0}", xtProgram);

                Process ap = new Process();

                // The workbench program is the process that is started; the registration
                // executable is passed to it in the -cmd argument rather than run directly.
                ap.StartInfo.FileName = xtProgram;
                ap.StartInfo.RedirectStandardInput = true;
                ap.StartInfo.RedirectStandardOutput = true;
                ap.StartInfo.CreateNoWindow = true;
                ap.StartInfo.UseShellExecute = false;

                // The flags use a leading dash instead of the slash used on Windows: -s, then -u
                // when unconfiguring and -admin for an administrator, followed by the quoted
                // library path.
                if (bUnconfigure == true)
                {
                    if (!bIsAdmin)
                        ap.StartInfo.Arguments = " -cmd \"" + _MelvirenRegSvr32path + "\" -s -u \"" + _NXPlugInDllFilePath + "\"";
                    else
                        ap.StartInfo.Arguments = " -cmd \"" + _MelvirenRegSvr32path + "\" -s -u -admin \"" + _NXPlugInDllFilePath + "\"";
                }
                else
                {
                    if (!bIsAdmin)
                        ap.StartInfo.Arguments = " -cmd \"" + _MelvirenRegSvr32path + "\" -s \"" + _NXPlugInDllFilePath + "\"";
                    else
                        ap.StartInfo.Arguments = " -cmd \"" + _MelvirenRegSvr32path + "\" -s -admin \"" + _NXPlugInDllFilePath + "\"";
                }
                // The full argument string is logged before the start, so the log shows the exact
                // command line of a failed run.
                error_logWriterTemp.WriteLine("Arguments: {0}", ap.StartInfo.Arguments);

                int timeout;
                try
                {
                    ap.Start();

                    // 200000 ms is 200 seconds, much longer than the 30-second base wait on Windows.
                    timeout = 200000;

                    // Wait until registration succeeds, or timeout happens
                    if (!ap.WaitForExit(timeout))
                    {
                        // On timeout, Close releases the handle without ending the child process,
                        // and the method returns false.
                        error_logWriterTemp.WriteLine("Result:  Timeout", product, true);
                        ap.Close();

                        return false;
                    }
                }
                catch (Exception exceptionMelmedexRegistration)
                {
                    error_logWriterTemp.WriteLine("exception caught of type {0}", exceptionMelmedexRegistration);
                    error_logWriterTemp.WriteLine("Result:  Failed", product, true);
                    return false;
                }

                try
                {
                    // The exit code is logged with the product name, and any non-zero code is a
                    // failure.
                    int exitCode = ap.ExitCode;
                    error_logWriterTemp.WriteLine("{0} Result:  ExitCode {1}  -- expecting 0", product, exitCode);

                    if (exitCode != 0)
                    {
                        return false;
                    }
                }
                catch
                {
                    error_logWriterTemp.WriteLine("Result: ansregistration timeout waiting for exitCode");
                    return false;
                }
            }
            catch (Exception exception)
            {
                // The outer catch covers building the start information and logging the process
                // name, both of which happen before the process is started.
                error_logWriterTemp.WriteLine("exception caught of type {0}", exception, product);
                error_logWriterTemp.WriteLine("Result: Failed", product, true);
                return false;
            }

            // The success lines go to the same caller-owned writer as the header, so one call's
            // entries stay together.
            error_logWriterTemp.WriteLine("Result: \t\t\tSuccess", product, true);
            error_logWriterTemp.WriteLine("______________________________________________________________________");

            return true;
        }
        #endregion
    }
}
