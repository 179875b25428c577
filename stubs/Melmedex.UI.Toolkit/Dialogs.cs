// Stand-in for the message box and file and folder dialogs of the maker's UI toolkit
// (Melmedex.UI.Toolkit.dll), shown with System.Windows.Forms; only the members the GUI calls.
using System;
using System.IO;
using WF = System.Windows.Forms;

namespace Melmedex.UI.Toolkit
{
    public enum DialogResult
    {
        None = WF.DialogResult.None,
        OK = WF.DialogResult.OK,
        Cancel = WF.DialogResult.Cancel,
        Yes = WF.DialogResult.Yes,
        No = WF.DialogResult.No
    }

    public enum MessageBoxType
    {
        Warning,
        YesNo
    }

    public enum MessageBoxButtons
    {
        OK = WF.MessageBoxButtons.OK,
        YesNoCancel = WF.MessageBoxButtons.YesNoCancel,
        YesNo = WF.MessageBoxButtons.YesNo
    }

    public enum MessageBoxDefaultButton
    {
        Button1 = WF.MessageBoxDefaultButton.Button1
    }

    public static class MessageBox
    {
        /// <summary>
        /// For tests, which a modal box would block: when set, Show returns its answer for the
        /// message text instead of showing the box.
        /// </summary>
        public static Func<string, DialogResult> Answer;

        public static DialogResult Show(Window owner, string text, string caption, MessageBoxType type, MessageBoxButtons buttons)
        {
            return Show(owner, text, caption, type, buttons, MessageBoxDefaultButton.Button1);
        }

        /// <summary>Shows the message until the user answers it and returns the answer.</summary>
        public static DialogResult Show(Window owner, string text, string caption, MessageBoxType type, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            if (Answer != null)
                return Answer(text);
            WF.MessageBoxIcon icon = type == MessageBoxType.Warning ? WF.MessageBoxIcon.Warning : WF.MessageBoxIcon.Question;
            return (DialogResult)WF.MessageBox.Show(owner == null ? null : owner.Form, text ?? "", caption ?? "", (WF.MessageBoxButtons)buttons, icon, (WF.MessageBoxDefaultButton)defaultButton);
        }
    }

    public static class FileDialog
    {
        /// <summary>Lets the user pick a file, starting at the given file or folder.</summary>
        public static DialogResult ShowOpenDialog(Window owner, string start, ref string fileName)
        {
            using (WF.OpenFileDialog dialog = new WF.OpenFileDialog())
            {
                if (Directory.Exists(start))
                    dialog.InitialDirectory = start;
                else
                    dialog.FileName = start;
                DialogResult result = (DialogResult)dialog.ShowDialog(owner == null ? null : owner.Form);
                if (result == DialogResult.OK)
                    fileName = dialog.FileName;
                return result;
            }
        }
    }

    public static class FolderBrowserDialog
    {
        /// <summary>
        /// For tests, which a modal dialog would block: when set, ShowFolderBrowserDialog takes
        /// the folder it returns for the starting folder (null for Cancel) instead of asking.
        /// </summary>
        public static Func<string, string> Choose;

        /// <summary>Lets the user pick a folder, starting at the given one.</summary>
        public static DialogResult ShowFolderBrowserDialog(Window owner, string start, ref string path)
        {
            if (Choose != null)
            {
                path = Choose(start);
                return path == null ? DialogResult.Cancel : DialogResult.OK;
            }
            using (WF.FolderBrowserDialog dialog = new WF.FolderBrowserDialog { SelectedPath = start })
            {
                DialogResult result = (DialogResult)dialog.ShowDialog(owner == null ? null : owner.Form);
                if (result == DialogResult.OK)
                    path = dialog.SelectedPath;
                return result;
            }
        }
    }
}
