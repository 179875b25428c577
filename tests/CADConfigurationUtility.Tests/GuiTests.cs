/*
 * Drives the configuration GUI through a Gui object. Each test opens a window, reads private
 * fields by name with gui.Field, ticks boxes and clicks buttons. It then checks the tab index, the
 * Output text and the texts in gui.Messages. Expected texts come from the program's own string
 * table, so wording changes in the table do not break the assertions. Every test here shares the
 * one tree held by Installed. Tests that write into it undo their writes in finally blocks,
 * because later tests see the same folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Melmedex.UI.Toolkit;
using Xunit;
using WF = System.Windows.Forms;

namespace CADConfigurationUtility.Tests
{
    /// <summary>The GUI's jobs, driven through its own window under Xvfb (see Gui).</summary>
    public class GuiTests
    {
        public GuiTests()
        {
            // Touching Installed runs its static constructor before any test method that names the
            // program's types is compiled. That way SEConfig, CADConfig and the form classes
            // resolve from the tree's bin folder.
            Installed.Use();
        }

        /// <summary>
        /// Reads the key through the window's own _cadConfig object, so the expected text is looked
        /// up in the same table the form itself uses.
        /// </summary>
        private static string Text(Gui gui, string key)
        {
            return gui.Field<SEConfig>("_cadConfig").getLocalizedString(key);
        }

        [Fact]
        public void TheWindowOpensWithItsTitleHelpMenuAndFiveTabs()
        {
            using (var gui = new Gui())
            {
                // The captions are read from the WinForms TabControl behind the toolkit wrapper
                // and trimmed. Three are fixed product names; the first and last come from the
                // string table.
                Assert.Equal(new[] { Text(gui, "CAD_TAB"), "Creo Parametric", "NX", "Teamcenter", Text(gui, "CAD_CONFIG") },
                    gui.On(() => ((WF.TabControl)gui.Field<TabControl>("_cadTabControl").Native).TabPages.Cast<WF.TabPage>().Select(p => p.Text.Trim()).ToArray()));
                Assert.True(gui.On(() => gui.Window.Visible));
                Assert.StartsWith(Text(gui, "TITLE"), gui.On(() => gui.Window.Text));
                Assert.Contains("2023 R1", gui.On(() => gui.Window.Text));
                // WinForms treats a leading ampersand in a menu caption as the access-key mark, so
                // the raw Text of the first main-menu item is the help caption with & in front.
                Assert.Equal("&" + Text(gui, "HELP_MENU"), gui.On(() => gui.Window.MainMenuStrip.Items[0].Text));
            }
        }

        [Fact]
        public void OnUnixNxAndCatiaV5CanBeChosenAndNextAndBackLeadThroughTheNxTab()
        {
            using (var gui = new Gui())
            {
                // Lists every product check box of the first tab. Only the two named in the
                // assertion may be enabled in this run, so any change to which products are
                // offered shows up here.
                string[] boxes = { "_acadCheckBox", "_catia4CheckBox", "_catia5CheckBox", "_catia6CheckBox", "_osdmCheckBox", "_peCheckBox", "_aiCheckBox", "_jtOpenCheckBox", "_nxCheckBox", "_seCheckBox", "_spaceClaimCheckBox", "_swCheckBox", "_tcCheckBox" };
                Assert.Equal(new[] { "_catia5CheckBox", "_nxCheckBox" }, boxes.Where(box => gui.On(() => gui.Field<CheckBox>(box).Enabled)).ToArray());
                gui.Check("_catia5CheckBox");
                gui.Check("_nxCheckBox");
                // With CATIA V5 and NX ticked, Next lands on tab index 2, the NX tab.
                gui.Click("_cadSelNextBtn");
                Assert.Equal(2, gui.Tab);

                string nx = Path.Combine(Installed.Tree.Top, "nx");
                // Choose is given a function that ignores its start folder and returns the NX
                // copy. The assertion then expects Browse to put exactly that path in the text
                // box.
                FolderBrowserDialog.Choose = start => nx;
                gui.Click("_browseNXInstallPoint");
                Assert.Equal(nx, gui.On(() => gui.Field<Melmedex.UI.Toolkit.TextBox>("_nxInstallPointText").Text));

                // The NX tab's Back button has no field the test can name. It is found among the
                // buttons of the page's first child control by a caption starting with "<<", and
                // it leads back to tab 0.
                gui.On(() => ((WF.TabControl)gui.Field<TabControl>("_cadTabControl").Native).TabPages[2].Controls[0].Controls.OfType<WF.Button>().First(b => b.Text.StartsWith("<<")).PerformClick());
                Assert.Equal(0, gui.Tab);
                gui.Click("_cadSelNextBtn");
                // The text box still holds the valid folder chosen above, so Next on the NX tab
                // goes to tab 4 and shows no message.
                gui.Click("_nxNextBtn");
                Assert.Equal(4, gui.Tab);
                Assert.Empty(gui.Messages);
                // Back from tab 4 returns to the NX tab, not to the first tab.
                gui.Click("_backBtn");
                Assert.Equal(2, gui.Tab);
            }
        }

        [Fact]
        public void NextOnTheNxTabWarnsOfAnInvalidFolder()
        {
            using (var gui = new Gui())
            {
                gui.Check("_nxCheckBox");
                gui.Click("_cadSelNextBtn");
                // The path is set straight into the text box, bypassing Browse. The folder does
                // not exist under HOME, so Next must raise exactly one INVALID_DIR message.
                gui.On(() => gui.Field<Melmedex.UI.Toolkit.TextBox>("_nxInstallPointText").Text = Path.Combine(Installed.Tree.Home, "no-such-nx"));
                gui.Click("_nxNextBtn");
                Assert.Equal(new[] { Text(gui, "INVALID_DIR") }, gui.Messages);
            }
        }

        [Fact]
        public void ConfigureUnconfigureAndUninstallShowTheirResults()
        {
            // Root counts as Administrator, so NX is configured on an admin install, into the shared folder.
            string privilege = Path.Combine(Installed.Tree.Root, "commonfiles", "tools", "linx64", "uninstallPriv.txt");
            // The marker file lands in the tree shared by every test in the process, so the
            // finally block deletes it; otherwise later tests would find it there.
            Directory.CreateDirectory(Path.GetDirectoryName(privilege));
            File.WriteAllText(privilege, "Admin");
            // Whether NX counts as configured is judged by its software file in the shared append
            // folder, the one an admin install writes to.
            Func<bool> configured = () => File.Exists(Path.Combine(Installed.Tree.Root, "commonfiles", "registry", "linx64", "append", "NX.Software.XML"));
            try
            {
                using (var gui = new Gui())
                {
                    // After each button click, Output must equal the environment's
                    // ConfigurationResults followed by four newlines, compared as a whole string.
                    Func<string> results = () => gui.Environment.ConfigurationResults + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine;
                    gui.Check("_nxCheckBox");
                    gui.Click("_cadSelNextBtn");
                    gui.On(() => gui.Field<Melmedex.UI.Toolkit.TextBox>("_nxInstallPointText").Text = Path.Combine(Installed.Tree.Top, "nx"));
                    gui.Click("_nxNextBtn");
                    Assert.Equal(4, gui.Tab);

                    gui.Click("_configureBtn");
                    Assert.True(configured());
                    Assert.Equal(results(), gui.Output);
                    Assert.Contains("NX  Workbench PlugIn" + Text(gui, "CONFIG_SUCCESS"), gui.Output);

                    gui.Click("_unconfigureBtn");
                    Assert.False(configured());
                    Assert.Equal(results(), gui.Output);
                    Assert.Contains("NX  Workbench PlugIn" + Text(gui, "UNCONFIG_SUCCESS"), gui.Output);

                    gui.Click("_configureBtn");
                    // With Answer set to No, Uninstall leaves the NX configuration in place. With
                    // Yes it removes it. Both clicks show UNINSTALL_WARN, which is why two
                    // messages are expected.
                    gui.Answer = DialogResult.No;
                    gui.Click("_uninstallBtn");
                    Assert.True(configured());
                    gui.Answer = DialogResult.Yes;
                    gui.Click("_uninstallBtn");
                    Assert.False(configured());
                    Assert.Equal(results(), gui.Output);
                    Assert.Equal(new[] { Text(gui, "UNINSTALL_WARN"), Text(gui, "UNINSTALL_WARN") }, gui.Messages);
                }
            }
            finally
            {
                File.Delete(privilege);
            }
        }

        [Fact]
        public void LogFileShowsTheLogHelpOpensThePageInTheBrowserAndExitAsksFirst()
        {
            string browser = Path.Combine(Installed.Tree.Home, "browser");
            string opened = Path.Combine(Installed.Tree.Home, "opened");
            // The script writes whatever arguments it is started with into the opened file. The
            // test later reads the help path from that file.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$@\" > " + opened + "\n");
            // chmod +x is needed because a file written with WriteAllText is not executable, and
            // the script could not be started without it.
            Process.Start("chmod", "+x " + browser).WaitForExit();
            using (var gui = new Gui())
            {
                gui.Check("_catia5CheckBox");
                gui.Click("_cadSelNextBtn");
                string log = Path.Combine(Installed.Tree.Top, "CADConfigurationMgr.log");
                // A line is appended first so the log is never empty. Output is compared with the
                // whole file, read again after the click.
                File.AppendAllText(log, "an earlier configuration" + Environment.NewLine);
                gui.Click("_logFileBtn");
                Assert.Equal(File.ReadAllText(log), gui.Output);

                Environment.SetEnvironmentVariable("BROWSER", browser);
                try
                {
                    // Help is the first entry in the drop-down of the first main-menu item.
                    gui.On(() => ((WF.ToolStripMenuItem)gui.Window.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick());
                    // The script runs outside the test's control, so the test polls for its file
                    // up to 100 times at 100 ms each, about 10 seconds, before reading it.
                    for (int i = 0; i < 100 && !File.Exists(opened); i++)
                        Thread.Sleep(100);
                    // Trim drops the newline echo appends, and GetFullPath normalises the path the
                    // script received so it compares equal to the combined one.
                    Assert.Equal(Path.Combine(Installed.Tree.Root, "commonfiles", "help", "en-us", "cadmgmthlp.html"), Path.GetFullPath(File.ReadAllText(opened).Trim()));
                }
                finally
                {
                    // BROWSER is cleared even on failure, so later tests in the process do not
                    // inherit it.
                    Environment.SetEnvironmentVariable("BROWSER", null);
                }

                gui.Answer = DialogResult.No;
                // With No, the window must still be open after Ended(500). With Yes it must end.
                // Each click asks once with QUIT_MSG.
                gui.Click("_exitBtn");
                Assert.False(gui.Ended(500));
                gui.Answer = DialogResult.Yes;
                gui.Click("_exitBtn");
                Assert.True(gui.Ended());
                Assert.Equal(new[] { Text(gui, "QUIT_MSG"), Text(gui, "QUIT_MSG") }, gui.Messages);
            }
        }

        [Fact]
        public void TheTeamcenterTabShowsTheDiscriminatorRegisteredForThisRelease()
        {
            // Registered as the Teamcenter configuration writes it, into the user's registry folder.
            Assert.True(new CADConfig().createMelvirenRegistryXML2(null, false, "Teamcenter", eSupportedCADTypes.TeamCenter, false, false, false, "Teamcenter", "SiteDiscriminator", true));
            try
            {
                using (var gui = new Gui())
                {
                    // The window reads the registered discriminator back when it opens, so the
                    // text box must show the value written above.
                    Assert.Equal("SiteDiscriminator", gui.On(() => gui.Field<Melmedex.UI.Toolkit.TextBox>("_tcDescriminatorText").Text));
                }
            }
            finally
            {
                // The registry file went to the user folder under the shared tree's HOME. It is
                // removed here so later windows do not pick up the discriminator.
                File.Delete(Path.Combine(Melmedex.Utilities.Registry.Registry.UserFileFolder, "append", "TeamCenter.Software.XML"));
            }
        }

        [Fact]
        public void TheExeStartsAndShowsItsWindowUntilClosed()
        {
            // A fresh InstallTree runs the real exe as its own process, so nothing from the
            // in-process shared tree carries over.
            using (var tree = new InstallTree())
            {
                ProcessStartInfo info = tree.StartInfo("CADConfigUtilityGUI.exe");
                var output = new StringBuilder();
                using (Process process = Process.Start(info))
                {
                    // Standard output and error are gathered into one builder. The lock is needed
                    // because the two handlers can run at the same time.
                    process.OutputDataReceived += (sender, args) => { lock (output) output.AppendLine(args.Data); };
                    process.ErrorDataReceived += (sender, args) => { lock (output) output.AppendLine(args.Data); };
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // A GUI that stays up is what the test wants. If the process is still running
                    // after 8 seconds it is killed; if it exited early, the test fails and shows
                    // the collected output.
                    bool exited = process.WaitForExit(8000);
                    if (!exited)
                        process.Kill();
                    // The untimed WaitForExit also waits for the asynchronous readers to reach end
                    // of stream, so output is complete before it is checked.
                    process.WaitForExit();
                    Assert.False(exited, output.ToString());
                }
                // The log marker must be present, and no line may mention an exception or a
                // problem.
                Assert.Contains("Done creating new CadEnvironment", output.ToString());
                Assert.DoesNotContain("Exception", output.ToString());
                Assert.DoesNotContain("Problem", output.ToString());
            }
        }
    }
}
