/*
 * Provides an error message dialog with the bindable message text and a command binding whose
 * CMDCloseDlg handler closes the window in wnd. wnd must be set before the command runs.
 */
#region

using System.Windows;
using System.Windows.Input;
using MVShared.MView.DatabindingHelper;

#endregion

namespace DlgMisc
{
    internal class VMDlgErrorMessage
    {
        public static readonly RoutedCommand CMDCloseDlg = new RoutedCommand(
            "CMDCloseDlg",
            typeof (VMDlgErrorMessage));

        public VMDlgErrorMessage(string errmsg)
        {
            ErrorMessage = new MViewType<string>(errmsg);
            // The command reaches the handler only after this binding is added to a window's or
            // element's CommandBindings.
            BindingCMDCloseDlg = new CommandBinding(CMDCloseDlg);
            BindingCMDCloseDlg.Executed += BindingCMDCloseDlg_Executed;

        }

        public MViewType<string> ErrorMessage { get; set; }

        public CommandBinding BindingCMDCloseDlg { get; private set; }

        private void BindingCMDCloseDlg_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            wnd.Close();
        }

        public Window wnd { get; set; }
    }
}
