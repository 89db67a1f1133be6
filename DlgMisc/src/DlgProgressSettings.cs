/*
 * Holds the start value, end value and per-step sleep interval in milliseconds for a progress
 * countdown; it has no behaviour of its own.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Fendavel.MSystemHlp;
using MVShared.MView.Helper;

#endregion

namespace DlgMisc
{
    public class DlgProgressSettings
    {
        public int StartIncValue { get; set; }
        public int EndIncValue { get; set; }
        public int IncSleepIntervalMs { get; set; }
    }
}
