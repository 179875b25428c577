// Stand-in for the controls of the maker's UI toolkit (Melmedex.UI.Toolkit.dll), each a
// System.Windows.Forms control: labels, buttons, text boxes, check boxes, radio buttons, the grid
// layout panel and the tab control; only the members the GUI calls.
using System;
using WF = System.Windows.Forms;

namespace Melmedex.UI.Toolkit
{
    public enum BorderStyle
    {
        None,
        Etched
    }

    public enum SizeType
    {
        Absolute = WF.SizeType.Absolute,
        Percent = WF.SizeType.Percent
    }

    public enum Alignment
    {
        Left,
        Right
    }

    public abstract class Control
    {
        internal readonly WF.Control Native;

        protected Control(WF.Control native)
        {
            Native = native;
        }

        public bool Enabled
        {
            get { return Native.Enabled; }
            set { Native.Enabled = value; }
        }

        public bool AllowDrop
        {
            get { return Native.AllowDrop; }
            set { Native.AllowDrop = value; }
        }

        public string Name
        {
            get { return Native.Name; }
            set { Native.Name = value; }
        }

        public string Text
        {
            get { return Native.Text; }
            set { Native.Text = value; }
        }

        public void Refresh()
        {
            Native.Refresh();
        }
    }

    public class Label : Control
    {
        public Label() : this(null)
        {
        }

        public Label(string text) : base(new WF.Label { Text = text })
        {
        }

        public Alignment Alignment
        {
            get { return ((WF.Label)Native).TextAlign == System.Drawing.ContentAlignment.MiddleRight ? Alignment.Right : Alignment.Left; }
            set { ((WF.Label)Native).TextAlign = value == Alignment.Right ? System.Drawing.ContentAlignment.MiddleRight : System.Drawing.ContentAlignment.MiddleLeft; }
        }

        public Drawing.Font Font
        {
            get { return new Drawing.Font(Native.Font.FontFamily.Name, Native.Font.SizeInPoints, Native.Font.Bold ? Drawing.FontStyle.Bold : Drawing.FontStyle.Regular); }
            set { Native.Font = new System.Drawing.Font(value.FamilyName, value.PointSize, value.Style == Drawing.FontStyle.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular); }
        }
    }

    public class Button : Control
    {
        public event EventDelegate Click;

        public Button(string text) : base(new WF.Button { Text = text })
        {
            Native.Click += (sender, args) => { if (Click != null) Click(this, new EventArgs()); };
        }
    }

    public class TextBox : Control
    {
        public TextBox(string text) : base(new WF.TextBox { Text = text })
        {
        }
    }

    /// <summary>A multi-line output area.</summary>
    public class ShellStyleTextBox : Control
    {
        public ShellStyleTextBox() : base(new WF.TextBox { Multiline = true, ScrollBars = WF.ScrollBars.Both, WordWrap = false })
        {
        }

        public bool IsReadOnly
        {
            get { return ((WF.TextBox)Native).ReadOnly; }
            set { ((WF.TextBox)Native).ReadOnly = value; }
        }
    }

    public class CheckBox : Control
    {
        /// <summary>Raised whenever the box is checked or cleared, by the user or by IsChecked.</summary>
        public event EventDelegate CheckStateChanged;

        public CheckBox(string text) : base(new WF.CheckBox { Text = text })
        {
            ((WF.CheckBox)Native).CheckedChanged += (sender, args) => { if (CheckStateChanged != null) CheckStateChanged(this, new EventArgs()); };
        }

        public bool IsChecked
        {
            get { return ((WF.CheckBox)Native).Checked; }
            set { ((WF.CheckBox)Native).Checked = value; }
        }
    }

    /// <summary>Radio buttons in the same panel form one group.</summary>
    public class RadioButton : Control
    {
        public event EventDelegate Toggled;

        public RadioButton(string text) : base(new WF.RadioButton { Text = text })
        {
            ((WF.RadioButton)Native).CheckedChanged += (sender, args) => { if (Toggled != null) Toggled(this, new EventArgs()); };
        }

        public bool IsChecked
        {
            get { return ((WF.RadioButton)Native).Checked; }
            set { ((WF.RadioButton)Native).Checked = value; }
        }
    }

    /// <summary>A grid of rows and columns, each sized in pixels or as a share of the panel.</summary>
    public class TableLayoutPanelObsolete : Control
    {
        public TableLayoutPanelObsolete() : base(new WF.TableLayoutPanel())
        {
        }

        private WF.TableLayoutPanel Grid
        {
            get { return (WF.TableLayoutPanel)Native; }
        }

        public BorderStyle BorderStyle
        {
            get { return Grid.BorderStyle == WF.BorderStyle.Fixed3D ? BorderStyle.Etched : BorderStyle.None; }
            set { Grid.BorderStyle = value == BorderStyle.Etched ? WF.BorderStyle.Fixed3D : WF.BorderStyle.None; }
        }

        public void AddColumn(SizeType sizeType, int size)
        {
            Grid.ColumnStyles.Add(new WF.ColumnStyle((WF.SizeType)sizeType, size));
            Grid.ColumnCount = Grid.ColumnStyles.Count;
        }

        public void AddRow(SizeType sizeType, int size)
        {
            Grid.RowStyles.Add(new WF.RowStyle((WF.SizeType)sizeType, size));
            Grid.RowCount = Grid.RowStyles.Count;
        }

        public void SetCell(Control control, int row, int column)
        {
            SetCell(control, row, column, 1, 1);
        }

        /// <summary>Spans that run past the last row or column end there.</summary>
        public void SetCell(Control control, int row, int column, int rowSpan, int columnSpan)
        {
            control.Native.Dock = WF.DockStyle.Fill;
            Grid.Controls.Add(control.Native, column, row);
            Grid.SetRowSpan(control.Native, Math.Min(rowSpan, Grid.RowCount - row));
            Grid.SetColumnSpan(control.Native, Math.Min(columnSpan, Grid.ColumnCount - column));
        }
    }

    public class Tab
    {
        internal readonly WF.TabPage Page;

        internal Tab(string title)
        {
            Page = new WF.TabPage(title) { Tag = this };
        }

        public void SetControl(Control control)
        {
            Page.Controls.Clear();
            control.Native.Dock = WF.DockStyle.Fill;
            Page.Controls.Add(control.Native);
        }

        /// <summary>The tab's title.</summary>
        public override string ToString()
        {
            return Page.Text;
        }
    }

    public class TabCollection
    {
        private readonly WF.TabControl tabs;

        internal TabCollection(WF.TabControl tabs)
        {
            this.tabs = tabs;
        }

        public Tab Add(string title)
        {
            Tab tab = new Tab(title);
            tabs.TabPages.Add(tab.Page);
            return tab;
        }
    }

    public class TabControl : Control
    {
        public event SelectedTabChangedEventDelegate SelectedTabChanged;

        public TabControl() : base(new WF.TabControl())
        {
            Tabs = new TabCollection(Pages);
            Pages.SelectedIndexChanged += (sender, args) => { if (SelectedTabChanged != null) SelectedTabChanged(this, new EventArgs()); };
        }

        private WF.TabControl Pages
        {
            get { return (WF.TabControl)Native; }
        }

        public TabCollection Tabs { get; private set; }

        public Tab SelectedTab
        {
            get { return Pages.SelectedTab == null ? null : (Tab)Pages.SelectedTab.Tag; }
            set { Pages.SelectedTab = value.Page; }
        }

        public int SelectedIndex
        {
            get { return Pages.SelectedIndex; }
            set { Pages.SelectedIndex = value; }
        }
    }
}
