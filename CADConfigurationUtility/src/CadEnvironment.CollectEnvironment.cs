/*
 * Collects everything a CAD configuration run needs into this class's shared fields. It decides
 * whether the Windows user counts as an administrator or power user, points the loggers at this
 * run's files, tries to detect the Creo Parametric install point and start command, and reads
 * environment variables and command-line switches. From those it settles which product families
 * (WB and ICEM) to configure, and on Unix it may fill in the NX base directory from a workbench
 * script. The private helpers walk every eSupportedCADTypes value, either clearing reader flags
 * that the installed-package state does not back or setting uninstall flags per CAD type.
 */
using System;
using System.IO;

using System.Security.Principal;
using System.Reflection;

using System.Xml.Serialization;

namespace CADConfigurationUtility
{
    public partial class CadEnvironment
    {
        /// <summary>
        /// Fills the instance fields from the current identity, the environment and args, then
        /// returns true once the Unix NX lookup is done. It returns false when the argument loop
        /// throws. packageConfigState is handed to the ProEConfig used for Creo detection.
        /// bInitiatedFromGUI only decides whether the log file is backed up and reset. Many fields
        /// are only ever set to true here, so values left from an earlier call on the same instance
        /// can persist.
        /// </summary>
        public bool collectCadEnvironment(string[] args,
                                            ref
                                            InstalledConfiguredPackages packageConfigState,
                                            bool bInitiatedFromGUI = false
                                            )
        {
            // These two flags record whether the WB or ICEM family was asked for. An environment
            // variable or a matching switch can set each one, and they are combined into the final
            // configure flags near the end of the method.
            bool bIcemEnvVariableSet = false;
            bool bWbEnvVariableSet = false;
            _bIsUNIX = false;
            try
            {
                if (_bIsUNIX)
                {
                    string installLogContents = null;
                    string installLogPath = ReleaseValues.GetAWPRoot() + "/../install.log";

                    using (StreamReader sr = new StreamReader(installLogPath))
                    {
                        installLogContents = sr.ReadToEnd();
                    }
                    char[] delimiterChars = { '\r', '\n', ' ' };
                    string[] words = installLogContents.Split(delimiterChars);

                    string installerName = null;
                    int counter = 0;

                    foreach (string s in words)
                    {
                        counter++;
                        if (s == "Installer:")
                        {
                            installerName = words[counter];
                            break;
                        }
                    }
                    System.Security.Principal.WindowsIdentity currentUser =System.Security.Principal.WindowsIdentity.GetCurrent();

                    string currentUserName = currentUser.Name;
                    currentUserName = currentUserName.Trim();

                    if (currentUserName == installerName || currentUserName == "root")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }// end unix piece
                else
                {
                    // Determine Admin Level
                    AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
                    // The admin check needs the current Windows identity; when there is none, the
                    // user is treated as not an administrator.
                    System.Security.Principal.WindowsIdentity wp = System.Security.Principal.WindowsIdentity.GetCurrent();
                    if (wp == null)
                    {
                        _bIsAdmin = false;
                    }
                    else
                    {
                        _userName = wp.Name;
                    }

                    // Either built-in role counts as admin here, so a power user gets the same
                    // _bIsAdmin = true as an administrator. On a UAC-limited token, the
                    // Administrator role check reports false unless the process runs elevated.
                    WindowsPrincipal p = new WindowsPrincipal(wp);
                    if (p == null)
                    {
                        _bIsAdmin = false;
                    }

                    // do the role check.
                    if (p.IsInRole(WindowsBuiltInRole.PowerUser) || p.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        // yes, we are an administrator, or a power user administrator.
                        _bIsAdmin = true;
                    } // end admin check
                    else
                    {
                        // Belonging to neither role leaves the run in non-admin mode, which is
                        // then passed into ProEConfig below.
                        _bIsAdmin = false;
                    }
                }            
            }
            catch (Exception e)
            {
                // Any failure while reading the identity or roles is only printed to the console,
                // and collection continues. In that case _bIsAdmin keeps whatever value it held
                // before the call.
                System.Console.WriteLine("Exception caught in determine admin role, {0}", e.ToString());
            }

            // The platform test comes after the admin block; its result decides whether the Unix
            // NX lookup at the end of the method runs.
            PlatformID os = System.Environment.OSVersion.Platform;

            if (os == PlatformID.Unix)
            {
                // PlatformID.Unix is the value .NET reports for Unix-like hosts; every other
                // platform leaves _bIsUNIX false.
                _bIsUNIX = true;
            }   // End determine Admin Level

            Directory.GetCurrentDirectory();
            // ConfigDirectory is the folder holding the running assembly, not the process working
            // directory.
            string ConfigDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // AWP_ROOT can be null, and the code below checks for that before using it in a string
            // comparison.
            string AWP_ROOT = ReleaseValues.GetAWPRoot();
            Console.WriteLine("");

            // Check environment variables
            string unconfigureCad = System.Environment.GetEnvironmentVariable("UNCONFIGURE_CAD");

            // The output locations must be set before the two logger paths are copied from
            // _logWriterPath and _errorWriterPath a few lines down.
            setOutputFileLocations();
            if (!bInitiatedFromGUI)
            {
                // Only a command-line launch backs up the previous log; a GUI-initiated call skips
                // the backup.
                backUpLogFile();
            }
            // MessageLogger and ErrorLogger take their file paths from these static fields, so
            // every later log call in the process writes to this run's files.
            MessageLogger.logFilePath = _logWriterPath;
            ErrorLogger.errorFilePath = _errorWriterPath;
            if (!bInitiatedFromGUI)
            {
                // The log reset happens only for non-GUI launches, matching the backup step above
                // it.
                MessageLogger.ResetLog();
            }
            Console.WriteLine("MessageLogger.logFilePath is " + MessageLogger.logFilePath);
            Console.WriteLine("MessageLogger.errorFilePath is " + ErrorLogger.errorFilePath);

            // Only the presence of ICEM_CAD counts, not its value: any value, even "0", marks the
            // ICEM family as requested.
            string iCem = System.Environment.GetEnvironmentVariable("ICEM_CAD");
            if (iCem != null)
            {
                bIcemEnvVariableSet = true;
            }

            // MELMEDEX_WB_CAD works the same way for the WB family: defining it is enough.
            string wbCad = System.Environment.GetEnvironmentVariable("MELMEDEX_WB_CAD");
            if (wbCad != null)
            {
                bWbEnvVariableSet = true;
            }

            if (unconfigureCad != null)
            {
                // Defining UNCONFIGURE_CAD, with any value, switches on unconfigure mode before
                // any switch is read. The -UNCONFIGURE and -UNCONFIGURE_SPECIFIED switches can
                // also set it.
                _bUnconfigure = true;
            }   // Environment Variables

            // Direct spaceclaim loading is False for ADM/NS Specific.
            bool bIsDMSpecific = false;
           
            if (AWP_ROOT == null)
            {
                bIsDMSpecific = false;
            }
            else if (ConfigDirectory.Contains(AWP_ROOT) && AWP_ROOT.Length > 2)
            {
                bIsDMSpecific = true;
            }
            // This is a first mapping from the two environment variables alone: only
            // MELMEDEX_WB_CAD set gives WB only, only ICEM_CAD set gives ICEM only, and none or
            // both give both families. The flags are computed again after the switches, from the
            // env-var results plus -ICEM_CAD and -MELMEDEX_WB_CAD.
            if (iCem == null && wbCad != null)
            {
                _bConfigureIcemProducts = false;
                _bConfigureWBProducts = true;
            }
            else if (iCem != null && wbCad == null)
            {
                _bConfigureIcemProducts = true;
                _bConfigureWBProducts = false;
            }
            else
            {
                _bConfigureIcemProducts = true;
                _bConfigureWBProducts = true;
            }

            // This flag is filled by reference during install-point detection and then read by
            // start-command detection, so the two detection calls must run in this order.
            bool bAutomaticProeSearchSucceeded = false;

            // Strings and bools are passed by value, so ProEConfig gets the field values as they
            // stand before the switches are read. A later -PROELOADPOINT, -PROE_START_CMD,
            // -ADMIN_INSTALL or -PE_CONFIG_WBSPATIAL changes the fields but not the values already
            // handed over.
            ProEConfig peConfig = new ProEConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _PEStartCmd, _PEInstallLocation, _bConfigForOnlyAdminUser, _bConfigureProeSpatial, ref packageConfigState);

