// Stand-in for the window, menu and status bar types of the maker's UI toolkit
// (Melmedex.UI.Toolkit.dll): a System.Windows.Forms form with a menu strip and a status strip;
// only the members the GUI calls.
using System;
using WF = System.Windows.Forms;

namespace Melmedex.UI.Toolkit
{
    [Flags]
    public enum DialogStyle
    {
        Resizable = 1,
        MaximizeControl = 2
    }

    public class WindowCloseEventArgs : EventArgs
    {
    }

    public delegate void WindowCloseEventDelegate(object sender, WindowCloseEventArgs args);

    public class MenuItemClickEventArgs : EventArgs
    {
    }

    public delegate void MenuItemClickEventDelegate(object sender, MenuItemClickEventArgs args);

    public class MenuItem
    {
        internal readonly WF.ToolStripMenuItem Item;

        public event MenuItemClickEventDelegate Clicked;

        public MenuItem(string text)
        {
            Item = new WF.ToolStripMenuItem(text);
            Item.Click += (sender, args) => { if (Clicked != null) Clicked(this, new MenuItemClickEventArgs()); };
        }
    }

    public class Menu : MenuItem
    {
        public Menu(string text) : base(text)
        {
            Items = new MenuItemCollection(Item.DropDownItems);
        }

        public MenuItemCollection Items { get; private set; }
    }

    public class MenuItemCollection
    {
        private readonly WF.ToolStripItemCollection items;

        internal MenuItemCollection(WF.ToolStripItemCollection items)
        {
            this.items = items;
        }

        public void Add(MenuItem item)
        {
            items.Add(item.Item);
        }

        public void Insert(int index, MenuItem item)
        {
            items.Insert(index, item.Item);
        }
    }

    public class MenuBar
    {
        internal readonly WF.MenuStrip Strip = new WF.MenuStrip();

        internal MenuBar()
        {
            Items = new MenuItemCollection(Strip.Items);
        }

        public MenuItemCollection Items { get; private set; }
    }

    public class StatusBar
    {
        internal readonly WF.StatusStrip Strip = new WF.StatusStrip();

        public bool ShowGrip
        {
            get { return Strip.SizingGrip; }
            set { Strip.SizingGrip = value; }
        }
    }

    public class Window : Control
    {
        /// <summary>Raised when the window is about to close, from its frame or on Application.Quit.</summary>
        public event WindowCloseEventDelegate BeforeClose;

        public Window() : base(new WF.Form { StartPosition = WF.FormStartPosition.Manual })
        {
            StatusBar = new StatusBar();
            Native.Controls.Add(StatusBar.Strip);
            Form.FormClosing += (sender, args) => { if (BeforeClose != null) BeforeClose(this, new WindowCloseEventArgs()); };
        }

        internal WF.Form Form
        {
            get { return (WF.Form)Native; }
        }

        public StatusBar StatusBar { get; private set; }

        public DialogStyle Style
        {
            get { return (Form.FormBorderStyle == WF.FormBorderStyle.Sizable ? DialogStyle.Resizable : 0) | (Form.MaximizeBox ? DialogStyle.MaximizeControl : 0); }
            set
            {
                Form.FormBorderStyle = (value & DialogStyle.Resizable) != 0 ? WF.FormBorderStyle.Sizable : WF.FormBorderStyle.FixedSingle;
                Form.MaximizeBox = (value & DialogStyle.MaximizeControl) != 0;
            }
        }

        public Drawing.Size Size
        {
            get { return new Drawing.Size(Native.Width, Native.Height); }
            set { Native.Size = new System.Drawing.Size(value.Width, value.Height); }
        }

        public int Width
        {
            get { return Native.Width; }
        }

        public int Height
        {
            get { return Native.Height; }
        }

        public Drawing.Point Location
        {
            get { return new Drawing.Point(Native.Left, Native.Top); }
            set { Native.Location = new System.Drawing.Point(value.X, value.Y); }
        }

        public MenuBar CreateMenuBar()
        {
            MenuBar menuBar = new MenuBar();
            Form.MainMenuStrip = menuBar.Strip;
            Native.Controls.Add(menuBar.Strip);
            return menuBar;
        }

        /// <summary>Fills the window between the menu bar and the status bar with the control.</summary>
        public void Add(Control control)
        {
            control.Native.Dock = WF.DockStyle.Fill;
            Native.Controls.Add(control.Native);
            control.Native.BringToFront();
        }

        public void Show()
        {
            Form.Show();
        }

        /// <summary>The stand-in draws no 3D views, so there is no 3D connection to drop.</summary>
        public void Disconnect3D()
        {
        }
    }
}
