using System;
using System.Windows;
using System.Windows.Media;

using System.Windows.Forms;
using System.Drawing;
using Fendavel.MSystemHlp;


namespace MWindowsFormsHlp
{
    public class ScreenHelper
    {
        /// <summary>
        /// Get the taskbar position
        /// </summary>
        private static TaskbarPos GetTaskBarPosition(ref System.Drawing.Rectangle taskbarRect, ref System.Drawing.Rectangle screenRect)
        {
            // Order matters: a taskbar at the screen origin spanning the full width is TOP before
            // LEFT is tried, so one covering the whole screen counts as TOP.
            if (((taskbarRect.X == screenRect.X) && (taskbarRect.Y == screenRect.Y)) && (taskbarRect.Width == screenRect.Width))
            {
                return TaskbarPos.TOP;
            }
            else if (((taskbarRect.X == screenRect.X) && (taskbarRect.Y == screenRect.Y)) && (taskbarRect.Height == screenRect.Height))
            {
                return TaskbarPos.LEFT;
            }
            else if (((taskbarRect.X != screenRect.X) && (taskbarRect.Y == screenRect.Y)) && (taskbarRect.Height == screenRect.Height))
            {
                return TaskbarPos.RIGHT;
            }

            // Any rectangle matching none of the above, including one that does not touch the
            // screen edges, is treated as BOTTOM.
            return TaskbarPos.BOTTOM;
        }

        /// <summary>
        /// Get the positions in PIXELS depending on position of the taskbar (bottom, top, left, right), 
        /// the notifaction window, size of application and notification window.
        /// </summary>
        public static void GetNotificationSystemPositionPixels(System.Drawing.Rectangle taskbarRect, double notificationWidth, double notificationHeight, ref double xpos, ref double ypos)
        {
            System.Windows.Forms.Screen theScreen = null;
            // The first screen whose bounds intersect the taskbar wins; with no intersection the
            // primary screen is used.
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (taskbarRect.IntersectsWith(screen.Bounds))
                {
                    theScreen = screen;
                    break;
                }
            }
            if (theScreen == null)
            {
                theScreen = System.Windows.Forms.Screen.PrimaryScreen;
            }
            System.Drawing.Rectangle screenRect = theScreen.Bounds;

            TaskbarPos taskbarPosition = GetTaskBarPosition(ref taskbarRect, ref screenRect);
            if (taskbarPosition == TaskbarPos.BOTTOM)
            {
                // Sizes are truncated to int. Example: working area X=0, Width=1920 and width
                // 300.7 give x=1620, flush with the right edge.
                xpos = theScreen.WorkingArea.X + theScreen.WorkingArea.Width - (int)notificationWidth;
                ypos = theScreen.WorkingArea.Y + theScreen.WorkingArea.Height - (int)notificationHeight;
            }
            else if (taskbarPosition == TaskbarPos.TOP)
            {
                xpos = theScreen.WorkingArea.X + theScreen.WorkingArea.Width - (int)notificationWidth;
                ypos = theScreen.WorkingArea.Top;
            }
            else if (taskbarPosition == TaskbarPos.LEFT)
            {
                // With a left taskbar the window sits at the left edge of the working area; every
                // other position uses the right edge.
                xpos = theScreen.WorkingArea.Left;
                ypos = theScreen.WorkingArea.Y + theScreen.WorkingArea.Height - (int)notificationHeight;
            }
            else if (taskbarPosition == TaskbarPos.RIGHT)
            {
                xpos = theScreen.WorkingArea.X + theScreen.WorkingArea.Width - (int)notificationWidth;
                ypos = theScreen.WorkingArea.Y + theScreen.WorkingArea.Height - (int)notificationHeight;
            }
        }

        /// <summary>
        /// Get the position of the notification window concerning the DIP measurements. 
        /// </summary>
        /// <param name="taskbarRect">Rectangle of taskbar surface in pixels.</param>
        /// <param name="dpiX">dpiX as evaluated by DpiHelper.</param>
        /// <param name="dpiY">dpiY as evaluated by DpiHelper.</param>
        /// <param name="xpos">x-position in DIP.</param>
        /// <param name="ypos">y-position in DIP.</param>
        public static void GetNotificationSystemPositionDIP(System.Drawing.Rectangle taskbarRect, double dpiX, double dpiY, double notificationWidth, double notificationHeight, ref double xpos, ref double ypos)
        {
            //convert notification height/width into pixels.
            double notificationWidthPixels = notificationWidth * dpiX / 96.0;
            // Converts DIP to pixels as dpi/96. Example: 300 DIP at 144 dpi is 450 pixels.
            double notificationHeightPixels = notificationHeight * dpiY / 96.0;
            
            double xposPixels = 0.0;
            double yposPixels = 0.0;

            GetNotificationSystemPositionPixels(taskbarRect, notificationWidthPixels, notificationHeightPixels, ref xposPixels, ref yposPixels);

            xpos = xposPixels * (96.0 / dpiX);
            // Converts back to DIP. Example: x=1470 pixels at 144 dpi is 980 DIP.
            ypos = yposPixels * (96.0 / dpiY);
        }

