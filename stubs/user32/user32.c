/*
 * Stand-in for user32.dll, which Mono does not have: the four functions the program calls.
 * There is no Windows system menu under Mono's X11 windows, so GetSystemMenu hands back the
 * window handle as its menu and the menu calls succeed without drawing anything; SendMessage
 * (the log box's redraw and scroll messages) answers 0 and leaves its argument as it is.
 * Built by FileBadger.csproj with gcc into libuser32.so beside FileBadger.exe, which maps
 * user32.dll to it in FileBadger.exe.config.
 */
#include <stdint.h>

intptr_t GetSystemMenu(intptr_t window, int revert)
{
    return window;
}

int AppendMenu(intptr_t menu, int flags, int id, const void *text)
{
    return 1;
}

int InsertMenu(intptr_t menu, int position, int flags, int id, const void *text)
{
    return 1;
}

intptr_t SendMessage(intptr_t window, int message, int wParam, void *lParam)
{
    return 0;
}
