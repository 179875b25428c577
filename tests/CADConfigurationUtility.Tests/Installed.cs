using System;
using System.IO;
using System.Reflection;

namespace CADConfigurationUtility.Tests
{
    /// <summary>
    /// For tests that call the programs' classes in this process: the programs' assemblies are not
    /// copied beside the tests but loaded from one private copy of the install tree, so that they
    /// find the install root, the string table and the Framework libraries as they do when run.
    /// Call Use() before a method that names their types is compiled.
    /// </summary>
    public static class Installed
    {
        public static readonly InstallTree Tree = new InstallTree();

        static Installed()
        {
            Environment.SetEnvironmentVariable("HOME", Tree.Home);
            foreach (var variable in Tree.Variables)
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string file = new AssemblyName(args.Name).Name + ".dll";
                foreach (string dir in new[] { Tree.BinDir, Path.Combine(Tree.Root, "Framework", "bin", "Linux64") })
                {
                    foreach (string name in new[] { file, Path.ChangeExtension(file, ".exe") })
                    {
                        if (File.Exists(Path.Combine(dir, name)))
                            return Assembly.LoadFrom(Path.Combine(dir, name));
                    }
                }
                return null;
            };
            AppDomain.CurrentDomain.DomainUnload += (sender, args) => Tree.Dispose(); // xunit runs .NET Framework tests in their own domain, whose end ProcessExit does not see
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Tree.Dispose();
        }

        public static void Use()
        {
        }
    }
}
