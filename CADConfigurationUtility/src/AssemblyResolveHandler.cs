/*
 * Resolves assemblies the runtime cannot find by looking for "<simple name>.dll" in registered
 * directories, checked in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace CADConfigurationUtility
{
    public class AssemblyResolveHandler
    {
        List<string> _searchDirectories = new List<string>();

        public Assembly AsmResolvEventHandler(Object sender, ResolveEventArgs args)
        {
            string filename = args.Name.Split(",".ToCharArray())[0] + ".dll";
            Assembly asm = null;
            // Each match that loads replaces asm, so the last loadable match wins; null comes back
            // when no file matches or none loads.
            foreach (string fullpath in LocateAssembly(filename))
            {
                try
                {
                    asm = Assembly.LoadFrom(fullpath);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            return asm;
        }

        List<string> LocateAssembly(string filename)
        {
            List<string> matches = new List<string>();
            foreach (string searchDir in _searchDirectories)
            {
                string fullpath = Path.Combine(searchDir, filename);
                if (File.Exists(fullpath))
                {
                    matches.Add(fullpath);
                }
            }
            return matches;
        }

        public void AddSearchDirectory(string directory)
        {
            _searchDirectories.Add(directory);
        }
    }

}
