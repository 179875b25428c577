/*
 * Starts the console program from fresh trees, some with part of the Framework folder removed. A
 * damaged tree must name what is missing and exit with a nonzero code; an intact one must print
 * the options and exit with 0.
 */
using System.IO;
using Xunit;

namespace CADConfigurationUtility.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutTheFrameworkFolderItSaysWhyAndStops()
        {
            using (var tree = new InstallTree())
            {
                Directory.Delete(Path.Combine(tree.Root, "Framework"), true);
                string output;
                int code = tree.Run(out output, "-HELP");
                Assert.NotEqual(0, code);
                Assert.Contains("Framework/bin/Linux64 does not exist, CAD Configuration Manager cannot continue", output);
                // The help text must not follow the error, so the program stops before handling
                // its options.
                Assert.DoesNotContain("Possible arguments", output);
            }
        }

        [Fact]
        public void WithoutTheUtilitiesLibraryItSaysWhyAndStops()
        {
            using (var tree = new InstallTree())
            {
                // Only the library is deleted, so the Framework folder check passes and the
                // library check is the one that must report.
                File.Delete(Path.Combine(tree.Root, "Framework", "bin", "Linux64", "Melviren.Utilities.dll"));
                string output;
                int code = tree.Run(out output, "-HELP");
                Assert.NotEqual(0, code);
                Assert.Contains("Melviren.Utilities.dll does not exist, CAD Configuration Manager cannot continue", output);
            }
        }

        [Fact]
        public void HelpPrintsTheOptions()
        {
            using (var tree = new InstallTree())
            {
                string output;
                int code = tree.Run(out output, "-HELP");
                Assert.Equal(0, code);
                // Two option lines stand in for the whole list; the run must also finish without
                // printing any exception.
                Assert.Contains("-UG_CONFIG_WB -- NX Plug-In", output);
                Assert.Contains("-UNCONFIGURE -- disable all interfaces", output);
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
