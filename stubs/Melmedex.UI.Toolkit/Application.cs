// Stand-in for the application, event, cursor and screen types of the maker's UI toolkit
// (Melmedex.UI.Toolkit.dll), written on System.Windows.Forms; only the members the GUI calls.
using System.Runtime.CompilerServices;
using WF = System.Windows.Forms;

// The tests reach the WinForms control behind a toolkit control to click it.
[assembly: InternalsVisibleTo("CADConfigurationUtility.Tests")]

namespace Melmedex.UI.Toolkit
{
    public class EventArgs : System.EventArgs
    {
    }

    public delegate void EventDelegate(object sender, EventArgs args);

    public delegate void SelectedTabChangedEventDelegate(object sender, EventArgs args);

    public static class Application
    {
        private static bool initialized;
        private static bool quitting;

        /// <summary>May be called more than once; only the first call does anything.</summary>
        public static void Initialize()
        {
            if (initialized)
                return;
            initialized = true;
            WF.Application.EnableVisualStyles();
        }

        /// <summary>Runs the message loop until Quit.</summary>
        public static void Run()
        {
            quitting = false;
            WF.Application.Run();
        }

        /// <summary>
        /// Closes the windows and ends the message loop. Closing a window raises its BeforeClose,
        /// whose handler may call Quit again; that call returns at once.
        /// </summary>
        public static void Quit()
        {
            if (quitting)
                return;
            quitting = true;
            WF.Application.Exit();
        }
    }

    public class Cursor
    {
        internal readonly WF.Cursor Native;

        internal Cursor(WF.Cursor native)
        {
            Native = native;
        }

        public static Cursor Current
        {
            get { return new Cursor(WF.Cursor.Current); }
            set { WF.Cursor.Current = value.Native; }
        }
    }

    public static class Cursors
    {
        public static Cursor Wait
        {
            get { return new Cursor(WF.Cursors.WaitCursor); }
        }
    }

    public class Screen
    {
        public static Screen PrimaryScreen
        {
            get { return new Screen(); }
        }

        public Drawing.Rectangle Bounds
        {
            get
            {
                System.Drawing.Rectangle bounds = WF.Screen.PrimaryScreen.Bounds;
                return new Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }
    }
}
