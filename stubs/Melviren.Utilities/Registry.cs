// Stand-in for the registry of the maker's utilities library (Melviren.Utilities.dll): keys are read
// from the registry XML files (KEYS/KEY ObjectName/.../VALUES/VALUE ObjectName Value) that the
// programs write into the install's commonfiles/registry/<platform> folder, the per-user folder,
// and the append/ folder of each. Only the members the programs call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Melmedex.Utilities.Registry
{
    public class RegistryException : Exception
    {
        public RegistryException(string message) : base(message)
        {
        }
    }

    public class RegistryKey
    {
        private readonly string path;
        private readonly List<XmlElement> keyNodes;

        internal RegistryKey(string path, List<XmlElement> keyNodes)
        {
            this.path = path;
            this.keyNodes = keyNodes;
        }

        /// <summary>The value's text, or null when no file that holds the key names the value.</summary>
        public object GetValue(string name)
        {
            foreach (XmlElement key in keyNodes)
            {
                foreach (XmlNode node in key.SelectNodes("VALUES/VALUE"))
                {
                    XmlElement value = (XmlElement)node;
                    if (string.Equals(value.GetAttribute("ObjectName"), name, StringComparison.OrdinalIgnoreCase))
                        return value.GetAttribute("Value");
                }
            }
            return null;
        }

        public string GetStringValue(string name)
        {
            object value = GetValue(name);
            if (value == null)
                throw new RegistryException("Value " + name + " not found in " + path);
            return (string)value;
        }
    }

    public static class Registry
    {
        /// <summary>The per-user registry folder, ending in a separator.</summary>
        public static string UserFileFolder
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string release = ApplicationConfiguration.DefaultConfiguration.VersionInfo.DirectoryString;
                return Path.Combine(Path.Combine(home, ".melmedex"), release) + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>The install's shared registry folder: commonfiles/registry/&lt;platform&gt; of the root three folders above this library.</summary>
        private static string SharedFileFolder
        {
            get
            {
                string root = Path.Combine(Path.GetDirectoryName(typeof(Registry).Assembly.Location), "../../..");
                return Path.Combine(Path.Combine(Path.Combine(root, "commonfiles"), "registry"), ApplicationConfiguration.DefaultConfiguration.MelmedexPlatform);
            }
        }

        public static RegistryKey OpenKey(string path)
        {
            RegistryKey key = TryOpenKey(path);
            if (key == null)
                throw new RegistryException("Key " + path + " not found");
            return key;
        }

        /// <summary>The key, or null when no registry file holds it. User files are searched before shared ones, appends before bases.</summary>
        public static RegistryKey TryOpenKey(string path)
        {
            string[] names = path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            List<XmlElement> found = new List<XmlElement>();
            foreach (string folder in new string[] { Path.Combine(UserFileFolder, "append"), UserFileFolder, Path.Combine(SharedFileFolder, "append"), SharedFileFolder })
            {
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder))
                {
                    if (!file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        continue;
                    XmlElement key = FindKey(file, names);
                    if (key != null)
                        found.Add(key);
                }
            }
            return found.Count == 0 ? null : new RegistryKey(path, found);
        }

        private static XmlElement FindKey(string file, string[] names)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(file);
            }
            catch (Exception)
            {
                return null;
            }
            // Each level of the path is a KEY inside the KEYS of the level above; the document itself holds the top KEYS.
            XmlNode level = doc;
            foreach (string name in names)
            {
                XmlNode next = null;
                foreach (XmlNode node in level.SelectNodes("KEYS/KEY"))
                {
                    if (string.Equals(((XmlElement)node).GetAttribute("ObjectName"), name, StringComparison.OrdinalIgnoreCase))
                    {
                        next = node;
                        break;
                    }
                }
                if (next == null)
                    return null;
                level = next;
            }
            return level as XmlElement;
        }
    }
}
