/*
 * Shows the Windows Forms save-file dialog with the given title and filter, optional start
 * directory and preselected name, and returns true only on OK.
 */
using System;
using System.Windows;

namespace MWindowsFormsHlp
{
    public static class SaveFileDialog
    {
        /// <param name="Directory">Directory in which the fileName is located.</param>
        public static bool Show(string title, string Directory, ref string filename, string Filter)
        {
            bool ret = false;

            System.Windows.Forms.SaveFileDialog sfileDlg = new System.Windows.Forms.SaveFileDialog();
            sfileDlg.Title = title;
            sfileDlg.Filter = Filter;
            // Both existence checks are off, so a file name that does not exist yet, in any path,
            // can be accepted.
            sfileDlg.CheckFileExists = false;
            sfileDlg.CheckPathExists = false;
            sfileDlg.RestoreDirectory = true;
            if(!String.IsNullOrEmpty(Directory))
            {
                sfileDlg.InitialDirectory = Directory;
            }
            sfileDlg.FileName = filename;

            System.Windows.Forms.DialogResult result = sfileDlg.ShowDialog();
            // filename receives the dialog's FileName even on Cancel, so callers must check the
            // return value.
            filename = sfileDlg.FileName;

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ret = true;
            }

            return ret;
        }
    }
}
