/*
 * Runs the console CADConfigurationUtility.exe with command-line switches in a fresh InstallTree
 * per test. Each test checks the exit code, the printed output, the registry XML files left
 * behind, and the Configured attribute of the NX entry in the status file. Most tests run as
 * nobody, through NormalUserTree, so files go under the tree's HOME. Two tests run as root, and
 * one of them adds the admin marker file so NX goes to the shared folder. Each tree is a temporary
 * copy deleted at the end, so the only state tests share is the /tmp status file, which its test
 * clears before and after.
 */
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

namespace CADConfigurationUtility.Tests
{
    /// <summary>
    /// The Linux configuration jobs, run as their users run them: a normal user (nobody), whose
    /// registry files go to ~/.melmedex/v231/append, and root on an admin install, whose go to the
    /// install's shared commonfiles/registry/linx64/append.
    /// </summary>
    public class LinuxJobsTests
    {
        /// <summary>
        /// The whole tree is made writable first, and every later Run on it goes through setpriv as
        /// nobody.
        /// </summary>
        private static InstallTree NormalUserTree()
        {
            var tree = new InstallTree();
            tree.RunAsNormalUser();
            return tree;
        }

        /// <summary>
        /// Where a normal user's run writes registry files: under the tree's own HOME.
        /// </summary>
        private static string UserAppend(InstallTree tree, string file)
        {
            return Path.Combine(tree.Home, ".melmedex", "v231", "append", file);
        }

        /// <summary>
        /// Where an admin install's run writes them: inside the copied install.
        /// </summary>
        private static string SharedAppend(InstallTree tree, string file)
        {
            return Path.Combine(tree.Root, "commonfiles", "registry", "linx64", "append", file);
        }

        /// <summary>
        /// A missing NX element gives a null node, and GetAttribute then throws. The test fails
        /// instead of reading an empty value.
        /// </summary>
        private static string NxConfiguredInStatusFile(InstallTree tree)
        {
            var status = new XmlDocument();
            status.Load(Path.Combine(tree.Root, "commonfiles", "CAD", "CADConfigurationInfo.XML"));
            return ((XmlElement)status.SelectSingleNode("//WBCADTools/NX")).GetAttribute("Configured");
        }

