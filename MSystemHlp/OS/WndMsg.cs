namespace Fendavel.MSystemHlp.OS
{
    /// <summary>
    /// Window message numbers of Win32.
    /// </summary>
    public enum WndMsg
    {
        WM_CLOSE = 0x0010,
        WM_QUERYOPEN = 0x0013,
        WM_ENDSESSION = 0x0016,
        WM_COPYDATA = 0x004A,
        WM_USER = 0x0400,
    }
}
