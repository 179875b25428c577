/*
 * Console entry point that hooks assembly resolution to a framework bin folder, then checks
 * prerequisites, reads package state and configures CAD tools. The static constructor runs
 * AddResolveHandler before Main, and Main hands all work to proxyMain2 so that types from the
 * framework folder load only after the handler exists. proxyMain2 derives the same folder as the
 * handler and stops with -1 if it or Melviren.Utilities.dll is missing. It then reads install and
 * configuration data, collects the CAD environment from the arguments, and configures tools only
 * if collection succeeded.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CADConfigurationUtility
{
    class CADConfigUtility
    {
        /// <summary>
        /// A failure while hooking resolution is printed but does not stop the type from
        /// initializing.
        /// </summary>
        static CADConfigUtility()
        {
            try
            {
                AddResolveHandler();
            }
            catch
            {
                Console.WriteLine("Exception caught in AddResolveHandler");
            }
        }

        /// <summary>
        /// NoInlining keeps this body out of Main, so the types it references are resolved when it
        /// is compiled, after the static constructor has registered the resolver.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int proxyMain2(string[] args)
        {
            bool bisLinux = false;
            Console.OutputEncoding = Encoding.UTF8;
            PlatformID platform = System.Environment.OSVersion.Platform;
            if (platform == PlatformID.Unix)
            {
                bisLinux = true;
            }

            String StrWinOrLinux;
            // A pointer size of 8 means a 64-bit process; together with the OS it names the
            // platform folder, so a 64-bit process on Windows gives Win64.
            if (IntPtr.Size == 8)
            {
                if (!bisLinux)
                {
                    StrWinOrLinux = "Win64";
                } 
                else
                {
                    StrWinOrLinux = "Linux64";
                }
            }
            else
            {
                if (!bisLinux)
                {
                    StrWinOrLinux = "Win32";
                }
                else
                {
                    StrWinOrLinux = "Linux32";
                }
            }

            string currDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Four levels above the executable's folder: with the exe in R/a/b/c/d, this is
            // R/Framework/bin/Win64.
            string fmBindir = currDir + @"/../../../../Framework/bin/"+StrWinOrLinux;

            if (!Directory.Exists(fmBindir))
            {
                Console.WriteLine("{0} does not exist, CAD Configuration Manager cannot continue", fmBindir);
                return -1;
            }

            string utilitiesDllPath = fmBindir + @"/Melviren.Utilities.dll";
            if (!File.Exists(utilitiesDllPath))
            {
                Console.WriteLine("{0} does not exist, CAD Configuration Manager cannot continue", utilitiesDllPath);
                return -1;
            }

            
            try
            {
                CADConfigUtility.IsCallerAdministrator();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
                Console.WriteLine("");
                Console.WriteLine("Security settings may need to be modified before configuring CAD.");
                Console.WriteLine("Refer to the MELMEDEX, Inc. Installation Guide for your platform.");
                Console.WriteLine("");
                return -1;
            }

            CadEnvironment CADEnv = new CadEnvironment();
            bool bCadEnvCollected = false;
            InstalledConfiguredPackages packageConfigState = new InstalledConfiguredPackages();

            try
            {
                // Install data is read before the status file; a failure in either is only
                // printed, and the run continues with whatever state was filled.
                packageConfigState.ReadPackageInstallData();
                packageConfigState.ReadConfigurationStatusFile(bisLinux);
            }
            catch (Exception e)
            {
                e.ToString();
                Console.WriteLine("Exception caught in packageConfigState Reads");
            }
            try
            {
                // The state is passed by ref so collection can update it; an exception leaves
                // bCadEnvCollected false, which skips configuration.
                bCadEnvCollected = CADEnv.collectCadEnvironment(args, ref packageConfigState, false);
            }
            catch (Exception e)
            {
                e.ToString();
                Console.WriteLine("Exception caught in collectCadEnvironment");
            }
           
            if (bCadEnvCollected)
            {
               
                try
                {
                    CADEnv.configureCadTools(ref packageConfigState);
                }
                catch (Exception e)
                {
                    e.ToString();
                    Console.WriteLine("Exception caught in configureCadTools");
                    return -1;
                }
            }
            // Returns 0 even when collection fails. The missing-folder and security checks, and an
            // exception out of configuration, yield -1.
            return 0;
        }

        static int Main(string[] args)
        {
            return proxyMain2(args);
        }

        /// <summary>
        /// Sets the app domain's principal policy to Windows principals, then returns true for
        /// members of Power Users or Administrators and false otherwise; exceptions from these
        /// calls reach the caller.
        /// </summary>
        internal static bool IsCallerAdministrator()
        {
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
            if (windowsIdentity == null)
                return false;

            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(windowsIdentity);
            if (windowsPrincipal == null)
                return false;

            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.PowerUser))
                return true;

            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator) == true)
                return true;

            return false;
        }

        /// <summary>
        /// Registers the resolver only when the platform framework folder exists; otherwise nothing
        /// is hooked, and proxyMain2 later reports the missing folder.
        /// </summary>
        static void AddResolveHandler()
        {
            bool bisLinux = false;
            PlatformID platform = System.Environment.OSVersion.Platform;

            if (platform == PlatformID.Unix)
            {
                bisLinux = true;
            }

            String StrWinOrLinux;
            if (IntPtr.Size == 8)
            {
                if (!bisLinux)
                {
                    StrWinOrLinux = "Win64";
                }
                else
                {
                    StrWinOrLinux = "Linux64";
                }
            }
            else
            {
                if (!bisLinux)
                {
                    StrWinOrLinux = "Win32";
                }
                else
                {
                    StrWinOrLinux = "Linux32";
                }
            }

            string currDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Must match the folder computed in proxyMain2, because that method checks the same
            // folder the resolver searches.
            string fmBindir = currDir + @"/../../../../Framework/bin/" + StrWinOrLinux;

            if (Directory.Exists(fmBindir))
            {
                var resolver = new AssemblyResolveHandler();
                resolver.AddSearchDirectory(fmBindir);
                AppDomain.CurrentDomain.AssemblyResolve += resolver.AsmResolvEventHandler;
            }

        }

    }//end of class 


}