        /// <summary>
        /// Get the popup position
        /// </summary>
        public static void GetPopupScreenPosition(double popupwidth, double popupheight, ref int xpos, ref int ypos)
        {
            //
            // Calculate the new window position based on PrimaryScreen-WorkingArea
            //
            xpos = Screen.PrimaryScreen.WorkingArea.Width - (int)popupwidth;
            // Only the width and height of the primary working area are used, so the result is
            // measured from 0,0. Example: 1920x1040 and popup 300x200 give 1620,840.
            ypos = Screen.PrimaryScreen.WorkingArea.Height - (int)popupheight;
        }

        /// <summary>
        /// Necessaryfor WPF-Application on Windows-Mobile devices
        /// </summary>
        public static int GetPrimaryScreenWorkingAreaWidth()
        {
            return Screen.PrimaryScreen.WorkingArea.Width;
        }

        /// <summary>
        /// Necessaryfor WPF-Application on Windows-Mobile devices
        /// </summary>
        public static int GetPrimaryScreenWorkingAreaHeight()
        {
            return Screen.PrimaryScreen.WorkingArea.Height;
        }

        /// <summary>
        /// Check whether the upper left corner of the notification window is visible on any of the user's screens.
        /// </summary>
        public static bool IsTopLeftOnScreen(int top, int left)
        {
            // The point must lie inside one working area; a point on a taskbar or outside all
            // screens gives false.
            System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
            bool isTopLeftCornerVisible = false;
            foreach (System.Windows.Forms.Screen screen in allScreens)
            {
                System.Drawing.Point point = new System.Drawing.Point(left, top);

                if (screen.WorkingArea.Contains(point))
                {
                    isTopLeftCornerVisible = true;
                    break;
                }
            }
            return isTopLeftCornerVisible;
        }

        /// <summary>
        /// Check whether the whole of the given rect (system rect) is visible on any of the user's screens.
        /// </summary>
        public static bool IsRectOnScreen(System.Windows.Rect rect)
        {
            System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
            bool isTopLeftCornerVisible = false;
            foreach (System.Windows.Forms.Screen screen in allScreens)
            {
                // The whole rectangle must fit inside a single working area; one spanning two
                // monitors gives false. Coordinates are truncated to int.
                System.Drawing.Rectangle screenRect = new System.Drawing.Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
                if (screen.WorkingArea.Contains(screenRect))
                {
                    isTopLeftCornerVisible = true;
                    break;
                }
            }
            return isTopLeftCornerVisible;
        }


