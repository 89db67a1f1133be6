/*
 * A WPF user control that hosts a Windows Forms WebBrowser inside its WindowsFormsHost, loads
 * pages by URL and disposes the browser when the control is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Fendavel.MSystemHlp;

namespace MWindowsFormsHlp.AAK
{
    /// <summary>
    /// Interaction logic for AAKBrowserElement.xaml
    /// </summary>
    public partial class AAKBrowserElement: System.Windows.Controls.UserControl, IDisposable
    {
        #region Private Fields
        private System.Windows.Forms.WebBrowser wb = new System.Windows.Forms.WebBrowser();
        #endregion

        #region Construction
        public AAKBrowserElement()
        {
            InitializeComponent();
            // windowsFormsHost1 is created by InitializeComponent, so the browser can only be
            // attached as its child after that call.
            windowsFormsHost1.Child = wb;
        }
        #endregion

        #region Public Methods
        public void NavigateTo(string url)
        {
            wb.Navigate(url);
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // The IsDisposed check lets Dispose run more than once; later calls skip the already
            // disposed browser.
            if(null != wb && !wb.IsDisposed)
            {
                wb.Dispose();
            }
        }
        #endregion
    }
}
