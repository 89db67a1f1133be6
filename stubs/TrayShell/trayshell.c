/* Stand-in of the Windows shell calls of the tray icon (user32: RegisterWindowMessage, SetForegroundWindow,
 * GetCursorPos, TrackPopupMenuEx; shell32: Shell_NotifyIcon). Mono on Linux has no such libraries; this one is
 * mapped in their place by MWindowsFormsHlp.dll.config. It answers as the shell would and prints each tray change.
 * An icon is described by the colour of its centre pixel, read through libgdiplus (Mono's icon handle is a GDI+
 * bitmap). */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct {
    uint32_t cbSize;
    void *hwnd;
    uint32_t uID;
    uint32_t uFlags;
    uint32_t uCallbackMessage;
    void *hIcon;
    char szTip[128];
    uint32_t dwState;
    uint32_t dwStateMask;
    char szInfo[256];
    uint32_t uVersion;
    char szInfoTitle[64];
    uint32_t dwInfoFlags;
} NOTIFYICONDATA;

enum { NIM_ADD = 0, NIM_MODIFY = 1, NIM_DELETE = 2 };
enum { NIF_ICON = 2, NIF_TIP = 4, NIF_STATE = 8, NIF_INFO = 16 };
enum { NIS_HIDDEN = 1 };

static const char *icon_name(void *icon)
{
    static char name[32];
    typedef int (*get_pixel_fn)(void *, int, int, uint32_t *);
    static get_pixel_fn get_pixel;
    uint32_t argb = 0;
    if (!get_pixel) {
        void *gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
        if (!gdiplus)
            gdiplus = dlopen("libgdiplus.so", RTLD_LAZY);
        if (gdiplus)
            get_pixel = (get_pixel_fn)dlsym(gdiplus, "GdipBitmapGetPixel");
    }
    if (icon && get_pixel && get_pixel(icon, 8, 8, &argb) == 0)
        snprintf(name, sizeof name, "#%06X", argb & 0xFFFFFF);
    else
        snprintf(name, sizeof name, "%p", icon);
    return name;
}

static unsigned next_message = 0xC000;

unsigned RegisterWindowMessage(const char *name)
{
    (void)name;
    return next_message++;
}

int SetForegroundWindow(void *hwnd)
{
    (void)hwnd;
    return 1;
}

int GetCursorPos(int *point)
{
    point[0] = point[1] = 0;
    return 1;
}

int TrackPopupMenuEx(void *menu, unsigned flags, int x, int y, void *hwnd, void *params)
{
    (void)menu; (void)flags; (void)hwnd; (void)params;
    printf("[tray] menu shown at %d,%d\n", x, y);
    fflush(stdout);
    return 1;
}

int Shell_NotifyIcon(unsigned message, NOTIFYICONDATA *data)
{
    switch (message) {
    case NIM_ADD:
        printf("[tray] added: icon %s, tooltip \"%s\"%s\n", icon_name(data->hIcon), data->szTip,
               (data->uFlags & NIF_STATE) && (data->dwState & NIS_HIDDEN) ? ", hidden" : "");
        break;
    case NIM_MODIFY:
        if (data->uFlags & NIF_ICON)
            printf("[tray] icon %s\n", icon_name(data->hIcon));
        if (data->uFlags & NIF_TIP)
            printf("[tray] tooltip \"%s\"\n", data->szTip);
        if (data->uFlags & NIF_INFO)
            printf("[tray] balloon \"%s\": %s (%u ms)\n", data->szInfoTitle, data->szInfo, data->uVersion);
        if (data->uFlags & NIF_STATE)
            printf("[tray] %s\n", (data->dwState & NIS_HIDDEN) ? "hidden" : "shown");
        break;
    case NIM_DELETE:
        printf("[tray] deleted\n");
        break;
    }
    fflush(stdout);
    return 1;
}
