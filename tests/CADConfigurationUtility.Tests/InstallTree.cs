using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CADConfigurationUtility.Tests
{
    /// <summary>
    /// A private copy of the built install tree (out/v231) with its own HOME and Mono registry,
    /// in which the programs are run as their users run them.
    /// </summary>
    public sealed class InstallTree : IDisposable
    {
        public readonly string Top;
        public readonly string Root;
        public readonly string Home;
        public readonly string BinDir;
        /// <summary>A copy of the stand-in NX install (stubs/nx).</summary>
        public readonly string Nx;
        /// <summary>Environment variables set for each run besides HOME and MONO_REGISTRY_PATH.</summary>
        public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
        private bool asNormalUser;

        public InstallTree()
        {
            string built = typeof(InstallTree).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "InstallRoot").Value;
            Top = Path.Combine(Path.GetTempPath(), "cadcfg-" + Guid.NewGuid().ToString("N"));
            Root = Path.Combine(Top, "v231");
            Home = Path.Combine(Top, "home");
            BinDir = Path.Combine(Root, "aisol", "CADIntegration", "bin", "linx64");
            Nx = Path.Combine(Top, "nx");
            Copy(built, Root);
            Copy(Path.Combine(built, "../../stubs/nx"), Nx);
            Directory.CreateDirectory(Home);
            // As in an NX user's shell; without it a run asks aisol/.workbench and logs that to /tmp.
            Variables["UGII_BASE_DIR"] = Nx;
            // Where a run keeps the previous log; without it that goes to /tmp.
            Variables["TEMP"] = Top;
        }

        /// <summary>
        /// Later runs are made as the unprivileged user nobody (the tests run as root, whom Mono
        /// counts as Administrator); the tree is made writable for it.
        /// </summary>
        public void RunAsNormalUser()
        {
            using (Process chmod = Process.Start("chmod", "-R a+rwX \"" + Top + "\""))
                chmod.WaitForExit();
            asNormalUser = true;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Starts one of the programs of this tree with this tree's HOME, Mono registry, TEMP and Variables.</summary>
        public ProcessStartInfo StartInfo(string program, params string[] args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(BinDir, program) + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Home, "mono-registry");
            foreach (KeyValuePair<string, string> variable in Variables)
                info.EnvironmentVariables[variable.Key] = variable.Value;
            if (asNormalUser)
            {
                info.Arguments = "--reuid=nobody --regid=nogroup --clear-groups mono " + info.Arguments;
                info.FileName = "setpriv";
            }
            return info;
        }

        /// <summary>Runs the console program with the arguments; returns its exit code and its output.</summary>
        public int Run(out string output, params string[] args)
        {
            ProcessStartInfo info = StartInfo("CADConfigurationUtility.exe", args);
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Top, true); } catch (IOException) { }
        }
    }
}
