/*
 * Tests the tray icon wrapper, the screen placement helpers and the file dialogs. NativeOutput
 * redirects file descriptor 1 into a temporary file through libc and returns what was written
 * there. That lets a test compare the exact sequence of tray operations the native side reports.
 * The animation and dialog tests wait through pumping and a Forms timer instead of fixed sleeps.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MWindowsFormsHlp;
using MWindowsFormsHlp.Systray;
using Xunit;

namespace TAHM.Tests
{
    public class TrayTests
    {
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int open(string path, int flags, int mode);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>Returns what native code printed to standard output while the action ran.</summary>
        private static string NativeOutput(Action action)
        {
            string file = Path.GetTempFileName();
            // Standard output is copied first so it can be restored; the temporary file is then
            // opened and duplicated onto descriptor 1, so native writes land in the file.
            int saved = dup(1);
            int target = open(file, 0x241 /* O_WRONLY|O_CREAT|O_TRUNC */, 0x180);
            dup2(target, 1);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally means a failing assertion inside the action cannot leave
                // standard output redirected; both extra descriptors are then closed.
                dup2(saved, 1);
                close(target);
                close(saved);
            }
            return File.ReadAllText(file);
        }

        [Fact]
        public void LightMenuTooltipAndBalloonReachTheTray()
        {
            string output = NativeOutput(() =>
            {
                using (var tray = new ELBERENNotifyIcon())
                {
                    tray.InitializeContextMenu();
                    // Item 2 is the diagnosis entry, enabled only while the red icon shows.
                    MenuItem diagnosis = tray.ContextMenu.MenuItems[2];
                    Assert.Same(tray.DefaultIcon, tray.Icon);
                    Assert.False(diagnosis.Enabled);

                    tray.ShowAmpelRedIcon();
                    Assert.True(diagnosis.Enabled);
                    tray.ShowAmpelGruenIcon();
                    Assert.False(diagnosis.Enabled);
                    bool opened = false;
                    tray.ContextMenuOpenClicked += (s, e) => opened = true;
                    tray.ContextMenu.MenuItems[0].PerformClick();
                    Assert.True(opened);
                    tray.Visible = false;
                    tray.Visible = true;
                    tray.Text = "online";
                    // A balloon with a zero timeout produces no output line, as the expected text
                    // contains only the 3000 ms one.
                    tray.ShowBalloonTip(0, "never", "shown", ELBERENToolTipIcon.Info);
                    tray.ShowBalloonTip(3000, "Title", "Text", ELBERENToolTipIcon.Info);
                }
            });

            // Expected order: the add at construction with the default icon and an empty tooltip,
            // the red and green changes, hide, show, the tooltip, the balloon, and the delete on
            // dispose; the menu click leaves no line.
            Assert.Equal("[tray] added: icon #FFFF00, tooltip \"\"\n[tray] icon #FF0000\n[tray] icon #00FF00\n[tray] hidden\n[tray] shown\n" +
                         "[tray] tooltip \"online\"\n[tray] balloon \"Title\": Text (3000 ms)\n[tray] deleted\n", output);
        }

        [Fact]
        public void AnimationPlaysItsFramesAndReturnsToTheDefaultIcon()
        {
            NativeOutput(() =>
            {
                using (var tray = new ELBERENNotifyIcon())
                {
                    tray.InitializeContextMenu();
                    tray.SetAnimationClip(new Bitmap(40, 16));
                    tray.StartAnimation(10, 1);
                    // Once the short animation finishes, the text reads "animation timer tick" and
                    // the default icon is back.
                    Assert.True(Trace.Pump(() => tray.Text == "animation timer tick", 3000));
                    Assert.Same(tray.DefaultIcon, tray.Icon);

                    tray.StartAnimation(1000, 5);
                    Trace.Pump(() => tray.Icon != tray.DefaultIcon, 3000);
                    // Stopping mid-animation sets the text to "StopAnimation" and restores the
                    // default icon.
                    tray.StopAnimation();
                    Assert.Equal("StopAnimation", tray.Text);
                    Assert.Same(tray.DefaultIcon, tray.Icon);
                }
                // Disposing while an animation runs, then pumping, must not throw from ticks still
                // pending on the disposed icon.
                var disposed = new ELBERENNotifyIcon();
                disposed.InitializeContextMenu();
                disposed.SetAnimationClip(new Bitmap(40, 16));
                disposed.StartAnimation(10, 0);
                disposed.Dispose();
                Trace.Pump(() => false, 300);
            });
        }

        [Fact]
        public void NotificationPositionFollowsTheTaskbar()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            double x = 0, y = 0;

            // A bottom taskbar puts the 300×200 notification in the working area's bottom-right
            // corner; a width of 300.7 still gives area.Right - 300, so the fraction is dropped.
            ScreenHelper.GetNotificationSystemPositionPixels(new Rectangle(screen.X, screen.Bottom - 40, screen.Width, 40), 300.7, 200, ref x, ref y);
            Assert.Equal(new double[] { area.Right - 300, area.Bottom - 200 }, new[] { x, y });
            // A top taskbar moves it to the top edge, a left one to the left edge.
            ScreenHelper.GetNotificationSystemPositionPixels(new Rectangle(screen.X, screen.Y, screen.Width, 40), 300, 200, ref x, ref y);
            Assert.Equal(new double[] { area.Right - 300, area.Top }, new[] { x, y });
            ScreenHelper.GetNotificationSystemPositionPixels(new Rectangle(screen.X, screen.Y, 40, screen.Height), 300, 200, ref x, ref y);
            Assert.Equal(new double[] { area.Left, area.Bottom - 200 }, new[] { x, y });
            // At 192 DPI on both axes a 100×50 notification is 200×100 pixels, and the result is
            // halved back: (area.Right - 200) / 2 and (area.Bottom - 100) / 2.
            ScreenHelper.GetNotificationSystemPositionDIP(new Rectangle(screen.Right - 40, screen.Y, 40, screen.Height), 192, 192, 100, 50, ref x, ref y);
            Assert.Equal(new double[] { (area.Right - 200) / 2.0, (area.Bottom - 100) / 2.0 }, new[] { x, y });

            Assert.True(ScreenHelper.IsTopLeftOnScreen(area.Top, area.Left));
            Assert.False(ScreenHelper.IsTopLeftOnScreen(area.Bottom + 10, area.Left));
            // One pixel wider than the working area already counts as off screen.
            Assert.False(ScreenHelper.IsRectOnScreen(new System.Windows.Rect(area.Left, area.Top, area.Width + 1, 10)));

            System.Windows.Rect moved;
            // A window wider than the working area is reported as moved and clamped to the area's
            // left, top and width, keeping its height.
            Assert.True(ScreenHelper.GetNewPositionForWindow(new System.Windows.Rect(50, 50, area.Width + 500, 100), out moved));
            Assert.Equal(new System.Windows.Rect(area.Left, area.Top, area.Width, 100), moved);
        }

        [Fact]
        public void FileDialogsReportACancel()
        {
            // The Forms timer ticks on the UI thread while each modal dialog runs and closes the
            // first open form with Cancel, so each Show must return false.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    form.DialogResult = DialogResult.Cancel;
                    form.Close();
                    return;
                }
            };
            timer.Start();
            string name = "given.txt";
            Assert.False(MWindowsFormsHlp.OpenFileDialog.Show("Open", Path.GetTempPath(), ref name, "Text|*.txt"));
            Assert.False(MWindowsFormsHlp.SaveFileDialog.Show("Save", Path.GetTempPath(), ref name, "Text|*.txt"));
            string folder;
            Assert.False(OpenFolderDialog.Show(out folder));
            timer.Stop();
        }
    }
}
