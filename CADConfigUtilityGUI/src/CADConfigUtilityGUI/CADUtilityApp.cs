/*
 * Starts the CAD configuration utility. A static constructor first registers an assembly-resolve
 * handler that searches a platform-specific Framework bin folder, so libraries outside the
 * application folder can load. Main then hands off to proxyMain, which runs the role check,
 * confirms that the Framework folder exists four levels above the executable's folder, collects
 * the CAD environment and, on success, initializes the UI toolkit and runs the setup panel.
 * Failures are written to the console and end the run instead of propagating.
 */
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CADConfigUtilityGUI
{
    class CADUtilityApp : CADConfigurationUtility.CadEnvironment
    {

        #region Main()

        /// <summary>
        /// Runs once before Main, so the resolve handler is in place before proxyMain is compiled.
        /// Any exception is printed and swallowed, and startup continues without the extra search
        /// folder.
        /// </summary>
        static CADUtilityApp()
        {
            try
            {
                CADUtilityApp.AddResolveHandler();
                Console.WriteLine("Done AddResolveHandler");
            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception in AddResolveHandler: {0}", exc.ToString());
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            CADUtilityApp.proxyMain(args);
        }


        /// <summary>
        /// NoInlining keeps proxyMain a separate method. The types it names from external
        /// assemblies are then resolved only when it is compiled on its first call, which comes
        /// after the static constructor has registered the resolve handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void proxyMain(string[] args)
        {
            CADConfigurationUtility.InstalledConfiguredPackages installedConfiguredPackages = new CADConfigurationUtility.InstalledConfiguredPackages();
            // The same installedConfiguredPackages object is passed by reference here and later to
            // collectCadEnvironment. This SEConfig is used only to look up localized strings on
            // the security-warning exit.
            CADConfigurationUtility.SEConfig se = new CADConfigurationUtility.SEConfig(false, false, CADUtilityApp.IsProcessRunFromNetworkLocation(), false, ref installedConfiguredPackages);

            try
            {
                // The returned bool is discarded. Only an exception from the check leads to the
                // security warning and early return, and a false result lets startup continue.
                CADUtilityApp.IsCallerAdministrator();
                Console.WriteLine("Done IsCallerAdministrator");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex.Message);
                Console.WriteLine("");
                Console.WriteLine(se.getLocalizedString("SECURITY_WARN"));
                Console.WriteLine(se.getLocalizedString("REF_GUIDE"));
                return;
            }

            String cadIntegrationInstallPath = null;

            try
            {
                cadIntegrationInstallPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Console.WriteLine("Done GetDirectoryName");
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception encountered attempting GetDirectoryName: " + e.ToString());
            }

            // For example, an executable in /opt/x/a/b/c/bin checks /opt/x/Framework/.
            // AddResolveHandler builds its search path from the same base.
            String checkFrameworkInstallPath = cadIntegrationInstallPath + @"/../../../../Framework/";

            if (!System.IO.Directory.Exists(checkFrameworkInstallPath))
            {
                CADConfigurationUtility.SEConfig se2 = new CADConfigurationUtility.SEConfig(false, false, CADUtilityApp.IsProcessRunFromNetworkLocation(), false, ref installedConfiguredPackages);
                Console.WriteLine(se2.getLocalizedString("NO_FRAMEWORK"));
                return;
            }
            CADConfigurationUtility.CadEnvironment cadEnvironment = new CADConfigurationUtility.CadEnvironment();
            try
            {
                // The GUI is built only when collectCadEnvironment returns true. The same
                // cadEnvironment instance is then handed to the panel.
                if (cadEnvironment.collectCadEnvironment(args, ref installedConfiguredPackages, true))
                {
                    try
                    {
                        bool isUnix = false;
                        PlatformID pid = Environment.OSVersion.Platform;
                        if (pid == PlatformID.Unix)
                        {
                            isUnix = true;
                        }

                        if (isUnix)
                        {
                            // The variable is set for this process only, and before Initialize, so
                            // it is already present when the toolkit starts.
                            Environment.SetEnvironmentVariable("MELMEDEX_DISABLE_X11_THREADINIT", "1", EnvironmentVariableTarget.Process);
                        }

                        Melmedex.UI.Toolkit.Application.Initialize();
                    }
                    catch (Exception e)
                    {
                        // A toolkit initialization failure is only logged. The panel is still
                        // created and run afterwards.
                        Console.WriteLine("{0}", e.ToString());
                    }

                    Melmedex.CadInt.CADConfigUtilityGUI.CADSetupTabPanel panel = new Melmedex.CadInt.CADConfigUtilityGUI.CADSetupTabPanel(cadEnvironment);
                    Console.WriteLine("Done creating new CadEnvironment");
                    panel.Run();
                    Console.WriteLine("Run Complete");
                }
                else
                {
                    Console.WriteLine("Failure attempting to get CAD Environment");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception encountered in either collectCadEnvironment or CADSetupTabPanel: " + e.Message);
            }
        }
        #endregion


        #region Utility Code -- should not depend on unavailable third-party libraries
        /// <summary>
        /// A mapped drive is detected through DriveInfo.DriveType. Paths that DriveInfo rejects,
        /// such as UNC paths, fall to the catch block, where a UNC host that differs from this
        /// machine's name (compared upper-cased) counts as remote. For example,
        /// \\buildsrv\tools\bin on machine WS01 gives true, while \\WS01\tools\bin gives false.
        /// </summary>
        internal static bool IsProcessRunFromNetworkLocation()
        {
            String asmLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
                DriveInfo drive = new DriveInfo(asmLocation);
                if (drive.DriveType == DriveType.Network)
                {
                    try
                    {
                        DirectoryInfo runDir = drive.RootDirectory;
                    }
                    catch
                    {
                        // Do nothing.  Accessing the root directory is only a probe of the network drive.
                    }

                    return true;
                }
            }
            catch
            {
                Uri uri = new Uri(asmLocation);
                if (uri.IsUnc && uri.Host.ToUpper() != Environment.MachineName.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the current Windows identity is in either the Power Users or the
        /// Administrators built-in role. SetPrincipalPolicy makes the domain use Windows
        /// principals.
        /// </summary>
        internal static bool IsCallerAdministrator()
        {
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal); ;
            WindowsIdentity windowsCurrent = WindowsIdentity.GetCurrent();
            if (windowsCurrent == null)
            {
                return false;
            }
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(windowsCurrent);
            if (windowsPrincipal == null)
            {
                return false;
            }
            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.PowerUser) || windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return true;
            }
            return false;
        }
        #endregion // Utility Code

        // this function to be called ASAP
        // had to use late binding because need to load these dlls first before AsmResolvEventHandler
        // any reference eh to classes in these dlls will fail early
        private static void AddResolveHandler()
        {
            bool isUnix = false;
            PlatformID pid = Environment.OSVersion.Platform;
            if (pid == PlatformID.Unix)
            {
                isUnix = true;
            }

            String arch;
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so together with the
            // Unix check it picks one of four folder names. For example, a 64-bit process on Linux
            // searches Framework/bin/Linux64.
            if (IntPtr.Size.ToString() == "8")
            {
                if (!isUnix)
                {
                    arch = "Win64";
                }
                else
                {
                    arch = "Linux64";
                }
            }
            else
            {
                if (!isUnix)
                {
                    arch = "Win32";
                }
                else
                {
                    arch = "Linux32";
                }
            }

            String cadIntegrationInstallPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            String searchPath = cadIntegrationInstallPath + @"/../../../../Framework/bin/" + arch;

            // The delegate registered below captures this instance, which keeps its folder list
            // alive. Registration happens even if adding the folder failed, and the handler then
            // finds nothing.
            AssemblyResolveHandler asmResolveHandler = new AssemblyResolveHandler();
            try
            {
                asmResolveHandler.AddSearchDirectory(searchPath);
            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception in asmResolveHandler.AddSearchDirectory for directory: ", asmResolveHandler.ToString());
                Console.WriteLine("{0}", exc.ToString());
            }

            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(asmResolveHandler.AsmResolvEventHandler);
            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception in new ResolveEventHandler");
                Console.WriteLine("{0}", exc.ToString());
            }
        }
    }

    /// <summary>
    /// Class to more specifically set up the search for the appropriate components, which are in
    /// external DLL files.
    /// </summary>
    public class AssemblyResolveHandler
    {
        private List<string> _searchDirectories = new List<string>();

        public Assembly AsmResolvEventHandler(object sender, ResolveEventArgs args)
        {
            // retrieve the name of the component from the AssemblyName variable
            String filename = args.Name.Split(",".ToCharArray())[0] + ".dll";

            Assembly component_from = null;
            foreach (string file in this.LocateAssembly(filename))
            {
                try
                {
                    component_from = Assembly.LoadFrom(file);
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Exception in Loadform:  {0}", exc.ToString());
                }
            }
            return component_from;
        }

        /// <summary>
        /// Returns the existing files with this name, in the order of the search folders. An
        /// exception stops the scan and returns whatever was found so far.
        /// </summary>
        private List<string> LocateAssembly(string filename)
        {
            List<string> located_filenames = new List<string>();
            try
            {
                foreach (string searchDirectory in _searchDirectories)
                {
                    string file_path = Path.Combine(searchDirectory, filename);
                    if (File.Exists(file_path))
                        located_filenames.Add(file_path);
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Exception in LocateAssembly loop:  {0}", exc.ToString());
            }
            return located_filenames;
        }

        public void AddSearchDirectory(string directory)
        {
            _searchDirectories.Add(directory);
        }
    }
}
