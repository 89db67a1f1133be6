using System;
using System.Windows;
using System.Windows.Interop;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// Owner handling of WPF windows.
    /// </summary>
    public static class HelperWindow
    {
        /// <summary>
        /// Makes owner the owner of window where it can be one: set, not the window itself, and shown before.
        /// </summary>
        public static void SetWndOwnerSafe(Window window, Window owner)
        {
            if (window == null || owner == null || owner == window)
            {
                return;
            }
            try
            {
                window.Owner = owner;
            }
            catch (InvalidOperationException)
            {
                // an owner that was never shown cannot own a window: the window stays without one
            }
        }

        /// <summary>
        /// Gives a window that was not shown yet its handle, so that it can own other windows.
        /// </summary>
        public static void MakeSureWindowIsUsableAsOwner(Window window)
        {
            if (window != null)
            {
                new WindowInteropHelper(window).EnsureHandle();
            }
        }

        public static void SetStartupLocationDependingOnOwner(Window window, Window owner)
        {
            window.WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
        }
    }
}