        /// <summary>
        /// Check a rect on on which screen. No functional use, only for debugging.
        /// </summary>
        public static void TestGetCurrentScreen(int top, int left, int height, int width)
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(left, top, width, height);
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromRectangle(rect);
            if(null != screen)
            {
                screen.Bounds.Contains(rect);
            }
        }

        /// <summary>
        /// Retrieves a new rect that is valid. A valid rect in this case means that the window fits on the screen
        /// with all size adjustments being done.
        /// </summary>
        public static bool GetInitialPositionForMiniNM(System.Windows.Rect rectCurrent, out System.Windows.Rect rectNewPos, double xOffset, double yOffset)
        {
            bool ret = false;
            rectNewPos = rectCurrent;

            System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle((int)rectCurrent.Left, (int)rectCurrent.Top, (int)rectCurrent.Width, (int)rectCurrent.Height);
            // FromRectangle picks the screen with the largest overlap, or the nearest one when
            // there is none.
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromRectangle(sourceRect);
            if (null != screen)
            {
                // Top-right corner of that working area, moved left by xOffset and down by
                // yOffset; the size stays the same.
                rectNewPos = new System.Windows.Rect(screen.WorkingArea.X + (screen.WorkingArea.Width - sourceRect.Width) - xOffset, screen.WorkingArea.Top + yOffset,
                                                     sourceRect.Width, sourceRect.Height);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Retrieves a new rect that is valid. A valid rect in this case means that the window fits on the screen
        /// with all size adjustments being done.
        /// </summary>
        public static bool GetNewPositionForWindow(System.Windows.Rect rectCurrent, out System.Windows.Rect rectNewPos)
        {
            bool ret = false;
            rectNewPos = rectCurrent;

            System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle((int)rectCurrent.Left, (int)rectCurrent.Top, (int)rectCurrent.Width, (int)rectCurrent.Height);
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromRectangle(sourceRect);
            if (null != screen)
            {
                // Moves the window to the top-left corner of the working area, then clips its size
                // to fit.
                rectNewPos = new System.Windows.Rect(screen.WorkingArea.Left, screen.WorkingArea.Top, rectCurrent.Width, rectCurrent.Height);

                double newWidth = rectNewPos.Width;
                double newHeight = rectNewPos.Height;
                if (rectNewPos.Width > screen.WorkingArea.Width)
                {
                    newWidth = screen.WorkingArea.Width;
                }

                // Example: 2500x1200 on a 1920x1040 working area becomes 1920x1040; smaller sides
                // stay unchanged.
                if (rectNewPos.Height > screen.WorkingArea.Height)
                {
                    newHeight = screen.WorkingArea.Height;
                }

                rectNewPos = new System.Windows.Rect(screen.WorkingArea.Left, screen.WorkingArea.Top, newWidth, newHeight);

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Get the nearest screen based on a rect (system coorinates). This means that the given rect does not necessarily need to be within the given screen.
        /// </summary>
        public static void GetNearestScreen(System.Windows.Rect rectWindowDIP, double dpiX, double dpiY, out System.Windows.Rect rectScreenPixels)
        {
            //Translate the window rectangle into a "physical device" rectanble (OS-coordinate (pixels)). 
            //Important for multiscreen constellations. Copy the rectangle.
            System.Drawing.Rectangle windowRectPixels = new System.Drawing.Rectangle((int)(rectWindowDIP.Left * dpiX / 96.0), (int)(rectWindowDIP.Top * dpiY / 96.0), (int)(rectWindowDIP.Width * dpiX / 96.0), (int)(rectWindowDIP.Height * dpiY / 96.0));
            // Example: at 120 dpi a Left of 800 DIP becomes 1000 pixels.
            System.Drawing.Rectangle screenRectPixels;

            //Find out, on what screen the rectangle is located.
            System.Windows.Forms.Screen nearestScreen = System.Windows.Forms.Screen.FromRectangle(windowRectPixels);
            {
                //Retrieve the screen coordinates for storing them later on.
                //Determine the size of the screen.
                screenRectPixels = nearestScreen.Bounds;
            }

            //Return the size of the screen in OS-coordinates (pixels).
            rectScreenPixels = new System.Windows.Rect(screenRectPixels.X, screenRectPixels.Y, screenRectPixels.Width, screenRectPixels.Height);
        }

        /// <summary>
        /// Get the nearest screen based on a rect (system coorinates). This means that the given rect does not necessarily need to be within the given screen.
        /// </summary>
        public static void GetNearestScreenDIP(System.Windows.Rect rectWindowDIP, double dpiX, double dpiY, out System.Windows.Rect rectScreenDIP)
        {
            System.Windows.Rect screenRectPixels;

            // The pixel bounds from GetNearestScreen are divided back by dpi/96 to give DIP.
            GetNearestScreen(rectWindowDIP, dpiX, dpiY, out screenRectPixels);

            //Return the size of the screen in DIP
            rectScreenDIP = new System.Windows.Rect(screenRectPixels.X * (96.0 / dpiX), screenRectPixels.Y * (96.0 / dpiY), screenRectPixels.Width * (96.0 / dpiX), screenRectPixels.Height * (96.0 / dpiY));                                                  
        }

        public static void GetFullScreenValues(
                                                double dpiX, double dpiY, 
                                                out double topDip, out double leftDip,
                                                out double widthDip, out double heightDip)
        {
            // Starting at zero keeps the point 0,0 inside the result even if no screen covers it.
            double minScreenTopPixels = 0.0;
            double minScreenLeftPixels = 0.0;
            double maxScreenBottomPixels = 0.0;
            double maxScreenRightPixels = 0.0;

            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                if(screen.Bounds.Top < minScreenTopPixels)
                {
                    minScreenTopPixels = screen.Bounds.Top;
                }

                if (screen.Bounds.Left < minScreenLeftPixels)
                {
                    minScreenLeftPixels = screen.Bounds.Left;
                }

                if(screen.Bounds.Bottom > maxScreenBottomPixels)
                {
                    maxScreenBottomPixels = screen.Bounds.Bottom;
                }

                if(screen.Bounds.Right > maxScreenRightPixels)
                {
                    maxScreenRightPixels = screen.Bounds.Right;
                }
            }

            // Bounding box of all screens. Example: screens at -1920,0 (1920x1080) and 0,0
            // (2560x1440) give width 4480 and height 1440 pixels.
            double heightPixels = maxScreenBottomPixels - minScreenTopPixels;
            double widthPixels = maxScreenRightPixels - minScreenLeftPixels;

            topDip = minScreenTopPixels * (96.0 / dpiY);
            leftDip = minScreenLeftPixels * (96.0 / dpiX);
            heightDip = heightPixels * (96.0 / dpiY);
            widthDip = widthPixels * (96.0 / dpiX);
        }



    }
}
