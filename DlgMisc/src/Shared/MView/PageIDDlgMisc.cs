/*
 * Identifies the DlgMisc dialogs; nothing (0) is not in the resource map.
 */
using System.Windows;

namespace DlgMisc.Shared.MView
{
    public enum PageIDDlgMisc
    {
        nothing = 0,
        ErrorMessage,
        Progress,
        TProgress
    }

   
}
