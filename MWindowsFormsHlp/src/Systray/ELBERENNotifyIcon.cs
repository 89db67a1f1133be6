/*
 * Puts one icon into the Windows notification area through Shell_NotifyIcon and turns its mouse
 * messages into .NET events. A hidden form gives the icon a window handle. The shell sends the
 * icon's mouse messages to that form, and when a restarted taskbar broadcasts its message the icon
 * registers again. Setting Icon, Text or Visible either adds the icon or modifies it, with
 * _iconAdded choosing the command, and nothing is added until an icon is set.
 * InitializeContextMenu must run before the Ampel methods, since they enable or disable a menu
 * item it creates. Two dispatcher timers tell single from double left clicks and step through the
 * frames of an animation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Threading;
using System.IO;

using MWindowsFormsHlp.Systray;

namespace MWindowsFormsHlp.Systray
{
    //
    // Zusammenfassung:
    //     Spezifiziert den Symboltyp, der in der System.Windows.Forms.NotifyIcon-Darstellung
    //     verwendet wird.
    public enum ELBERENToolTipIcon
    {
        //
        // Zusammenfassung:
        //     Kein Symbol.
        None,
        //
        // Zusammenfassung:
        //     Ein informatives Symbol.
        Info,
        //
        // Zusammenfassung:
        //     Ein Warnungssymbol.
        Warning,
        /// <summary>
        /// Error symbol with value 3. ShowBalloonTip casts the enum straight to the shell's info
        /// flags, so the order of the members must not change.
        /// </summary>
        Error,
    }
}


namespace MWindowsFormsHlp.Systray
{
    /// <summary>
    /// Wrapper-class for native windows message system-tray (code based on MSDN knowledge base)
    /// </summary>
    [DesignerCategory("Generic")]
    public class ELBERENNotifyIcon : Component,IDisposable
    {
        /// <summary>
        /// Registered message ids are shared by name across processes, so every window asking for
        /// the same string gets the same number. The shell broadcasts this one when the taskbar is
        /// created.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Set once when the type is first used. HiddenMsgHandler compares each incoming message
        /// with it to notice a new taskbar.
        /// </summary>
        private static uint WM_TASKBAR_CREATED = RegisterWindowMessage("TaskbarCreated");

        #region Native Win32 code
        [DllImport("User32.Dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Every call passes the hidden form's handle and uID 0, the pair by which the shell
        /// identifies this one icon for add, modify and delete.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern bool Shell_NotifyIcon(uint dwMessage, [In] ref NOTIFYICONDATA pnid);

        [DllImport("User32.Dll")]
        private static extern int GetCursorPos(ref POINT point);

        /// <summary>
        /// Shows the menu at the given screen point and returns when it closes. Menu commands are
        /// sent to the hwnd window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x,
                             int y, IntPtr hwnd, IntPtr lptpm);

        //	See MSDN for more	info
        private const uint WM_USER = 0x0400;
        /// <summary>
        /// Mouse messages the shell puts into LParam of the callback message when the left or right
        /// button is released over the icon.
        /// </summary>
        private const uint WM_LBUTTONUP = 0x202;
        private const uint WM_RBUTTONUP = 0x205;

        /// <summary>
        /// Lets the user pick a menu item with the right button as well as the left.
        /// </summary>
        private const uint TPM_RIGHTBUTTON = 0x0040;

        /// <summary>
        /// Commands for Shell_NotifyIcon: add registers the icon, modify changes only the parts
        /// named in uFlags, and delete removes it.
        /// </summary>
        private const uint NIM_ADD = 0x00000000;
        private const uint NIM_MODIFY = 0x00000001;
        private const uint NIM_DELETE = 0x00000002;
        private const uint NIM_SETFOCUS = 0x00000003;
        private const uint NIM_SETVERSION = 0x00000004;
        /// <summary>
        /// Flags in uFlags that tell the shell which fields of NOTIFYICONDATA to read. Fields
        /// without a flag are ignored, so a modify call can send a single change.
        /// </summary>
        private const uint NIF_MESSAGE = 0x00000001;
        private const uint NIF_ICON = 0x00000002;
        private const uint NIF_TIP = 0x00000004;
        private const uint NIF_STATE = 0x00000008;
        private const uint NIF_INFO = 0x00000010;
        private const uint NIF_GUID = 0x00000020;

        /// <summary>
        /// State bit for dwState. It only takes effect when the same bit is also set in
        /// dwStateMask.
        /// </summary>
        private const uint NIS_HIDDEN = 0x00000001;
        private const uint NIS_SHAREDICON = 0x00000002;

        #endregion


        #region Ampelstand vars

        /// <summary>
        /// Traffic-light icons loaded once in the constructor and reused. The Ampel methods switch
        /// the tray icon between them.
        /// </summary>
        Icon _ampelGruen;
        Icon _ampelGelb;
        Icon _ampelRot;

        /// <summary>
        /// Each stream is closed right after its Icon is built. The resource names must match the
        /// embedded resource paths exactly, including namespace and folder.
        /// </summary>
        public void LoadAmpelIcons()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            System.IO.Stream stream;

            using (stream = assembly.GetManifestResourceStream( "MWindowsFormsHlp.Systray.Resources.ampelGelb.ico" ))
                _ampelGelb = new Icon(stream);

            using (stream = assembly.GetManifestResourceStream( "MWindowsFormsHlp.Systray.Resources.ampelGruen.ico"))
                _ampelGruen=new Icon(stream);

            using (stream = assembly.GetManifestResourceStream( "MWindowsFormsHlp.Systray.Resources.ampelRot.ico"))
                _ampelRot=new Icon(stream);
        }


        /// <summary>
        /// Red is the only state that enables the diagnosis menu item. Calling any Ampel method
        /// before InitializeContextMenu fails, because _miStartWizAcc is still null.
        /// </summary>
        public void ShowAmpelRedIcon()
        {
            Icon = _ampelRot;
            _miStartWizAcc.Enabled = true;
        }

        public void ShowAmpelGruenIcon()
        {
            Icon=_ampelGruen;
            _miStartWizAcc.Enabled = false;
        }

        public void ShowAmpelGelbIcon()
        {
            Icon=_ampelGelb;
            _miStartWizAcc.Enabled = false;
        }


        #endregion


        /// <summary>
        /// The setter always passes the new state on to the shell. If the icon is not registered
        /// yet, it tries to add it instead.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnVisibilityChange();
            }
        }

        /// <summary>
        /// Unlike the other properties, setting the menu does not talk to the shell. The menu is
        /// only read when the icon is right-clicked.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get {return _contextMenu; }
            set { _contextMenu = value; }
        }

        /// <summary>
        /// Setting null before the icon is registered leaves it unregistered, because AddIcon
        /// returns early without an icon.
        /// </summary>
        public Icon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                OnIconChange();
            }
        }

        /// <summary>
        /// Icon shown when an animation ends or is stopped. The constructor sets it to the yellow
        /// icon.
        /// </summary>
        public Icon DefaultIcon
        {
            get { return defaultIcon; }
            set { defaultIcon = value; }
        }

        /// <summary>
        /// The tooltip text. The marshaller fits it into the 128-character szTip buffer of
        /// NOTIFYICONDATA.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnTextChange();
            }
        }


        /// <summary>
        /// Frames cut from the strip by SetAnimationClip. currentIndex points at the next frame to
        /// show, and loopCount counts the wraps still allowed before the animation stops.
        /// </summary>
        Icon[] animationIcons;
        DispatcherTimer animationTimer;
        int currentIndex;
        int loopCount;
        Icon defaultIcon;
        /// <summary>
        /// One-second timer that waits for a second left click; see _msgHandler_LeftClicked.
        /// </summary>
        DispatcherTimer timer;

        HiddenMsgHandler _msgHandler;
        /// <summary>
        /// True once NIM_ADD has been sent. It decides whether later changes go out as modify calls
        /// or trigger an add.
        /// </summary>
        bool _iconAdded;
        bool _visible;
        ContextMenu _contextMenu;
        Icon _icon;
        string _text;
        /// <summary>
        /// Cursor position captured at the first left click.
        /// </summary>
        Point _mousePos;


        /// <summary>
        /// notifyIcon constructor
        /// </summary>
        public ELBERENNotifyIcon()
        {
            // The hidden form must exist before anything reads its Handle to register the icon.
            _msgHandler=new HiddenMsgHandler();
            timer = new DispatcherTimer();
            timer.Tick+=new EventHandler(timer_Tick);
            // A second left click within this second counts as a double click.
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.IsEnabled=false;

            animationTimer = new DispatcherTimer();
            animationTimer.Tick+=new EventHandler(animationTimer_Tick);
            animationTimer.IsEnabled=false;

            // The icons must be loaded before defaultIcon is taken from them. No tray icon is
            // registered yet, because Icon is still null.
            LoadAmpelIcons();

            defaultIcon = _ampelGelb;

            Initialize();
        }

        /// <summary>
        /// Runs on the finalizer thread, which is why RemoveIcon swallows every exception.
        /// </summary>
        ~ELBERENNotifyIcon() {
            Dispose(false);
        }

        /// <summary>
        /// The handlers are detached before the icon is deleted and the hidden form is disposed.
        /// This way no click or taskbar message reaches this object while it is being torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _msgHandler.LeftClicked -= new EventHandler(_msgHandler_LeftClicked);
                _msgHandler.RightClicked -= new EventHandler(_msgHandler_RightClicked);
                _msgHandler.TaskbarCreated -= new EventHandler(_msgHandler_TaskbarCreated);
                _msgHandler.KeyDown -= new KeyEventHandler(_msgHandler_KeyDown);
                RemoveIcon();
                _msgHandler.Dispose();
                if (timer != null)
                {
                    timer.Stop();
                    timer.IsEnabled = false;
                    timer.Tick -= new EventHandler(timer_Tick);
                }
                timer = null;
                if (animationTimer != null)
                    animationTimer.Stop();
                animationTimer = null;
                base.Dispose(disposing);
            }
            catch (ObjectDisposedException)
            {
                //ignore, we don't want to throw an exception if the object is already disposed
            }

        }


        /// <summary>
        /// Connects the hidden form's events to this object. Dispose removes the same four
        /// handlers.
        /// </summary>
        void Initialize()
        {
            _msgHandler.LeftClicked += new EventHandler(_msgHandler_LeftClicked);
            _msgHandler.RightClicked += new EventHandler(_msgHandler_RightClicked);
            _msgHandler.TaskbarCreated += new EventHandler(_msgHandler_TaskbarCreated);
            _msgHandler.KeyDown += new KeyEventHandler(_msgHandler_KeyDown);
        }


        /// <summary>
        /// register the icon in the system tray
        /// </summary>
        private void AddIcon()
        {
            try
            {
                // Prevents registering twice and prevents registering without an icon.
                if (_iconAdded)
                    return;
                if (_icon == null)
                    return;

                NOTIFYICONDATA ndata = new NOTIFYICONDATA();
                // cbSize tells the shell which layout of the structure it receives, so it must be
                // set from the marshalled size.
                ndata.cbSize = (uint)Marshal.SizeOf(ndata);
                ndata.hwnd = _msgHandler.Handle;
                ndata.uID = 0;
                // The shell reports mouse activity on the icon by sending WM_USER to the hidden
                // form, and HiddenMsgHandler listens for exactly this value.
                ndata.uCallbackMessage = WM_USER;
                ndata.hIcon = _icon.Handle;
                ndata.szTip = _text;
                ndata.uFlags = NIF_TIP | NIF_MESSAGE | NIF_ICON | NIF_STATE;
                // Only the hidden bit is covered by the mask: 0 shows the icon and NIS_HIDDEN
                // hides it. An icon added while Visible is false therefore stays hidden.
                ndata.dwState = (uint)(_visible ? 0 : NIS_HIDDEN);
                ndata.dwStateMask = NIS_HIDDEN;
                Shell_NotifyIcon(NIM_ADD, ref ndata);
                _iconAdded = true;
            }
            catch (ObjectDisposedException)
            {
                //ignore, we don't want to throw an exception if the object is already disposed
            }
        }

        /// <summary>
        /// remove the icon from the system tray
        /// </summary>
        public void RemoveIcon()
        {
            try
            {
                // Only hwnd and uID are needed to name the icon to delete. _iconAdded is reset so
                // that the next change adds the icon again.
                NOTIFYICONDATA ndata = new NOTIFYICONDATA();
                ndata.cbSize = (uint)Marshal.SizeOf(ndata);
                ndata.hwnd = _msgHandler.Handle;
                ndata.uID = 0;
                Shell_NotifyIcon(NIM_DELETE, ref ndata);
                _iconAdded = false;
            }
            catch (Exception)
            {
                //the message window was created on a different thread
                //and cannot be destroyed here
            }
        }


        /// <summary>
        /// updates the icon shown in the system tray
        /// </summary>
        void OnIconChange()
        {
            try
            {
                // When the icon is registered, only NIF_ICON is sent, so the tooltip and state
                // stay as they are. Otherwise AddIcon sends all fields at once.
                if (_iconAdded)
                {
                    NOTIFYICONDATA ndata = new NOTIFYICONDATA();
                    ndata.cbSize = (uint)Marshal.SizeOf(ndata);
                    ndata.hwnd = _msgHandler.Handle;
                    ndata.uID = 0;
                    ndata.hIcon = _icon.Handle;
                    ndata.uFlags = NIF_ICON;
                    Shell_NotifyIcon(NIM_MODIFY, ref ndata);
                }
                else
                    AddIcon();
            }
            catch (ObjectDisposedException)
            {
                //ignore, we don't want to throw an exception if the object is already disposed
            }
        }

        void OnTextChange()
        {
            try
            {
                // Same pattern as OnIconChange, but only the tooltip is sent.
                if (_iconAdded)
                {
                    NOTIFYICONDATA ndata = new NOTIFYICONDATA();
                    ndata.cbSize = (uint)Marshal.SizeOf(ndata);
                    ndata.hwnd = _msgHandler.Handle;
                    ndata.uID = 0;
                    ndata.szTip = _text;
                    ndata.uFlags = NIF_TIP;
                    Shell_NotifyIcon(NIM_MODIFY, ref ndata);
                }
                else
                    AddIcon();
            }
            catch (ObjectDisposedException)
            {
                //ignore, we don't want to throw an exception if the object is already disposed
            }
        }

        void OnVisibilityChange()
        {
            try
            {
                if (_iconAdded)
                {
                    NOTIFYICONDATA ndata = new NOTIFYICONDATA();
                    ndata.cbSize = (uint)Marshal.SizeOf(ndata);
                    ndata.hwnd = _msgHandler.Handle;
                    ndata.uID = 0;
                    // Sends only NIF_STATE with the hidden bit, so the icon and tooltip stay as
                    // they are.
                    ndata.uFlags = NIF_STATE;
                    ndata.dwState = (uint)(_visible ? 0 : NIS_HIDDEN);
                    ndata.dwStateMask = NIS_HIDDEN;
                    Shell_NotifyIcon(NIM_MODIFY, ref ndata);
                }
                else
                    AddIcon();
            }
            catch (ObjectDisposedException)
            {
                //ignore, we don't want to throw an exception if the object is already disposed
            }
        }

        void _msgHandler_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks Alt+F4 as handled on the hidden form.
            if (e.Alt == true && e.KeyCode == Keys.F4)
                e.Handled = true;
        }

        void _msgHandler_TaskbarCreated(object sender, EventArgs e)
        {
            //the taskbar was (re)created - probably the shell crashed and restarted
            if (_iconAdded)
            {
                // The old registration belongs to the previous taskbar. Removing it first resets
                // _iconAdded, so AddIcon does not return early.
                RemoveIcon();
            }
            AddIcon();
        }

        void _msgHandler_RightClicked(object sender, EventArgs e)
        {
            // With no menu assigned, a right click does nothing.
            if (_contextMenu != null)
            {
                POINT p = new POINT();
                // The cursor position is read now, so the menu opens where the button was
                // released.
                GetCursorPos(ref p);
                //see KB article: PRB: Menus for notification icons don't work correctly
                //http://support.microsoft.com/?scid=kb;en-us;Q135788&x=17&y=20
                SetForegroundWindow(_msgHandler.Handle);
                //notify the app that the context menu is about to show
                _contextMenu.GetType().InvokeMember("OnPopup",
                         BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance,
                         null, _contextMenu, new object[] { EventArgs.Empty });
                // The hidden form's handle owns the menu here, so commands chosen in the menu are
                // sent to that form.
                TrackPopupMenuEx(_contextMenu.Handle, TPM_RIGHTBUTTON, p.x, p.y, _msgHandler.Handle, IntPtr.Zero);
            }
        }

        void _msgHandler_LeftClicked(object sender, EventArgs e)
        {
            // First click: start the timer and wait. A second click while the timer runs stops it
            // and reports a double click, so MouseLeftClick is not raised for that pair. Example:
            // releases at 0 ms and 400 ms give one MouseLeftDoubleClick, while a single release
            // gives MouseLeftClick after about one second. Both events pass null as their event
            // args.
            if(timer.IsEnabled==false) {
                _mousePos = new Point(Control.MousePosition.X,Control.MousePosition.Y);
                timer.Start();
            } else {
                timer.Stop();
                if (MouseLeftDoubleClick != null)
                    MouseLeftDoubleClick(this, null);
            }
        }

        /// <summary>
        /// Fires only when no second click came within the interval. Stopping the timer first keeps
        /// it to one MouseLeftClick per click.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            if (MouseLeftClick != null)
                MouseLeftClick(this, null);
        }

        /// <summary>
        /// Shows the next frame on each tick, and after the last frame wraps to frame 0 and uses up
        /// one loop. Example with 3 frames and loopCount 1: frames 0, 1, 2, then 0 with loopCount
        /// dropping to 0, then 1, 2, then 0 again with loopCount already 0, so the timer stops and
        /// defaultIcon returns. SetAnimationClip must have run first.
        /// </summary>
        void animationTimer_Tick(object sender, EventArgs e)
        {
            if (currentIndex < animationIcons.Length)
            {
                Icon = animationIcons[currentIndex];
                currentIndex++;
            }
            else
            {
                currentIndex = 0;
                Icon = animationIcons[currentIndex];
                currentIndex++;
                if (loopCount > 0)
                    loopCount--;
                else
                {
                    animationTimer.Stop();
                    Icon = defaultIcon;
                    Text = "animation timer tick";
                }
            }
        }

        /// <summary>
        /// Cuts the strip into 16-pixel-wide frames from the left. A strip 50 pixels wide gives 3
        /// frames, and the last 2 columns are ignored. The strip must be at least 16 pixels high
        /// for each 16x16 rectangle to fit.
        /// </summary>
        public void SetAnimationClip(Bitmap bitmapStrip)
        {
            animationIcons = new Icon[bitmapStrip.Width / 16];

            for (int i = 0; i < animationIcons.Length; i++)
            {
                Rectangle cloneRect = new Rectangle(i * 16, 0, 16, 16);
                System.Drawing.Bitmap cloneBitmap = bitmapStrip.Clone(cloneRect, bitmapStrip.PixelFormat);
                animationIcons[i] = Icon.FromHandle(cloneBitmap.GetHicon());
            }


        }

        /// <summary>
        /// currentIndex is not reset here, so a restarted animation continues from the frame where
        /// the last one ended. interval is in milliseconds, and loopCount is the number of wraps
        /// allowed before stopping.
        /// </summary>
        public void StartAnimation(int interval, int loopCount)
        {
            this.loopCount = loopCount;
            animationTimer.Interval = TimeSpan.FromMilliseconds(interval);
            animationTimer.Start();
        }

        /// <summary>
        /// Restores defaultIcon at once and sets the tooltip. currentIndex keeps its value.
        /// </summary>
        public void StopAnimation()
        {
            animationTimer.Stop();
            Icon = defaultIcon;
            Text = "StopAnimation";

        }


        public void ShowBalloonTip(int timeout, string tipTitle, string tipText,
            ELBERENToolTipIcon tipIcon)
        {
            try
            {
                // A balloon needs a registered icon, so an add is tried first. The method returns
                // if the icon is still not registered, which happens when no Icon is set.
                if (!_iconAdded)
                    AddIcon();

                if (!_iconAdded)
                    return;

                // don't show notification if timeout is not set
                // or equal zero
                if (timeout <= 0)
                    return;

                NOTIFYICONDATA ndata = new NOTIFYICONDATA();
                ndata.cbSize = (uint)Marshal.SizeOf(ndata);
                // When called from another thread, the Handle is read on the hidden form's thread
                // through Invoke.
                if (_msgHandler.InvokeRequired)
                {
                    IntPtr ptr = IntPtr.Zero;
                    _msgHandler.Invoke(new MethodInvoker(delegate { ptr = _msgHandler.Handle; }));
                    ndata.hwnd = ptr;
                }
                else
                    ndata.hwnd = _msgHandler.Handle;
                ndata.uID = 0;

                ndata.szInfoTitle = tipTitle;
                ndata.szInfo = tipText;
                ndata.uVersion = (uint)timeout;
                // Only NIF_INFO is set, so the modify call leaves the icon, tooltip and state
                // unchanged.
                ndata.uFlags |= NIF_INFO;
                // The icon values match the shell's NIIF_NONE, NIIF_INFO, NIIF_WARNING and NIIF_ERROR.
                ndata.dwInfoFlags = (uint)tipIcon;

                Shell_NotifyIcon(NIM_MODIFY, ref ndata);
            }
            catch { } // there would be no support for showing balloon tip


        }


        IntPtr GetHandle(HiddenMsgHandler handler)
        {
            return handler.Handle;
        }

        #region NotifyIcon Context Menu

        /// <summary>
        /// Order matters here. Visible and Text are set while no icon exists, so nothing is
        /// registered yet. The items are created before ShowAmpelGelbIcon touches _miStartWizAcc,
        /// and setting the yellow icon then adds the visible icon to the tray.
        /// </summary>
        public void InitializeContextMenu()
        {
            this.Visible = true;
            this.Text = null;

            this.ContextMenu = new ContextMenu();

            // Each item's click is forwarded to the matching public event, with the item as
            // sender. An event with no subscribers is skipped.
            this._miOpenTAHM = new MenuItem("Öffnen", (s, e) => { if (ContextMenuOpenClicked != null) ContextMenuOpenClicked(s, e); });
            // The default item is drawn in bold.
            _miOpenTAHM.DefaultItem = true;

            this._miSettings = new MenuItem("Einstellungen", (s, e) => { if (ContextMenuSettingsClicked != null) ContextMenuSettingsClicked(s, e); });

            this._miAboutBox = new MenuItem("Info Über", (s, e) => { if (ContextMenuAboutBoxClicked != null) ContextMenuAboutBoxClicked(s, e); });

            this._miExit = new MenuItem("Beenden", (s, e) => { if (ContextMenuExitClicked != null) ContextMenuExitClicked(s, e); });

            this._miStartWizAcc = new MenuItem("Fehlerdiagnose starten", (s, e) => { if (ContextMenuStartWizAccClicked != null) ContextMenuStartWizAccClicked(s, e); });

            this._miNewConnection = new MenuItem("Neue Verbindung einrichten", (s, e) => { if (ContextMenuNewConnectionClicked != null) ContextMenuNewConnectionClicked(s, e); });
            this._miStartWizAcc.Enabled = false;

            // Initialize the menu items
            this.ContextMenu.MenuItems.Add(this._miOpenTAHM);

            this.ContextMenu.MenuItems.Add(this._miSettings);

            this.ContextMenu.MenuItems.Add(this._miStartWizAcc);

            this.ContextMenu.MenuItems.Add(this._miNewConnection);

            this.ContextMenu.MenuItems.Add(this._miAboutBox);

            this.ContextMenu.MenuItems.Add(this._miExit);

            ShowAmpelGelbIcon();
        }

        MenuItem _miOpenTAHM;
        MenuItem _miSettings;
        MenuItem _miAboutBox;
        MenuItem _miStartWizAcc;
        MenuItem _miNewConnection;
        MenuItem _miExit;


        /// <summary>
        /// user clicked the exit context menu item
        /// </summary>
        public event EventHandler ContextMenuExitClicked;
        /// <summary>
        /// user clicked the open context menu item
        /// </summary>
        public event EventHandler ContextMenuOpenClicked;
        /// <summary>
        /// user clicked the settings context menu item
        /// </summary>
        public event EventHandler ContextMenuSettingsClicked;
        /// <summary>
        /// user clicked the Abouttbox context menu item
        /// </summary>
        public event EventHandler ContextMenuAboutBoxClicked;
        /// <summary>
        /// user clicked the Wizard Access diagonis context menu item
        /// </summary>
        public event EventHandler ContextMenuStartWizAccClicked;
        /// <summary>
        /// user clicked the Wizard for new connection context menu item
        /// </summary>
        public event EventHandler ContextMenuNewConnectionClicked;

        /// <summary>
        /// user double-clicked the tray icon with the left mouse button
        /// </summary>
        public event EventHandler MouseLeftDoubleClick;
        /// <summary>
        /// user clicked the tray icon with the left mouse button
        /// </summary>
        public event EventHandler MouseLeftClick;


        /// <summary>
        /// Does nothing before InitializeContextMenu has created the item.
        /// </summary>
        public void TestChangeMenuItemText(string test) {
            if (_miOpenTAHM != null)
                _miOpenTAHM.Text = test;
        }

        #endregion

        #region structs for native win32 code

        /// <summary>
        /// Field order and sizes must match the shell's structure, because the shell reads it by
        /// layout and by cbSize. With no CharSet given, the strings are marshalled as ANSI, like
        /// the Shell_NotifyIcon import.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NOTIFYICONDATA
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint uID;
            public uint uFlags;
            public uint uCallbackMessage;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szTip;

            public uint dwState;
            public uint dwStateMask;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szInfo;
            /// <summary>
            /// In the native structure this field shares storage with the balloon timeout, so
            /// ShowBalloonTip writes the timeout in milliseconds here.
            /// </summary>
            public uint uVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szInfoTitle;
            public uint dwInfoFlags;
        }

        /// <summary>
        /// C# structs are sequential by default, so x and y line up with the two ints that
        /// GetCursorPos fills in with screen coordinates.
        /// </summary>
        private struct POINT
        {
            public int x;
            public int y;
        }


        #endregion

        /// <summary>
        /// This class listens for the RegisterMessage handler
        /// This allows the notifyIcon to re-create itself on the
        /// end of a shell crash
        /// </summary>
        private class HiddenMsgHandler : Form
        {
            public event EventHandler TaskbarCreated;
            public event EventHandler LeftClicked;
            public event EventHandler RightClicked;

            /// <summary>
            /// The callback message is WM_USER, as set in AddIcon, and its LParam carries the mouse
            /// message. The taskbar and callback messages are handled here and not passed to the
            /// base; all other messages are.
            /// </summary>
            protected override void DefWndProc(ref System.Windows.Forms.Message msg)
            {
                if (msg.Msg == ELBERENNotifyIcon.WM_TASKBAR_CREATED)
                {
                    //The tray was destroyed, i.e. the taskbar crashed
                    if (TaskbarCreated != null)
                        TaskbarCreated(this, EventArgs.Empty);
                }
                else if (msg.Msg == ELBERENNotifyIcon.WM_USER)
                {
                    // LParam is cut to 32 bits before it is compared with the mouse message
                    // values. Other mouse messages, such as moves or button presses, are ignored.
                    switch ((uint)((int)msg.LParam))
                    {
                        case ELBERENNotifyIcon.WM_LBUTTONUP:
                            if (LeftClicked != null)
                                LeftClicked(this, EventArgs.Empty);
                            break;
                        case ELBERENNotifyIcon.WM_RBUTTONUP:
                            if (RightClicked != null)
                                RightClicked(this, EventArgs.Empty);
                            break;
                    }
                }
                else
                    base.DefWndProc(ref msg);
            }


        }

    }
}
