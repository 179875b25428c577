using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using CADConfigurationUtility;
using Melmedex.UI.Toolkit;
using WF = System.Windows.Forms;

namespace CADConfigurationUtility.Tests
{
    /// <summary>
    /// The GUI's tab panel in Installed.Tree, built by the program's own classes as
    /// CADUtilityApp.proxyMain builds it and run (window and message loop) on a thread of its own.
    /// A test acts on it through On, which runs on that thread. Message boxes are answered with
    /// Answer and their texts kept in Messages. Needs a display (Xvfb).
    /// </summary>
    internal sealed class Gui : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        public CadEnvironment Environment;
        private readonly Type panelType = Type.GetType("Melmedex.CadInt.CADConfigUtilityGUI.CADSetupTabPanel, CADConfigUtilityGUI", true);
        private readonly ManualResetEvent ended = new ManualResetEvent(false);
        private object panel;

        /// <summary>
        /// One thread runs every window of the test run in turn: WinForms under Mono posts the quit
        /// message to the thread that first opened the display, so a later window on another thread
        /// would never see its loop end.
        /// </summary>
        private static readonly BlockingCollection<Action> uiWork = StartUiThread();

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.Start();
            return work;
        }

        public Gui()
        {
            MessageBox.Answer = text => { Messages.Add(text); return Answer; };
            var shown = new ManualResetEvent(false);
            uiWork.Add(() =>
            {
                try
                {
                    var packages = new InstalledConfiguredPackages();
                    Environment = new CadEnvironment();
                    Environment.collectCadEnvironment(new string[0], ref packages, true);
                    Application.Initialize();
                    panel = Activator.CreateInstance(panelType, Environment);
                    EventHandler idle = null;
                    idle = (sender, args) => { WF.Application.Idle -= idle; shown.Set(); };
                    WF.Application.Idle += idle;
                    panelType.GetMethod("Run").Invoke(panel, null);
                }
                finally
                {
                    ended.Set();
                }
            });
            if (!shown.WaitOne(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("the GUI window did not come up");
        }

        public WF.Form Window
        {
            get { return (WF.Form)Field<Window>("_win").Native; }
        }

        /// <summary>Whether the message loop has ended (Application.Quit).</summary>
        public bool Ended(int milliseconds = 10000)
        {
            return ended.WaitOne(milliseconds);
        }

        public T Field<T>(string name)
        {
            return (T)panelType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        }

        public void On(Action action)
        {
            Window.Invoke(action);
        }

        public T On<T>(Func<T> func)
        {
            return (T)Window.Invoke(func);
        }

        /// <summary>Clicks the button as a user does; a button the user cannot reach is not clicked.</summary>
        public void Click(string button)
        {
            On(() => ((WF.Button)Field<Button>(button).Native).PerformClick());
        }

        public void Check(string checkBox)
        {
            On(() => ((WF.CheckBox)Field<CheckBox>(checkBox).Native).Checked = true);
        }

        public string Output
        {
            get { return On(() => Field<ShellStyleTextBox>("_textArea").Text); }
        }

        public int Tab
        {
            get { return On(() => Field<TabControl>("_cadTabControl").SelectedIndex); }
        }

        public void Dispose()
        {
            if (!ended.WaitOne(0))
                On(() => Application.Quit());
            ended.WaitOne();
            MessageBox.Answer = null;
            FolderBrowserDialog.Choose = null;
        }
    }
}
