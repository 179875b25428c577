// Stand-in for Melmedex.UI.Toolkit.WindowManager of the maker's UI toolkit
// (Melmedex.UI.Toolkit.dll): panes holding controls, arranged by named layouts inside a
// System.Windows.Forms panel; only the members the GUI calls.
using System.Collections.Generic;
using WF = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.WindowManager
{
    public enum WindowDockLocation
    {
        Inside
    }

    public class Pane : Control
    {
        private readonly WF.Label header;

        public Pane(string name, WindowManager windowManager) : base(new WF.Panel())
        {
            header = new WF.Label { Text = name, Dock = WF.DockStyle.Top };
            Native.Controls.Add(header);
        }

        public bool ShowHeader
        {
            get { return header.Visible; }
            set { header.Visible = value; }
        }

        /// <summary>Fills the pane below its header with the control.</summary>
        public void AddControl(Control control, object image, string toolTip)
        {
            control.Native.Dock = WF.DockStyle.Fill;
            Native.Controls.Add(control.Native);
            control.Native.BringToFront();
        }
    }

    public class Layout
    {
        internal readonly List<Pane> Panes = new List<Pane>();

        /// <summary>Docks the pane; Inside fills the window manager.</summary>
        public void Add(Pane pane, Pane relativeTo, WindowDockLocation location)
        {
            Panes.Add(pane);
        }
    }

    public class WindowManager : Control
    {
        private readonly Dictionary<string, Layout> layouts = new Dictionary<string, Layout>();

        public WindowManager() : base(new WF.Panel())
        {
        }

        public Layout CreateNewLayout(string name)
        {
            Layout layout = new Layout();
            layouts[name] = layout;
            return layout;
        }

        /// <summary>Shows the panes of the named layout in place of the ones shown before.</summary>
        public void ActivateLayout(string name)
        {
            Native.Controls.Clear();
            foreach (Pane pane in layouts[name].Panes)
            {
                pane.Native.Dock = WF.DockStyle.Fill;
                Native.Controls.Add(pane.Native);
            }
        }

        /// <summary>Lays out and repaints every pane.</summary>
        public void UpdateAll()
        {
            Native.PerformLayout();
            Native.Refresh();
        }

        public void Show()
        {
            Native.Show();
        }

        public void Hide()
        {
            Native.Hide();
        }
    }
}
