/* Stand-in for Windows' user32.dll: the two desktop calls SafeKeeper makes
   (SendMessage from HourGlass, SetForegroundWindow from FormMain). Mono already
   shows the cursor and raises the window, so they only return success. */
#include <stdint.h>

intptr_t SendMessage(void *hWnd, int32_t msg, intptr_t wParam, intptr_t lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

int32_t SetForegroundWindow(void *hWnd)
{
    (void)hWnd;
    return 1; /* TRUE */
}
