/*
 * Opens the Windows Forms open-file dialog from WPF code. Show requires the file and path to
 * exist, optionally sets the start directory, and preselects the given file name. ShowWithOwner
 * runs Show from the Loaded handler of a 1×1 transparent proxy window that is shown modally over
 * the owner. The handler closes the proxy, which ends that modal loop, and the results come back
 * through captured locals.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace MWindowsFormsHlp
{
    public static class OpenFileDialog
    {
        /// <param name="Directory">Directory in which the fileName is located.</param>
        public static bool Show(string title, string Directory, ref string filename, string Filter)
        {
            bool ret = false;

            System.Windows.Forms.OpenFileDialog ofileDlg = new System.Windows.Forms.OpenFileDialog();
            ofileDlg.Title = title;
            ofileDlg.Filter = Filter;
            ofileDlg.CheckFileExists = true;
            ofileDlg.CheckPathExists = true;
            ofileDlg.RestoreDirectory = true;
            ofileDlg.ShowReadOnly = false;

            // A null or empty Directory leaves the dialog's default start folder in place.
            if(!String.IsNullOrEmpty(Directory))
            {
                ofileDlg.InitialDirectory = Directory;
            }
            ofileDlg.FileName = filename;

            System.Windows.Forms.DialogResult result = ofileDlg.ShowDialog();
            // filename is overwritten even on Cancel, so only the return value tells whether the
            // user confirmed.
            filename = ofileDlg.FileName;

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ret = true;
            }

            return ret;
        }

        /// <param name="Directory">Directory in which the fileName is located.</param>
        public static bool ShowWithOwner(Window owner, string title, string Directory, ref string filename, string Filter)
        {
            bool ret = false;

            // An anonymous method cannot capture a ref parameter, so the value is passed in and
            // out through locals.
            string inFilename = filename;
            string outFilename = null;

            Window proxyWindow = GetProxyWindow(owner);
            RoutedEventHandler loadedHandler = delegate
            {
                ret = Show(title, Directory, ref inFilename, Filter);
                outFilename = inFilename;
                // Closing the proxy lets its ShowDialog call below return, after which outFilename
                // holds the dialog's result.
                proxyWindow.Close();
            };

            proxyWindow.Loaded += loadedHandler;
            proxyWindow.ShowDialog();

            filename = outFilename;

            // Clearing Owner and removing the handler after the proxy closes drops its links to
            // the owner and to the captured locals.
            proxyWindow.Owner = null;
            proxyWindow.Loaded -= loadedHandler;

            return ret;
        }

        private static Window GetProxyWindow(Window owner)
        {
            // CenterOwner with a 1×1 transparent, borderless window puts an almost invisible modal
            // window over the owner.
            return new Window
            {
                Owner = owner,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Width = 1,
                Height = 1,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
        }
    }
}