        [Fact]
        public void NxPlugInIsConfiguredWithTheLogAndTheStatusFile()
        {
            using (InstallTree tree = NormalUserTree())
            {
                string output;
                // The NX folder is passed as a switch here, on top of the UGII_BASE_DIR variable
                // the tree already sets.
                Assert.Equal(0, tree.Run(out output, "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx));
                Assert.Contains("NX  Workbench PlugIn configured successfully", output);
                Assert.True(File.Exists(UserAppend(tree, "NX.Software.XML")));
                // ug_inspect's version line (NX 10) picks the reader library.
                Assert.Contains("/aisol/dll/linx64/libdsug100readercom.so", File.ReadAllText(UserAppend(tree, "NX.Component.XML")));
                // A run as nobody must leave the shared append folder untouched.
                Assert.False(File.Exists(SharedAppend(tree, "NX.Software.XML")));
                Assert.Contains("Current User:           nobody", File.ReadAllText(Path.Combine(tree.Top, "CADConfigurationMgr.log")));
                Assert.Equal("True", NxConfiguredInStatusFile(tree));
                // The argument file is written only when MELVIREN_GENERATE_CCM_ARGSFILE asks for it.
                Assert.False(File.Exists(Path.Combine(tree.Top, "CADConfigurationMgr_InputArguments.log")));
            }
        }

        [Fact]
        public void NxIsFoundFromTheWorkbenchScriptsAssignmentNotFromAComment()
        {
            using (InstallTree tree = NormalUserTree())
            {
                // Removing the variable leaves the .workbench script as the only source. Its
                // comment line names another folder, so success shows that the assignment line,
                // not the comment, was read.
                tree.Variables.Remove("UGII_BASE_DIR");
                File.WriteAllText(Path.Combine(tree.Root, "aisol", ".workbench"),
                    "# NX 8 was at UGII_BASE_DIR=/opt/nx8\nUGII_BASE_DIR=" + tree.Nx + "\nexport UGII_BASE_DIR\n");
                string output;
                Assert.Equal(0, tree.Run(out output, "-UG_CONFIG_WB"));
                Assert.Contains("NX  Workbench PlugIn configured successfully", output);
                Assert.True(File.Exists(UserAppend(tree, "NX.Software.XML")));
            }
        }

        [Fact]
        public void NxVersionIsReadFromAVerboseUgInspectAndUnderACommaDecimalLocale()
        {
            using (InstallTree tree = NormalUserTree())
            {
                // More output than a pipe holds before the version line.
                File.WriteAllText(Path.Combine(tree.Nx, "ugii", "ug_inspect"),
                    "#!/bin/sh\nyes \"NX library path listing\" 2>/dev/null | head -c 100000\necho \"NX 10.0 version\"\n");
                // The run must still succeed after the long listing. Below, it is repeated under a
                // German locale, where the decimal separator is a comma, and must choose the same
                // reader library for version 10.0.
                string output;
                Assert.Equal(0, tree.Run(out output, "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx));
                Assert.Contains("NX  Workbench PlugIn configured successfully", output);

                // LANG goes into Variables, so only runs from here on see it.
                tree.Variables["LANG"] = "de_DE.UTF-8";
                Assert.Equal(0, tree.Run(out output, "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx));
                Assert.Contains("NX  Workbench PlugIn configured successfully", output);
                Assert.Contains("/aisol/dll/linx64/libdsug100readercom.so", File.ReadAllText(UserAppend(tree, "NX.Component.XML")));
            }
        }

        [Fact]
        public void NxFolderWithoutSchemaIsNotConfigured()
        {
            using (InstallTree tree = NormalUserTree())
            {
                string output;
                // HOME has no ugii/ugschema. The run reports that NX was not found, still exits
                // with 0, and records False in the status file.
                Assert.Equal(0, tree.Run(out output, "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Home));
                Assert.Contains("NX  Workbench PlugIn not configured -- the NX installation was not found", output);
                Assert.Contains(tree.Home + "/ugii/ugschema does not exist", File.ReadAllText(Path.Combine(tree.Top, "CADConfigurationMgr.log")));
                Assert.False(File.Exists(UserAppend(tree, "NX.Software.XML")));
                Assert.Equal("False", NxConfiguredInStatusFile(tree));
            }
        }

        [Fact]
        public void CatiaV5ReaderIsConfigured()
        {
            using (InstallTree tree = NormalUserTree())
            {
                string output;
                // The CATIA reader needs no NX folder. It writes both a Datakit component file and
                // a CatiaV5 software file.
                Assert.Equal(0, tree.Run(out output, "-CATIA_READER"));
                Assert.Contains("CATIAV5 Workbench Reader configured successfully", output);
                Assert.True(File.Exists(UserAppend(tree, "Datakit.Component.XML")));
                Assert.True(File.Exists(UserAppend(tree, "CatiaV5.Software.XML")));
            }
        }

        [Fact]
        public void StlReaderIsConfigured()
        {
            using (InstallTree tree = NormalUserTree())
            {
                string output;
                Assert.Equal(0, tree.Run(out output, "-STL_CONFIG"));
                Assert.Contains("STL Workbench Reader configured successfully", output);
                Assert.True(File.Exists(UserAppend(tree, "STL.Software.XML")));
            }
        }

        [Fact]
        public void UnconfigureSpecifiedRemovesTheProductsSoftwareFile()
        {
            using (InstallTree tree = NormalUserTree())
            {
                string output;
                // This run's exit code is not checked; its file is. Unconfiguring needs the same
                // NX switches again.
                tree.Run(out output, "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx);
                Assert.True(File.Exists(UserAppend(tree, "NX.Software.XML")));
                Assert.Equal(0, tree.Run(out output, "-UNCONFIGURE_SPECIFIED", "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx));
                Assert.Contains("NX  Workbench PlugIn unconfigured successfully", output);
                Assert.False(File.Exists(UserAppend(tree, "NX.Software.XML")));
                Assert.Equal("False", NxConfiguredInStatusFile(tree));
            }
        }

        [Fact]
        public void UninstallUnconfiguresWhatTheStatusFileRecords()
        {
            using (InstallTree tree = NormalUserTree())
            {
                string output;
                // No NX switch is given; the tree's UGII_BASE_DIR variable points the run at the
                // NX copy. -UNCONFIGURE then works only from what the status file records.
                tree.Run(out output, "-UG_CONFIG_WB");
                Assert.Equal("True", NxConfiguredInStatusFile(tree));
                Assert.Equal(0, tree.Run(out output, "-UNCONFIGURE"));
                Assert.Contains("NX  Workbench PlugIn unconfigured successfully", output);
                Assert.False(File.Exists(UserAppend(tree, "NX.Software.XML")));
                Assert.Equal("False", NxConfiguredInStatusFile(tree));
            }
        }

        [Fact]
        public void UninstallReadsTheStatusFileSavedInTmpWhenTheSharedOneCannotBeWritten()
        {
            // The tree starts as root, so the first run creates the shared status file as root.
            // chmod 644 then leaves it unwritable for nobody.
            using (var tree = new InstallTree())
            {
                string output, shared = Path.Combine(tree.Root, "commonfiles", "CAD", "CADConfigurationInfo.XML");
                tree.Run(out output, "-STL_CONFIG");
                tree.RunAsNormalUser();
                using (Process chmod = Process.Start("chmod", "644 \"" + shared + "\""))
                    chmod.WaitForExit();
                // /tmp lies outside the tree, so a copy left by an earlier run is removed first
                // and again in finally.
                File.Delete("/tmp/CADConfigurationInfo.XML");
                try
                {
                    tree.Run(out output, "-UG_CONFIG_WB");
                    // nobody cannot update the shared file, so it still reads False. The uninstall
                    // below must therefore find NX through the copy kept in /tmp and still remove
                    // the user's NX file.
                    Assert.Equal("False", NxConfiguredInStatusFile(tree));
                    Assert.Equal(0, tree.Run(out output, "-UNCONFIGURE"));
                    Assert.Contains("NX  Workbench PlugIn unconfigured successfully", output);
                    Assert.False(File.Exists(UserAppend(tree, "NX.Software.XML")));
                }
                finally
                {
                    File.Delete("/tmp/CADConfigurationInfo.XML");
                }
            }
        }

        [Fact]
        public void RootOnAnAdminInstallConfiguresAndUnconfiguresNxInTheSharedFolder()
        {
            using (var tree = new InstallTree())
            {
                    // This test stays as root. The marker file holding Admin makes this an admin
                    // install, so files go to the shared append folder and HOME never gets a
                    // .melmedex folder.
                    Directory.CreateDirectory(Path.Combine(tree.Root, "commonfiles", "tools", "linx64"));
                File.WriteAllText(Path.Combine(tree.Root, "commonfiles", "tools", "linx64", "uninstallPriv.txt"), "Admin");
                string output;
                Assert.Equal(0, tree.Run(out output, "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx));
                Assert.Contains("NX  Workbench PlugIn configured successfully", output);
                Assert.True(File.Exists(SharedAppend(tree, "NX.Software.XML")));
                Assert.True(File.Exists(SharedAppend(tree, "NX.Component.XML")));
                Assert.False(Directory.Exists(Path.Combine(tree.Home, ".melmedex")));
                Assert.Equal(0, tree.Run(out output, "-UNCONFIGURE_SPECIFIED", "-UG_CONFIG_WB", "-UGII_BASE_DIR", tree.Nx));
                Assert.Contains("NX  Workbench PlugIn unconfigured successfully", output);
                Assert.False(File.Exists(SharedAppend(tree, "NX.Software.XML")));
                Assert.Equal("False", NxConfiguredInStatusFile(tree));
            }
        }
    }
}
