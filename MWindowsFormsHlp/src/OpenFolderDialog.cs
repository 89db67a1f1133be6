/*
 * Shows the Windows Forms folder browser, writes its SelectedPath to path even on Cancel, and
 * returns true only when the user confirms with OK.
 */
using System.Windows;

namespace MWindowsFormsHlp
{
    public class OpenFolderDialog
    {
        /// <param name="path">The selected folder.</param>
        public static bool Show(out string path)
        {
            bool ret = false;

            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = folderDlg.ShowDialog();
            path = folderDlg.SelectedPath;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ret = true;
            }

            return ret;
        }
    }
}