            // Detection runs only when no install point is known yet. If it throws, the exception
            // is swallowed and _PEInstallLocation stays null. A -PROELOADPOINT switch read later
            // replaces whatever was found here.
            if (_PEInstallLocation == null)
            {
                try
                {
                    _PEInstallLocation = detectProeInstallPoint(_PEStartCmd, peConfig, ref bAutomaticProeSearchSucceeded);
                }
                catch (Exception e)
                {
                    e.ToString();
                    //NOP
                }
            }
            // The start command is derived from the install point found just above, which may
            // still be null, and from whether the automatic search succeeded.
            if (_PEStartCmd == null)
            {
                try
                {
                    _PEStartCmd = detectProeStartCommand(_PEInstallLocation, peConfig, bAutomaticProeSearchSucceeded);
                }
                catch (Exception e)
                {
                    e.ToString();
                    //NOP
                }
            }

            _bDebug = true;

            try
            {
                // Read args from command line
                int argsLength = args.Length;
                // Passing any argument at all makes the run interactive by default; a -SILENT
                // anywhere in the list turns silent mode back on.
                if (argsLength > 0)
                {
                    _bSilentInstall = false;        // Only if we had some command line parameters other than the defaults, Install interactive
                }

                // The flag is cleared before parsing so that only a -UNCONFIGURE_SPECIFIED in this
                // argument list can set it.
                _bUnconfigureSpecified = false;


                // Each argument is upper-cased before the comparisons, so "-silent" and "-Silent"
                // both match. A token that matches no switch is ignored without any message.
                for (int i = 0; i < argsLength; i++)
                {
                    #region arg info
                    // Slient Installation initiated from GUI
                    if ((args[i]).ToUpper() == "-SILENT")
                    {
                        // _argsList gathers one "Command Line: ..." line for each recognised
                        // switch, in the order the switches were given.
                        _argsList = _argsList + "Command Line: -SILENT" + Environment.NewLine;
                        _bSilentInstall = true;
                    }
                    else if ((args[i]).ToUpper() == "-UGII_BASE_DIR")
                    {
                        _argsList = _argsList + "Command Line: -UGII_BASE_DIR" + Environment.NewLine;
                        // Switches that take a value read the next token through ++i, so the loop
                        // skips that token. For example, {"-UGII_BASE_DIR", "/opt/nx", "-DEBUG"}
                        // stores "/opt/nx", then the loop resumes at index 2. A value switch given
                        // as the last argument makes args[++i] throw, and the catch below then
                        // returns false.
                        _UGInstallLocation = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-UGS_LICENSE_SERVER")
                    {
                        _argsList = _argsList + "Command Line: -UGS_LICENSE_SERVER" + Environment.NewLine;
                        _UGSLicServer = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-PROELOADPOINT")
                    {
                        _argsList = _argsList + "Command Line: -PROELOADPOINT" + Environment.NewLine;
                        // A load point given here overwrites any install point detected before
                        // parsing.
                        _PEInstallLocation = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-PROE_START_CMD")
                    {
                        _argsList = _argsList + "Command Line: -PROE_START_CMD" + Environment.NewLine;
                        _PEStartCmd = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-IMAN_ROOT")
                    {
                        _argsList = _argsList + "Command Line: -IMAN_ROOT" + Environment.NewLine;
                        // -IMAN_ROOT and -TC_ROOT fill the same field, so when both are given the
                        // later one wins.
                        _tcInstallLocation = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-TC_ROOT")
                    {
                        _argsList = _argsList + "Command Line: -TC_ROOT" + Environment.NewLine;
                        _tcInstallLocation = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-DEBUG")
                    {
                        _argsList = _argsList + "Command Line: -DEBUG" + Environment.NewLine;
                        _bDebug = true;
                    }
                    else if ((args[i]).ToUpper() == "-UNCONFIGURE")
                    {
                        _argsList = _argsList + "Command Line: -UNCONFIGURE" + Environment.NewLine;
                        // Full unconfigure sets three flags. Unlike -UNCONFIGURE_SPECIFIED, it
                        // also marks uninstall and records that the request came from the command
                        // line.
                        _bUnconfigure = true;
                        _bUninstall = true;
                        _bCmdLineUnconfigure = true;
                    }
                    else if ((args[i]).ToUpper() == "-UNCONFIGURE_SPECIFIED")
                    {
                        _argsList = _argsList + "Command Line: -UNCONFIGURE_SPECIFIED" + Environment.NewLine;
                        // The selective form sets unconfigure mode and the "specified" flag, but
                        // leaves _bUninstall as it was.
                        _bUnconfigure = true;
                        _bUnconfigureSpecified = true;
                    }
                    else if ((args[i]).ToUpper() == "-ICEM_CAD")
                    {
                        _argsList = _argsList + "Command Line: -ICEM_CAD" + Environment.NewLine;

                        // This switch has the same effect as defining ICEM_CAD; it feeds the
                        // recomputation of the family flags after the loop.
                        bIcemEnvVariableSet = true;
                    }
                    else if ((args[i]).ToUpper() == "-MELMEDEX_WB_CAD")
                    {
                        _argsList = _argsList + "Command Line: -MELMEDEX_WB_CAD" + Environment.NewLine;

                        bWbEnvVariableSet = true;
                    }
                    else if ((args[i]).ToUpper() == "-UG_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -UG_CONFIG" + Environment.NewLine;
                        _bConfigureUGProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-UG_CONFIG_WB")
                    {
                        _argsList = _argsList + "Command Line: -UG_CONFIG_WB" + Environment.NewLine;
                        // The NX plug-in switch and -UG_CONFIG_WBSPATIAL both set _bCommandArgNX,
                        // which marks that NX was named explicitly on the command line.
                        _bConfigureWbUgProducts = true;
                        _bCommandArgNX = true;
                    }
                    else if ((args[i]).ToUpper() == "-SC_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: SC_CONFIG" + Environment.NewLine;
                        // -SC_CONFIG turns SpaceClaim on but leaves _spaceClaimType unchanged,
                        // unlike -SCE_CONFIG and -SCDM_CONFIG.
                        _bConfigureSpaceClaim = true;
                        _bCommandArgSCDM = true;
                    }
                    else if ((args[i]).ToUpper() == "-UG_CONFIG_ICEM")
                    {
                        _argsList = _argsList + "Command Line: -UG_CONFIG_ICEM" + Environment.NewLine;
                        _bConfigureIcemUgProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-PE_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -PE_CONFIG" + Environment.NewLine;
                        _bConfigurePEProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-PE_CONFIG_WB")
                    {
                        _argsList = _argsList + "Command Line: -PE_CONFIG_WB" + Environment.NewLine;
                        // The Creo plug-in and reader switches both set _bCommandArgPE; -PE_CONFIG
                        // and -PE_CONFIG_ICEM do not.
                        _bConfigureWbPePlugIn = true;
                        _bCommandArgPE = true;
                    }
                    else if ((args[i]).ToUpper() == "-PE_CONFIG_ICEM")
                    {
                        _argsList = _argsList + "Command Line: -PE_CONFIG_ICEM" + Environment.NewLine;
                        _bConfigureIcemPeProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-PE_CONFIG_WBSPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -PE_CONFIG_WBSPATIAL" + Environment.NewLine;
                        // _bConfigureProeSpatial is set after ProEConfig was built, so the Creo
                        // detection above never saw this value.
                        _bConfigureProeSpatial = true;
                        _bCommandArgPE = true;
                    }
                    else if ((args[i]).ToUpper() == "-UG_CONFIG_WBSPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -UG_CONFIG_WBSPATIAL" + Environment.NewLine;
                        _bConfigureUGSpatial = true;
                        _bCommandArgNX = true;
                    }
                    else if ((args[i]).ToUpper() == "-INVENTOR_CONFIG_WBSPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -INVENTOR_CONFIG_WBSPATIAL" + Environment.NewLine;
                        _bConfigureAISpatial = true;
                        _bCommandArgAI = true;
                    }
                    else if ((args[i]).ToUpper() == "-SW_CONFIG_WBSPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -SW_CONFIG_WBSPATIAL" + Environment.NewLine;
                        _bConfigureSWSpatial = true;
                        _bCommandArgSW = true;
                    }
                    else if ((args[i]).ToUpper() == "-SOLIDEDGE_CONFIG_SPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -SOLIDEDGE_CONFIG_SPATIAL" + Environment.NewLine;
                        _bConfigureSESpatial = true;
                        _bCommandArgSE = true;
                    }
                    else if ((args[i]).ToUpper() == "-ACAD_CONFIG_SPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -ACAD_CONFIG_SPATIAL" + Environment.NewLine;
                        _bConfigureACADSpatial = true;
                        _bCommandArgACAD = true;
                    }
                    else if ((args[i]).ToUpper() == "-MELVIREN_PROD_CONFIG_INITIATED")
                    {
                        _argsList = _argsList + "Command Line: -MELVIREN_PROD_CONFIG_INITIATED" + Environment.NewLine;
                        _bProductConfigurationInitiated = true;
                    }
                    else if ((args[i]).ToUpper() == "-ADMIN_INSTALL")
                    {
                        _argsList = _argsList + "Command Line: -ADMIN_INSTALL" + Environment.NewLine;
                        _bIsAdminInstall = true;
                    }
                    else if ((args[i]).ToUpper() == "-CATIA_SPATIAL")
                    {
                        _argsList = _argsList + "Command Line: -CATIA_SPATIAL" + Environment.NewLine;
                        // -CATIA_SPATIAL and -CATIA_READER have the same effect: both turn on the
                        // CATIA V5 reader.
                        _bConfigureCatiaV5Reader = true;
                        _bCommandArgCat5 = true;
                    }
                    else if ((args[i]).ToUpper() == "-CATIA_READER")
                    {
                        _argsList = _argsList + "Command Line: -CATIA_READER" + Environment.NewLine;
                        _bConfigureCatiaV5Reader = true;
                        _bCommandArgCat5 = true;
                    }
                    else if ((args[i]).ToUpper() == "-CATIA_CAPRI")
                    {
                        _argsList = _argsList + "Command Line: -CATIA_CAPRI" + Environment.NewLine;
                        // Capri sets its own flag, and it also sets _bCommandArgCat5 like the
                        // reader switches do.
                        _bConfigureCatiaV5Capri = true;
                        _bCommandArgCat5 = true;
                    }
                    else if ((args[i]).ToUpper() == "-OSDM_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -OSDM_CONFIG" + Environment.NewLine;
                        _bConfigureOSDMProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-INVENTOR_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -INVENTOR_CONFIG" + Environment.NewLine;
                        _bConfigureAIProducts = true;
                        _bCommandArgAI = true;
                    }
                    else if ((args[i]).ToUpper() == "-ACAD_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -ACAD_CONFIG" + Environment.NewLine;
                        _bConfigureACADProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-SOLIDWORKS_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -SOLIDWORKS_CONFIG" + Environment.NewLine;
                        _bConfigureSWProducts = true;
                        _bCommandArgSW = true;
                    }
                    else if ((args[i]).ToUpper() == "-SOLIDEDGE_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -SOLIDEDGE_CONFIG" + Environment.NewLine;
                        _bConfigureSEProducts = true;
                    }
                    else if ((args[i]).ToUpper() == "-TEAMCENTER_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -TEAMCENTER_CONFIG" + Environment.NewLine;
                        _bConfigureTeamcenter = true;
                    }
                    else if ((args[i]).ToUpper() == "-CATIA4_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -CATIA4_CONFIG" + Environment.NewLine;
                        _bConfigureCatia4 = true;
                    }
                    else if ((args[i]).ToUpper() == "-CATIA6_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -CATIA6_CONFIG" + Environment.NewLine;
                        _bConfigureCatia6 = true;
                    }
                    else if ((args[i]).ToUpper() == "-JTOPEN_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -JTOPEN_CONFIG" + Environment.NewLine;
                        _bConfigureJTOpen = true;
                    }
                    else if ((args[i]).ToUpper() == "-REVIT_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -REVIT_CONFIG" + Environment.NewLine;
                        _bConfigureRevit = true;
                    }
                    else if ((args[i]).ToUpper() == "-TC_DISCRIMINATOR")
                    {
                        _argsList = _argsList + "Command Line: -TC_DISCRIMINATOR" + Environment.NewLine;
                        // The discriminator takes the next token as its value, in the same way as
                        // the install-path switches.
                        _tcDiscriminator = ((args[++i]));
                    }
                    else if ((args[i]).ToUpper() == "-RHINO_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -RHINO_CONFIG" + Environment.NewLine;
                        _bConfigureRhino = true;
                    }
                    else if ((args[i]).ToUpper() == "-SKETCHUP_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -SKETCHUP_CONFIG" + Environment.NewLine;
                        _bConfigureSketchUp = true;
                    }
                    else if ((args[i]).ToUpper() == "-ACIS_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -ACIS_CONFIG" + Environment.NewLine;
                        _bConfigureACIS = true;
                    }
                    else if ((args[i]).ToUpper() == "-PARASOLID_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -PARASOLID_CONFIG" + Environment.NewLine;
                        _bConfigureParasolid = true;
                    }
                    else if ((args[i]).ToUpper() == "-STL_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -STL_CONFIG" + Environment.NewLine;
                        _bConfigureSTL= true;
                    }
                    else if ((args[i]).ToUpper() == "-IGES_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -IGES_CONFIG" + Environment.NewLine;
                        _bConfigureIGES = true;
                    }
                    else if ((args[i]).ToUpper() == "-STEP_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -STEP_CONFIG" + Environment.NewLine;
                        _bConfigureSTEP = true;
                    }
                    else if ((args[i]).ToUpper() == "-SCE_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -SCE_CONFIG" + Environment.NewLine;
                        _bConfigureSpaceClaim = true;
                        // This explicitly selects the Engineering variant; if both -SCE_CONFIG and
                        // -SCDM_CONFIG are given, the one that comes later decides
                        // _spaceClaimType.
                        _spaceClaimType = eSpaceClaimConfigurationSource.Engineering;
                    }
                    else if ((args[i]).ToUpper() == "-SCDM_CONFIG")
                    {
                        _argsList = _argsList + "Command Line: -SCDM_CONFIG" + Environment.NewLine;
                        _bConfigureSpaceClaim = true;
                        _spaceClaimType = eSpaceClaimConfigurationSource.DirectModeler;
                    }
                    else if ((args[i]).ToUpper() == "-HELP")
                    {
                        _argsList = _argsList + "Command Line: -HELP" + Environment.NewLine;
                        // Help prints the switch list but does not stop parsing, so switches given
                        // after -HELP are still applied.
                        Console.WriteLine("");
                        Console.WriteLine("");
                        Console.WriteLine("Possible arguments include: ");
                        Console.WriteLine("");
                        Console.WriteLine("\tAutoCAD options");
                        Console.WriteLine("\t===============");
                        Console.WriteLine("\t-ACAD_CONFIG  -- AutoCAD Plug-In");
                        Console.WriteLine("\t-ACAD_CONFIG_SPATIAL -- AutoCAD Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tCatia options");
                        Console.WriteLine("\t=============");
                        Console.WriteLine("\t-CATIA_READER -- Catia V5 Reader");
                        Console.WriteLine("\t-CATIA_CAPRI -- Catia V5 Associative CAPRI Plug-In");
                        Console.WriteLine("\t-CATIA4_CONFIG -- Catia V4 Reader");
                        Console.WriteLine("\t-CATIA6_CONFIG -- Catia V6 Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tCoCreate options");
                        Console.WriteLine("\t================");
                        Console.WriteLine("\t-OSDM_CONFIG -- Creo Elements/Direct (CoCreate) Plug-In");
                        Console.WriteLine("");
                        Console.WriteLine("\tCreo Parametric options");
                        Console.WriteLine("\t=======================");
                        Console.WriteLine("\t-PE_CONFIG_WB -- Creo Parametric Plug-In");
                        Console.WriteLine("\t-PROELOADPOINT -- Creo Parametric Install location");
                        Console.WriteLine("\t-PROE_START_CMD -- Command used to start Creo Parametric");
                        Console.WriteLine("\t-PE_CONFIG_WBSPATIAL -- Creo Parametric Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tInventor options");
                        Console.WriteLine("\t=======================");
                        Console.WriteLine("\t-INVENTOR_CONFIG -- Inventor Plug-In");
                        Console.WriteLine("\t-INVENTOR_CONFIG_WBSPATIAL -- Inventor Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tJT options");
                        Console.WriteLine("\t==========");
                        Console.WriteLine("\t-JTOPEN_CONFIG -- JTOpen Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tNX options");
                        Console.WriteLine("\t==========");
                        Console.WriteLine("\t-UG_CONFIG_WB -- NX Plug-In");
                        Console.WriteLine("\t-UGII_BASE_DIR -- NX Install Path");
                        Console.WriteLine("\t-UG_CONFIG_WBSPATIAL -- NX Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tSolid Edge options");
                        Console.WriteLine("\t==================");
                        Console.WriteLine("\t-SOLIDEDGE_CONFIG -- Solid Edge Plug-In");
                        Console.WriteLine("\t-SOLIDEDGE_CONFIG_SPATIAL -- Solid Edge Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tSolidWorks options");
                        Console.WriteLine("\t==================");
                        Console.WriteLine("\t-SOLIDWORKS_CONFIG -- SolidWorks Plug-In");
                        Console.WriteLine("\t-SW_CONFIG_WBSPATIAL -- SolidWorks Reader");
                        Console.WriteLine("");
                        Console.WriteLine("\tTeamcity");
                        Console.WriteLine("\t==================");
                        Console.WriteLine("\t-TEAMCENTER_CONFIG -- Configure Teamcenter Plug-In");
                        Console.WriteLine("\t-TC_ROOT -- Teamcenter Install Location");
                        Console.WriteLine("\t-TC_DISCRIMINATOR");
                        Console.WriteLine("");
                        Console.WriteLine("\tSpaceClaim");
                        Console.WriteLine("\t==========");
                        Console.WriteLine("\t-SC_CONFIG -- SpaceClaim Direct Modeler Plug-In");
                        Console.WriteLine("\t-SCE_CONFIG -- SpaceClaim Engineer Plug-in");
                        Console.WriteLine("");
                        Console.WriteLine("\tOther Options");
                        Console.WriteLine("\t=============");
                        Console.WriteLine("\t-HELP");
                        Console.WriteLine("\t-UNCONFIGURE_SPECIFIED  -- disable designated interfaces");
                        Console.WriteLine("\t-UNCONFIGURE -- disable all interfaces");
                        Console.WriteLine("");
                        Console.WriteLine("");
                        Console.WriteLine("For more information on usage, refer to MELMEDEX Help documentation.");
                        Console.WriteLine("");
                        Console.WriteLine("");
                        // The method only records the help request; it still returns true, and
                        // acting on _bHelpRequest is up to the caller.
                        _bHelpRequest = true;
                    }
                    #endregion
                }
            }
            catch
            {
                // Any exception in the loop ends collection with false. Switches read before the
                // failing one have already changed the fields.
                return false;
            }
           
            try
            {
                // A non-empty MELVIREN_CADINST_DEBUG turns on debug mode; an empty value does not.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MELVIREN_CADINST_DEBUG")))
                {
                    _bDebug = true;
                }
            }
            catch
            {
                //nop
            }


            // The final family flags take each source into account, env var or switch. For
            // example, ICEM_CAD set with no WB variable or switch gives ICEM true and WB false.
            // Both requested gives both true.
            _bConfigureWBProducts = bWbEnvVariableSet;
            _bConfigureIcemProducts = bIcemEnvVariableSet;
            if (bWbEnvVariableSet || bIcemEnvVariableSet)
            {
                if (!bIcemEnvVariableSet)
                {
                    _bConfigureIcemProducts = false;
                }
                else if (!bWbEnvVariableSet)
                {
                    _bConfigureWBProducts = false;
                }
            }
            // With no selection from either source, both product families are configured. For
            // example, no ICEM_CAD, no MELMEDEX_WB_CAD and no switches leave both flags true.
            if (!_bConfigureWBProducts && !_bConfigureIcemProducts)
            {
                // Default - no command line specified.
                _bConfigureWBProducts = true;
                _bConfigureIcemProducts = true;
            }

            //////////////////////////////////////////////////////////////////////////////////
            // Support for UNIX...
            //////////////////////////////////////////////////////////////////////////////////
            try
            {
                Assembly melvirenUtilsAssy = Assembly.Load("Melmedex.Utilities");
            }
            catch { }

            // On Unix without a -UGII_BASE_DIR switch, the NX base directory is read from the
            // workbench launch script under the AWP root.
            if (_bIsUNIX && _UGInstallLocation == null)
            {
                // The path is built with the platform separator, giving AWP_ROOT/aisol/.workbench
                // on Unix.
                string pathtoQueryWBInstall = ReleaseValues.GetAWPRoot() + Path.DirectorySeparatorChar + "aisol" + Path.DirectorySeparatorChar + ".workbench";
                try
                {
                    // The lookup writes its trace to a log file in /tmp, opened in append mode so
                    // earlier runs' entries stay.
                    using (StreamWriter sw = new StreamWriter(Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + "CADConfigurationMgrTmpLog.log", true))
                    {
                        string nxpath = getExistingEnvironmentVariableValueFromLinuxScript("UGII_BASE_DIR", pathtoQueryWBInstall, sw);
                        sw.Close();

                        // A value containing "$", "{" or "}" is rejected as an unexpanded shell
                        // reference, so a script line such as "${UGII_ROOT}/nx" leaves
                        // _UGInstallLocation null.
                        if (nxpath != null && !nxpath.Contains("$") && !nxpath.Contains("{") && !nxpath.Contains("}"))
                        {
                            _UGInstallLocation = nxpath;
                        }
                    }
                }
                catch
                {
                    // If anything in the /tmp attempt throws, the same lookup is retried with the
                    // log in $HOME. An exception in this retry is not caught here and propagates
                    // out of collectCadEnvironment.
                    string secondarytempwblogpath = Environment.GetEnvironmentVariable("HOME") + Path.DirectorySeparatorChar + "CADConfigurationMgrTmpLog.log";

                    using (StreamWriter sw = new StreamWriter(secondarytempwblogpath, true))
                    {
                        string nxpath = getExistingEnvironmentVariableValueFromLinuxScript("UGII_BASE_DIR", pathtoQueryWBInstall, sw);
                        sw.Close();

                        if (nxpath != null && !nxpath.Contains("$") && !nxpath.Contains("{") && !nxpath.Contains("}"))
                        {
                            _UGInstallLocation = nxpath;
                        }
                    }
                }
            }   // done with unix configuration
            //////////////////////////////////////////////////////////////////////////////////
            // END  -  Support for UNIX...
            //////////////////////////////////////////////////////////////////////////////////

            return true;  // all is configured
        }

        /// <summary>
        /// Every value of eSupportedCADTypes is visited in declaration order, each through the
        /// per-CAD dispatcher below.
        /// </summary>
        private void setUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            eSupportedCADTypes[] supportedCADTypesList = (eSupportedCADTypes[])Enum.GetValues(typeof(eSupportedCADTypes));
            foreach (eSupportedCADTypes CAD in supportedCADTypesList)
            {
                setUnconfigureFlagsForProductUnconfigContextForCAD(CAD, ref packageConfigState);
            }
        }
        /// <summary>
        /// Seven CAD types have a handler; any other enum value falls to the default case and is
        /// left untouched.
        /// </summary>
        private void setUnconfigureFlagsForProductUnconfigContextForCAD(eSupportedCADTypes CAD, ref InstalledConfiguredPackages packageConfigState)
        {
            switch (CAD)
            {
                case eSupportedCADTypes.NX:
                    setUGNXUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                case eSupportedCADTypes.CreoParametric:
                    setCreoParametricUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                case eSupportedCADTypes.CatiaV5:
                    setCatiaV5UnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                case eSupportedCADTypes.SolidWorks:
                    setSolidWorksUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                case eSupportedCADTypes.SolidEdge:
                    setSolidEdgeUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                case eSupportedCADTypes.AutoCAD:
                    setAutoCadUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                case eSupportedCADTypes.Inventor:
                    setInventorUnconfigureFlagsForProductUnconfigContext(ref packageConfigState);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The AutoCAD reader flag is cleared only when both AutoCAD flags are set and the package
        /// state reports the reader as not installed. With only the reader flag set, it stays as it
        /// is.
        /// </summary>
        private void setAutoCadUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureACADProducts && _bConfigureACADSpatial)
            {
                bInstalled = packageConfigState.AutoCADReader;
                if (!bInstalled)
                {
                    _bConfigureACADSpatial = false;
                }
            }
        }
        /// <summary>
        /// With both the V5 reader and Capri requested, the reader flag is dropped if
        /// packageConfigState.Catia5Reader is false, and Capri stays selected.
        /// </summary>
        private void setCatiaV5UnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureCatiaV5Reader && _bConfigureCatiaV5Capri)
            {
                bInstalled = packageConfigState.Catia5Reader;
                if (!bInstalled)
                {
                    _bConfigureCatiaV5Reader = false;
                }
            }
        }
        /// <summary>
        /// Creo is handled differently from the others: the reader flag is checked whenever WB
        /// products or the Creo plug-in are selected, so _bConfigurePEProducts does not have to be
        /// set.
        /// </summary>
        private void setCreoParametricUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureWBProducts || _bConfigurePEProducts)
            {
                if (_bConfigureProeSpatial)
                {
                    bInstalled = packageConfigState.CreoParametricReader;
                    if (!bInstalled)
                    {
                        _bConfigureProeSpatial = false;
                    }
                }
            }
        }
        /// <summary>
        /// Inventor follows the AutoCAD pattern: both flags must be set before InventorReader is
        /// consulted.
        /// </summary>
        private void setInventorUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureAIProducts && _bConfigureAISpatial)
            {
                bInstalled = packageConfigState.InventorReader;
                if (!bInstalled)
                {
                    _bConfigureAISpatial = false;
                }
            }
        }
        /// <summary>
        /// NX checks the reader when either the WB NX plug-in or the base NX configuration is
        /// selected, and clears _bConfigureUGSpatial if NxReader is false.
        /// </summary>
        private void setUGNXUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureWbUgProducts || _bConfigureUGProducts)
            {
                if (_bConfigureUGSpatial)
                {
                    bInstalled = packageConfigState.NxReader;
                    if (!bInstalled)
                    {
                        _bConfigureUGSpatial = false;
                    }
                }
            }
        }
        /// <summary>
        /// The Solid Edge reader flag is cleared only when the plug-in and reader flags are both
        /// set and SolidEdgeReader is false.
        /// </summary>
        private void setSolidEdgeUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureSEProducts && _bConfigureSESpatial)
            {
                bInstalled = packageConfigState.SolidEdgeReader;
                if (!bInstalled)
                {
                    _bConfigureSESpatial = false;
                }
            }
        }
        /// <summary>
        /// The SolidWorks reader flag is cleared only when the plug-in and reader flags are both
        /// set and SolidWorksReader is false.
        /// </summary>
        private void setSolidWorksUnconfigureFlagsForProductUnconfigContext(ref InstalledConfiguredPackages packageConfigState)
        {
            bool bInstalled;
            if (_bConfigureSWProducts && _bConfigureSWSpatial)
            {
                bInstalled = packageConfigState.SolidWorksReader;
                if (!bInstalled)
                {
                    _bConfigureSWSpatial = false;
                }
            }
        }

        /// <summary>
        /// Uninstall flags are set per CAD type, once for every value of eSupportedCADTypes in
        /// declaration order, all sharing the same packageConfigState.
        /// </summary>
        private void setUninstallFlags(ref InstalledConfiguredPackages packageConfigState)
        {
            eSupportedCADTypes[] supportedCADTypesList = (eSupportedCADTypes[])Enum.GetValues(typeof(eSupportedCADTypes));
            foreach (eSupportedCADTypes CAD in supportedCADTypesList)
            {
                setUninstallFlagsForCAD(CAD, ref packageConfigState);
            }
        }

    }   // class CadEnvironment
}
