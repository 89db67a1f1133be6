using System.Runtime.InteropServices;

namespace Fendavel.MSystemHlp.OS
{
    /// <summary>
    /// Win32 error codes as the helpers return them. Ok and MoreData are other names of NO_ERROR and
    /// ERROR_MORE_DATA.
    /// </summary>
    public enum SystemErrorCodes : uint
    {
        NO_ERROR = 0,
        ERROR_INVALID_FUNCTION = 1,
        ERROR_FILE_NOT_FOUND = 2,
        ERROR_ACCESS_DENIED = 5,
        ERROR_INVALID_DATA = 13,
        ERROR_INVALID_PARAMETER = 87,
        ERROR_ALREADY_EXISTS = 183,
        ERROR_MORE_DATA = 234,
        ERROR_NO_MATCH = 1169,
        ERROR_INVALID_STATE = 5023,

        Ok = NO_ERROR,
        MoreData = ERROR_MORE_DATA,
    }

    public static class Win32Error
    {
        /// <summary>
        /// The error code the last platform call of this thread left.
        /// </summary>
        public static uint GetLastError()
        {
            return (uint)Marshal.GetLastWin32Error();
        }
    }
}
